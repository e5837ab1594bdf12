/*
 * Switches between a mission panel and an achievement panel and keeps a mission reset countdown
 * text up to date. Two buttons are wired in Awake; each click goes through the State setter, which
 * plays a button sound, shows one panel, hides the other and recolours both tab buttons with the
 * UIManager's active and inactive colours. Update refreshes the countdown every frame, but only
 * once the game has started and while the mission panel is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization;

public class MissionAchiveUIManager : MonoBehaviour
{
    public enum currentState
    {
        Mission,
        Achive
    }
    /// <summary>
    /// Starts at Mission, the enum's default, but the panels and buttons are not touched until the
    /// setter runs.
    /// </summary>
    private currentState state;

    public GameObject missionPanel;
    public Text missionResetTimerText;
    public Transform missionContens;

    [Space(10)]
    public GameObject achPanel;
    public Transform AchContens;

    [Space(10)]
    public GameObject contentNodePrefab;
    public GameObject rewardPrefab;

    [Space(10)]
    public Button allOKButton;

    [Space(10)]
    public Button achiveButton;
    public GameObject achButtonActiveEffect;
    public Button missionButton;
    public GameObject missionButtonnActiveEffect;

    /// <summary>
    /// Every assignment plays the sound and reapplies the layout, even when the new value equals
    /// the current one.
    /// </summary>
    public currentState State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);
            if (state == currentState.Mission)
            {
                achPanel.SetActive(false);
                missionPanel.SetActive(true);
                missionButton.image.color = SingletonGeneric<UIManager>.Instance.menuActiveColor;
                missionButtonnActiveEffect.SetActive(true);
                achiveButton.image.color = SingletonGeneric<UIManager>.Instance.menuDeActiveColor;
                achButtonActiveEffect.SetActive(false);

            }
            else if (state == currentState.Achive)
            {
                missionPanel.SetActive(false);
                achPanel.SetActive(true);
                missionButton.image.color = SingletonGeneric<UIManager>.Instance.menuDeActiveColor;
                missionButtonnActiveEffect.SetActive(false);
                achiveButton.image.color = SingletonGeneric<UIManager>.Instance.menuActiveColor;
                achButtonActiveEffect.SetActive(true);


            }
        }

    }

    /// <summary>
    /// Reused text buffer: SetTimeText clears and refills it on every call.
    /// </summary>
    private FastString timeCheck = new FastString(64);

    void Awake()
    {
        achiveButton.onClick.AddListener(ClickAchive);
        missionButton.onClick.AddListener(ClickMission);

        // Fills the timer text once here, so it shows a value before Update's checks first pass.
        SetTimeText();
    }

    void OnDestroy()
    {
        // Removes every listener on these buttons, not only the two added in Awake.
        achiveButton.onClick.RemoveAllListeners();
        missionButton.onClick.RemoveAllListeners();
    }

    void Update()
    {
        if (SingletonGeneric<GameManager>.Instance != null && SingletonGeneric<GameManager>.Instance.IsGameStart == true)
        {
            if (!missionPanel.activeInHierarchy) return;

            // 미션 갱신 타임어택
            SetTimeText();
        }
    }

    /// <summary>
    /// Splits the mission time in seconds into hours, minutes and seconds without zero padding; for
    /// example 3725 gives 3725 / 3600 = 1, (3725 % 3600) / 60 = 2 and 125 % 60 = 5, shown as the
    /// localized label followed by "1 : 2 : 5".
    /// </summary>
    void SetTimeText()
    {
        timeCheck.Clear();
        timeCheck.Append(LocalizationManager.Localize("Mission_Time")).Append(" ").Append(Mathf.FloorToInt(SingletonGeneric<PlayerDataManager>.Instance.GetPlayerMissionTime() / 3600)).Append(" : ").Append(Mathf.FloorToInt((SingletonGeneric<PlayerDataManager>.Instance.GetPlayerMissionTime() % 3600) / 60)).Append(" : ").Append(Mathf.FloorToInt((SingletonGeneric<PlayerDataManager>.Instance.GetPlayerMissionTime() % 3600) % 60));

        missionResetTimerText.text = timeCheck.ToString();
    }

    void ClickAchive()
    {
        State = currentState.Achive;
    }

    void ClickMission()
    {
        State = currentState.Mission;
    }
}
