/*
 * Shows or hides an alert badge when the player data manager's AlertCheck relay reports this
 * component's alertType, and hides it on click unless disableClcik is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertImage : BaseButton {
    public AlertType alertType;
    public GameObject alertObj;
    public Button otherButtonClick;
    public bool disableClcik = false;
     
    protected override void Awake () {
        alertObj.SetActive(false);
        SingletonGeneric<PlayerDataManager>.Instance.AlertCheck.AddListener(AlertEvent);

        // With another button assigned and clicks allowed, that button's onClick drives
        // ClickButton and base.Awake is skipped.
        if (otherButtonClick != null && !disableClcik) {
            otherButtonClick.onClick.AddListener(ClickButton);
        }
        else {
            base.Awake();
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Instance can be null during teardown once the manager has been destroyed.
        if (SingletonGeneric<PlayerDataManager>.Instance != null) {
            SingletonGeneric<PlayerDataManager>.Instance.AlertCheck.RemoveListener(AlertEvent);
        }
    }

    public override void ClickButton () {
        if (!disableClcik) {
            alertObj.SetActive(false);
        }
    }

    private void AlertEvent(AlertType type, bool isActive) {
        if (type == alertType) {
            alertObj.SetActive(isActive);
        }
    }
}
