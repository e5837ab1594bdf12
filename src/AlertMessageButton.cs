/// <summary>
/// On click, dispatches isActive on the AlertCheck relay for its alert type, except that
/// AlertType.Achive is dispatched as AlertType.Mission.
/// </summary>
public class AlertMessageButton : BaseButton {
    public bool isActive = false;
    public AlertType type;
    public override void ClickButton() {
        if (type == AlertType.Achive) {
            SingletonGeneric<PlayerDataManager>.Instance.AlertCheck.Dispatch(AlertType.Mission, isActive);
        }
        else {
            SingletonGeneric<PlayerDataManager>.Instance.AlertCheck.Dispatch(type, isActive);
        }
    }
}
