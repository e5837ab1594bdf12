/*
 * Opens the mission/achievement window on the chosen tab, unless a menu is already open.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenMissionAch : BaseButton
{
    public enum Type
    {
        Ach,
        Mission,
    }

    public Type buttonType;
    public UIControlButton UIEventButton;

    public override void ClickButton()
    {
        if (SingletonGeneric<GameManager>.Instance.IsOnMenu)
        {

        }
        else
        {
            if (buttonType == Type.Ach)
            {
                SingletonGeneric<GameManager>.Instance.missionAchManager.State = MissionAchiveUIManager.currentState.Achive;
            }
            else if (buttonType == Type.Mission)
            {
                SingletonGeneric<GameManager>.Instance.missionAchManager.State = MissionAchiveUIManager.currentState.Mission;
            }

            // The mission alert is cleared only when the UI event actually ran; Event returns
            // false when any of its checks blocks it.
            if (UIEventButton.Event())
            {
                SingletonGeneric<PlayerDataManager>.Instance.AlertCheck.Dispatch(AlertType.Mission, false);
            }
        }
    }
}
