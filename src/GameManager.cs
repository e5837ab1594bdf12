/*
 * Runs the main game scene as a singleton. It wires the main-menu buttons one frame after Awake
 * and guards most menu actions with the shared IsOnMenu, IsGameStart and IsOpenUIAnim flags. State
 * changes go out through Relay fields that other components subscribe to. A new player is walked
 * through StoryEvent, one coroutine that advances a scripted tutorial by polling clicks and flags
 * set from button and animation callbacks; only its last step sets IsGameStart and clears
 * isTutorial. The message list is fetched as JSON, checked against server time and passed to
 * PlayerDataManager through the main-thread dispatcher. Helpers format long digit strings with
 * letter units, combine buff values, total factory output, and spawn pooled menu buttons and
 * random pickups over several frames.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MEC;
using UnityForge;
using Lean.Pool;
using Sigtrap.Relays;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Scene-wide manager kept in the SingletonGeneric Instance, which Awake assigns. Most fields are
/// scene references set in the Inspector. The plain bool flags are the shared state that the button
/// handlers, the tutorial coroutine and the mission cake exit routines read and write.
/// </summary>
public sealed class GameManager : SingletonGeneric<GameManager>
{
    [Header("Movie")]
    public Light playerPointLight;
    public Light playerDictionaryLight;

    [Header("ScreenShot")]
    public CamUIPanel screenShotImage;
    public bool isScreenMode = false;

    [Header("Snow Particle Effect")]
    public ParticleSystem snowParticle;
    public ParticleSystem heartEffectParticle;

    [Header("Item Tag")]
    [GameObjectTag]
    public string gemTag = null;
    [GameObjectTag]
    public string heartTag = null;

    /// <summary>
    /// Item cap returned by GetMaxItemAmount. The text form is a separate field: setting
    /// MaxItemAmountStr changes only the string, so the two can differ.
    /// </summary>
    private int maxItemAmount = 999;
    private string maxItemAmountStr = "999";

    public string MaxItemAmountStr
    {
        get { return maxItemAmountStr; }
        set { maxItemAmountStr = value; }
    }

    [Space]
    public GameObject gemItem;
    public GameObject heartItem;
    [Space]
    public GameObject itemGenEffect;

    [Space]
    public CanvasGropuFadeEvent tutorialPop;

    [Header("Pet Gen Effect")]
    public GameObject genEffect;

    [Header("Animation Clip Name")]
    public string aniOpenMenu;

    [Header("Player Character")]
    public NavCharacter playerChar;
    public GameObject CharRoot;
    public Animator playerAnim;

    [Header("Reward Money")]
    public CanvasGropuFadeEvent rewardPanel;
    public UnityEngine.UI.Text rewardText;

    [Header("Factory")]
    public List<ResourceBuild> factoryList = new List<ResourceBuild>();

    public bool IsOnMenu
    {
        get { return isOnMenu; }
        set { isOnMenu = value; }
    }

    /// <summary>
    /// True only when no menu is open, the game has started and no UI animation is running.
    /// OpenOptionEvent and ActiveBaseMenu test the same three flags inline. StoryEvent sets
    /// IsGameStart to true only in its final step.
    /// </summary>
    public bool UIOpenConditionCheck
    {
        get
        {
            if (IsOnMenu || !IsGameStart || IsOpenUIAnim) return false;
            return true;
        }
    }

    public bool IsOpenUIAnim
    {
        get { return isOpenUIAnim; }
        set { isOpenUIAnim = value; }
    }

    public bool IsGameStart
    {
        get { return isGameStart; }
        set { isGameStart = value; }
    }

    public MissionCakeNodeUI CurrentMissionCake
    {
        get { return currentMissionCake; }
        set { currentMissionCake = value; }
    }

    public bool isEditorModeCheck
    {
        get
        {
            return isEditorMode;
        }
    }

    #region Main Menu
    [Header("Main Objects")]
    public Animation BaseMenu;

    public Transform mainCakeCameraPos;

    [Header("Message")]
    public UIControlButton openMessageButton;
    public UnityEngine.UI.Button getMessageAllButton;
    public Transform messageGrid;
    public List<MissionAchNode> messageList;

    /// <summary>
    /// Fired by the CurrentBaseMenuCategory setter with the new category.
    /// </summary>
    [Header("Fire Trigger Category")]
    public Sigtrap.Relays.Relay<MenuCategory> changeBaseMenuCategory = new Sigtrap.Relays.Relay<MenuCategory>();

    [Header("Cake Level")]
    public CakePanelUIManager levelUIManager;

    [Header("Option")]
    public UIControlButton openOptionButton;

    [Header("OpenMenu")]
    public UnityEngine.UI.Button activeBaseMenuButton;
    [SerializeField]
    MenuCategory currentBaseMenuCategory;
    public MenuCategory CurrentBaseMenuCategory
    {
        get { return currentBaseMenuCategory; }
        set
        {
            // Assigning the current value is a no-op, so changeBaseMenuCategory listeners hear
            // only real changes.
            if (currentBaseMenuCategory == value) return;

            currentBaseMenuCategory = value;

            changeBaseMenuCategory.Dispatch(currentBaseMenuCategory);
        }
    }
    [SerializeField]
    bool isOpenBaseMenu;
    public bool IsOpenBaseMenu
    {
        get { return isOpenBaseMenu; }
        set { isOpenBaseMenu = value; }
    }

    [Header("Skill Menu Option")]
    public GameObject activeSkillPrefab;
    public Transform skillGrid;
    public List<ActiveSkillButton> skillList = new List<ActiveSkillButton>();

    //Key Int as Skill Option
    public MultiKeyDictionary<int, string, PlayerBuff> buffList = new MultiKeyDictionary<int, string, PlayerBuff>();

    [Header("Skill Effect Particle")]
    public ParticleSystem heartGenEffect;
    public ParticleSystem heartGenStartEffect;
    public ParticleSystem heartSpeedEffect;
    public ParticleSystem heartEffectF;

    /// <summary>
    /// Both relays carry the DateTime.Now taken when OnApplicationFocus runs, and neither is
    /// dispatched before IsGameStart is true.
    /// </summary>
    public Relay<DateTime> onFocusDisable = new Relay<DateTime>();
    public Relay<DateTime> onFocusEnable = new Relay<DateTime>();

    [Header("Resource Menu Option")]
    public GameObject resourceItemPrefab;
    public Transform resourceGrid;
    public Transform farmGrid;

    [Header("ShopItem Menu Option")]
    public GameObject cashShopItemPrefab;
    public Transform cashMenuShopItemGrid;

    [Header("PetItem Menu Option")]
    public GameObject petItemPrefab;
    public Transform petShopItemGrid;
    public List<PetShopButton> petShopItemList = new List<PetShopButton>();

    [Header("Main Cake")]
    public Transform modelGenPos;
    public MainCakeScrollView mainCakeScrollView;

    //Cake
    [HideInInspector]
    public Transform charGenPos;
    [HideInInspector]
    public Transform cameraStartPos;

    [Header("Mission Cake")]
    public Animation missionCakeAnim;
    public FancyScrollView.ScrollPositionController miniScrollControl;
    public UnityEngine.UI.Button missionBackButton;
    public UnityEngine.UI.Button missionSelectMainCake;
    public UnityEngine.UI.Button missionSelectMiniCake;
    public GameObject missionMiniObj;
    public GameObject missionMainObj;
    public MissionCakeScrollView missilnScrollView;
    public UIControlButton missionCakeOpenButton;
    public UnityEngine.UI.Button exitMissionCake;
    public GameObject missionCakeUIPrefab;
    public List<MissionCakeText> missionTextList;
    public Transform missionCakePos;
    public Vector3 missionCakeCameraPos;
    public UnityEngine.UI.Button missionCakeRewardButton;
    public UnityEngine.UI.Text missionCakeRewardText;
    public UnityEngine.UI.Text missionCakeNameText;
    public UnityEngine.UI.Image missionCakeRewardIcon;
    MissionCakeNodeUI currentMissionCake;
    [SerializeField]
    bool isExit = false;
    public bool isStartMissionCake = false;///미션케이크 시작여부.
    bool isOnMenu = false;
    bool isOpenUIAnim = false;

    bool isExitPopup = false;

    [Space]
    public GameObject resourceFactoryBaseModel;

    [Header("Cake Skin")]
    public SkinUIManager skinUI;

    [Header("Mission / Achive")]
    public MissionAchiveUIManager missionAchManager;
    #endregion

    [Header("Effects")]
    public GameObject clickEffects;

    [Header("Tutorial Manager")]
    public TutorialManagerUI tutorialManager;

    [Header("Pet")]
    public GameObject petBase;

    #region Build 
    [Header("Build Prefab")]
    public GameObject houseBaseBuildPrefab;

    #region Intro
    [Header("TimeLine")]
    public Animator timeLineAnimator;
    public UnityEngine.Playables.PlayableDirector timeLine;
    #endregion

    [Space]
    public Sprite gemImage;
    public Sprite heartImage;
    public Sprite heartUpgrade;
    #endregion

    [Space]
    public Camera mainCamera;

    bool isGameStart = false;
    bool isEditorMode = false;
    public bool isTutorial = false;

    [HideInInspector]
    public Transform tutoObjPos;

    float lastInputTime;

    bool isUseViewMode = false;
    public bool IsUseViewMode
    {
        get { return isUseViewMode; }
        set { isUseViewMode = value; }
    }

    bool IntroAnimEndCheck = false;

    [HideInInspector]
    public bool isUseInApp = false;

    public bool allgenObject = false;

    /// <summary>
    /// Claims the singleton slot first, then defers the button wiring to InitGameManager.
    /// </summary>
    void Awake()
    {
        Instance = this;

        Timing.RunCoroutine(InitGameManager());
    }

    IEnumerator<float> InitGameManager()
    {
        // Listeners are added one frame after Awake, so a click in the very first frame reaches
        // none of these handlers.
        yield return Timing.WaitForOneFrame;

        openMessageButton.GetButton.onClick.AddListener(MessageOpenEvent);
        openOptionButton.GetButton.onClick.AddListener(OpenOptionEvent);
        missionCakeOpenButton.GetButton.onClick.AddListener(MissionCakeOpeneEvent);
        getMessageAllButton.onClick.AddListener(GetAllMessage);
        activeBaseMenuButton.onClick.AddListener(ActiveBaseMenu);
        missionBackButton.onClick.AddListener(MissionCakeBackButton);
        exitMissionCake.onClick.AddListener(MissionCakeExit);
        missionSelectMainCake.onClick.AddListener(MissionCakeMain);
        missionSelectMiniCake.onClick.AddListener(MissionCakeMini);
    }

    void Start()
    {
        // InitGameScene is null-checked before it is told that initialization has ended.
        if (SingletonGeneric<InitGameScene>.Instance != null)
        {
            SingletonGeneric<InitGameScene>.Instance.StartInitEnd();
        }

        // Pushes the saved main cake level and a heart-gen change to any listeners that have
        // already subscribed.
        RefreshCakeLevelUp();
    }

    /// <summary>
    /// Events that other components subscribe to. mainCakeLevelUp sends the main cake level.
    /// TutorialSkinEvent fires once inside StoryEvent and then loses its listeners.
    /// RefreshTotalGenUI fires when CandleUpdater has gone through every factory.
    /// </summary>
    public Relay<int> mainCakeLevelUp = new Relay<int>();
    public Relay<int> buyPetRely = new Relay<int>();
    public Relay<int, bool> petActiveEvent = new Relay<int, bool>();

    public Relay heartGenChangeEvent = new Relay();

    public Relay TutorialSkinEvent = new Relay();
    public Relay CameraModeHandle = new Relay();
    public Relay RefreshTotalGenUI = new Relay();

    protected override void OnDestroy()
    {
        // Kills this object's coroutines tagged RandomGen and AutoSave before the singleton base
        // cleanup runs.
        Timing.KillCoroutines(gameObject, "RandomGen");
        Timing.KillCoroutines(gameObject, "AutoSave");

        base.OnDestroy();
    }

    void OpenOptionEvent()
    {
        // Same guard as UIOpenConditionCheck, written inline.
        if (IsOnMenu || !IsGameStart || IsOpenUIAnim) return;

        openOptionButton.Event();
    }

    /// <summary>
    /// Unity passes true when the application gains focus and false when it loses focus. The true
    /// branch therefore runs on return to the app: it fires onFocusDisable and asks
    /// PlayerDataManager for the offline reward check. Losing focus saves everything. Then, only if
    /// onFocusEnable has listeners, it records the save time and fires that relay. Nothing runs
    /// here before IsGameStart is set.
    /// </summary>
    public void OnApplicationFocus(bool pauseStatus)
    {
        if (IsGameStart)
        {
            DateTime saveTime = DateTime.Now;

            if (pauseStatus)
            {
                onFocusDisable.Dispatch(saveTime);

                SingletonGeneric<PlayerDataManager>.Instance.OfflineRewardCheck();
            }
            else
            {
                SingletonGeneric<PlayerDataManager>.Instance.SaveAll();

                if (onFocusEnable.listenerCount != 0)
                {
                    if (SingletonGeneric<PlayerDataManager>.Instance != null)
                    {
                        SingletonGeneric<PlayerDataManager>.Instance.SaveTime();
                    }

                    onFocusEnable.Dispatch(saveTime);
                }
            }
        }
    }

    /// <summary>
    /// Suffix letters by index. Index 0 marks 4–6 digits and each later index covers three more
    /// digits, so index 25 covers 79–81 digits. GetUnit handles longer numbers by adding Z markers.
    /// </summary>
    readonly string[] moneyUnitStr = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

    /// <summary>
    /// Formats a digit string for display, and the empty string shows as "0". The string's length
    /// is used as its digit count, so money must be non-null and hold only digits.
    /// </summary>
    public string MoneyUnit(string money)
    {
        if (money == "")
        {
            return "0";
        }

        return ToWon(money.Length, ref money);
    }

    /// <summary>
    /// Keeps the leading calc_length digits plus two more as decimals, then appends the unit.
    /// Example: "1234567" has length 7, and GetUnit turns 7 into 1 with "B". Substring(0, 3) gives
    /// "123", the point goes before the last two characters, and the result is "1.23 B". Numbers of
    /// up to three digits are returned whole, followed by a space and an empty unit, e.g. "999 ".
    /// </summary>
    public string ToWon(int length, ref string number)
    {
        int calc_length = length;

        string unitStr = GetUnit(ref calc_length);

        if (length <= 3)
        {
            return number + " " + unitStr;
        }
        else
        {
            string result = number.Substring(0, calc_length + 2);

            return result.Insert(result.Length - 2, ".") + " " + unitStr;
        }
    }

    /// <summary>
    /// Reduces a digit count to the 1–3 leading digits left before the decimal point and builds the
    /// matching suffix. Each full 81 digits adds to a Z marker (Z, then Z2, Z3). The remainder
    /// picks one letter, which is inserted in front of the marker. Example: for 170 digits, two 81s
    /// leave 8 and give "Z2"; 8 &gt; 6 leaves 2 with "B", so the suffix is "BZ2" with two leading
    /// digits. calc_length is passed by ref because ToWon needs the reduced count.
    /// </summary>
    public string GetUnit(ref int calc_length)
    {
        string unitStr = "";
        int z = 0;

        while (calc_length > 81)
        {
            calc_length -= 81;
            z++;
        }
        if (z != 0)
        {
            unitStr = unitStr.Insert(0, "Z" + (z > 1 ? z.ToString() : ""));
        }

        // The chain tests the largest threshold first, so only the first band the remaining count
        // exceeds applies. Counts of 3 or fewer get no letter.
        if (calc_length > 78)
        {
            calc_length -= 78;
            unitStr = unitStr.Insert(0, moneyUnitStr[25]);
        }
        else if (calc_length > 75)
        {
            calc_length -= 75;
            unitStr = unitStr.Insert(0, moneyUnitStr[24]);
        }
        else if (calc_length > 72)
        {
            calc_length -= 72;
            unitStr = unitStr.Insert(0, moneyUnitStr[23]);
        }
        else if (calc_length > 69)
        {
            calc_length -= 69;
            unitStr = unitStr.Insert(0, moneyUnitStr[22]);
        }
        else if (calc_length > 66)
        {
            calc_length -= 66;
            unitStr = unitStr.Insert(0, moneyUnitStr[21]);
        }
        else if (calc_length > 63)
        {
            calc_length -= 63;
            unitStr = unitStr.Insert(0, moneyUnitStr[20]);
        }
        else if (calc_length > 60)
        {
            calc_length -= 60;
            unitStr = unitStr.Insert(0, moneyUnitStr[19]);
        }
        else if (calc_length > 57)
        {
            calc_length -= 57;
            unitStr = unitStr.Insert(0, moneyUnitStr[18]);
        }
        else if (calc_length > 54)
        {
            calc_length -= 54;
            unitStr = unitStr.Insert(0, moneyUnitStr[17]);
        }
        else if (calc_length > 51)
        {
            calc_length -= 51;
            unitStr = unitStr.Insert(0, moneyUnitStr[16]);
        }
        else if (calc_length > 48)
        {
            calc_length -= 48;
            unitStr = unitStr.Insert(0, moneyUnitStr[15]);
        }
        else if (calc_length > 45)
        {
            calc_length -= 45;
            unitStr = unitStr.Insert(0, moneyUnitStr[14]);
        }
        else if (calc_length > 42)
        {
            calc_length -= 42;
            unitStr = unitStr.Insert(0, moneyUnitStr[13]);
        }
        else if (calc_length > 39)
        {
            calc_length -= 39;
            unitStr = unitStr.Insert(0, moneyUnitStr[12]);
        }
        else if (calc_length > 36)
        {
            calc_length -= 36;
            unitStr = unitStr.Insert(0, moneyUnitStr[11]);
        }
        else if (calc_length > 33)
        {
            calc_length -= 33;
            unitStr = unitStr.Insert(0, moneyUnitStr[10]);
        }
        else if (calc_length > 30)
        {
            calc_length -= 30;
            unitStr = unitStr.Insert(0, moneyUnitStr[9]);
        }
        else if (calc_length > 27)
        {
            calc_length -= 27;
            unitStr = unitStr.Insert(0, moneyUnitStr[8]);
        }
        else if (calc_length > 24)
        {
            calc_length -= 24;
            unitStr = unitStr.Insert(0, moneyUnitStr[7]);
        }
        else if (calc_length > 21)
        {
            calc_length -= 21;
            unitStr = unitStr.Insert(0, moneyUnitStr[6]);
        }
        else if (calc_length > 18)
        {
            calc_length -= 18;
            unitStr = unitStr.Insert(0, moneyUnitStr[5]);
        }
        else if (calc_length > 15)
        {
            calc_length -= 15;
            unitStr = unitStr.Insert(0, moneyUnitStr[4]);
        }
        else if (calc_length > 12)
        {
            calc_length -= 12;
            unitStr = unitStr.Insert(0, moneyUnitStr[3]);
        }
        else if (calc_length > 9)
        {
            calc_length -= 9;
            unitStr = unitStr.Insert(0, moneyUnitStr[2]);
        }
        else if (calc_length > 6)
        {
            calc_length -= 6;
            unitStr = unitStr.Insert(0, moneyUnitStr[1]);
        }
        else if (calc_length > 3)
        {
            calc_length -= 3;
            unitStr = unitStr.Insert(0, moneyUnitStr[0]);
        }

        return unitStr;
    }

    /// <summary>
    /// Toggles the base menu. Opening sets IsOpenBaseMenu at once. Closing clears it only in the
    /// CloseBaseMenu animation callback, so the flag still reads open while the close animation
    /// plays.
    /// </summary>
    void ActiveBaseMenu()
    {
        if (IsOnMenu || !IsGameStart || IsOpenUIAnim)
        {
            return;
        }

        if (IsOpenBaseMenu)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE);
            SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("CloseBaseMenu", false, () =>
            {
                IsOpenBaseMenu = false;
            });
        }
        else
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);
            IsOpenBaseMenu = true;
            SingletonGeneric<UIManager>.Instance.UISetAnimation("OpenBaseMenu");
        }
    }

    /// <summary>
    /// Hands the player to the intro timeline: the timeline animator is enabled and the character's
    /// nav component disabled. IntroAnimEndCheck is reset so StoryEvent waits for a fresh
    /// IntroAnimEnd call.
    /// </summary>
    void InitIntro()
    {
        timeLineAnimator.enabled = true;
        IntroAnimEndCheck = false;
        playerChar.nav.enabled = false;
    }

    public void NavActive()
    {
        playerChar.nav.enabled = true;
    }

    /// <summary>
    /// Reverses InitIntro, crossfades to Idle and sets IntroAnimEndCheck, which StoryEvent polls
    /// before it leaves the intro. Outside play mode it does nothing.
    /// </summary>
    public void IntroAnimEnd()
    {
        if (Application.isPlaying)
        {
            timeLineAnimator.enabled = false;
            playerChar.nav.enabled = true;
            playerChar.anim.CrossFadeInFixedTime("Idle", 0.35f);

            IntroAnimEndCheck = true;
        }
    }

    /// <summary>
    /// Scripted first-run tutorial, started on this gameObject by StartGameStory. It advances
    /// through numbered steps held in the captured locals tutorialProcess and isNextStep. Button
    /// and animation callbacks set these, while the loops poll them each frame. Most message steps
    /// follow one pattern: on a click, if tutorialManager reports the text complete, the next
    /// localized line and sprite are shown; otherwise Skip is called.
    /// </summary>
    IEnumerator<float> StoryEvent()
    {

        yield return Timing.WaitForSeconds(0.15f);

        int tutorialProcess = 0;

        // isTutorial keeps RandomItemGenLoop waiting until the final step clears it.
        isTutorial = true;

        SingletonGeneric<CameraHandler>.Instance.pauseCamera = true;
        SingletonGeneric<CameraHandler>.Instance.pauseScroll = true;
        SingletonGeneric<CameraHandler>.Instance.currentPos = 0;
        SingletonGeneric<CameraHandler>.Instance.isDisableZoom = true;

        // Switching the character off and on around InitIntro makes its components run OnDisable
        // and OnEnable before the timeline and the Intro clip start.
        playerChar.gameObject.SetActive(false);

        InitIntro();

        playerChar.gameObject.SetActive(true);

        timeLine.Play();

        playerChar.anim.Play("Intro");

        float currentIntensity = playerPointLight.intensity;

        // Both lights start at zero for the intro.
        playerPointLight.intensity = 0;
        playerDictionaryLight.intensity = 0;

        yield return Timing.WaitForOneFrame;

        SingletonGeneric<GlobalAudioManager>.Instance.PlayBGMSound(true, 0f, 10f, SingletonGeneric<CommonAudioClip>.Instance.title);
        SingletonGeneric<InitGameScene>.Instance.anim.Play("TitleStart_2_Close");

        yield return Timing.WaitForSeconds(3f);

        // Waits with no timeout for IntroAnimEnd to set IntroAnimEndCheck. The 3 s wait before it
        // only delays the first check.
        while (true)
        {
            if (IntroAnimEndCheck)
            {
                break;
            }
            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.5f);

        bool isNextStep = false;

        tutorialManager.ClearMessage();

        SingletonGeneric<CameraHandler>.Instance.SmoothZoomChangeOrth(7f, 1f);

        // Step 0 to 1: the first message appears after the InitTitle and then TutorialOpen
        // animations finish. isNextStep and tutorialProcess are set only then, so clicks during
        // those animations are ignored.
        SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("InitTitle", false, () =>
        {
            SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialOpen", false, () =>
            {
                tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_01"));

                isNextStep = true;
                tutorialManager.charImage.sprite = tutorialManager.charSprite[0];
                tutorialProcess = 1;
            });
        });

        // This wait and the later short ones stop one click from counting twice.
        // GetMouseButtonDown stays true for the whole frame, and a loop that breaks falls straight
        // into the next loop in that same frame.
        yield return Timing.WaitForSeconds(0.1f);

        // A click while the text is still running calls Skip. A click after it completes plays the
        // sound, shows Tutorial_02 and moves to step 2.
        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isNextStep && tutorialProcess == 1)
            {
                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

                    tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_02"));

                    tutorialManager.charImage.sprite = tutorialManager.charSprite[1];
                    tutorialProcess = 2;

                    break;
                }
                else
                {
                    tutorialManager.Skip();

                    yield return Timing.WaitForOneFrame;
                }
            }

            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.1f);

        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isNextStep && tutorialProcess == 2)
            {
                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

                    tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_03"));

                    tutorialManager.charImage.sprite = tutorialManager.charSprite[2];
                    tutorialProcess = 3;

                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }

            }

            yield return 0;
        }

        yield return 0;

        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isNextStep && tutorialProcess == 3)
            {
                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

                    tutorialManager.tutoObj[0].SetActive(true);

                    tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_04"));

                    tutorialManager.charImage.sprite = tutorialManager.charSprite[9];
                    tutorialProcess = 4;
                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }
            }

            yield return 0;
        }

        isNextStep = false;

        yield return 0;

        // tutoObj[0]'s button is one-shot: its listener sets step 5 and removes itself.
        UnityEngine.UI.Button tutorialButton = tutorialManager.tutoObj[0].GetComponentInChildren<UnityEngine.UI.Button>();

        tutorialButton.onClick.AddListener(() =>
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

            tutorialManager.tutoObj[0].SetActive(false);
            isNextStep = true;
            tutorialProcess = 5;
            tutorialButton.onClick.RemoveAllListeners();
        });

        while (true)
        {
            if (isNextStep && tutorialProcess == 5)
            {
                // The next highlighted button is only looked up and wired after the base menu
                // finishes opening. tutorialButton is reassigned inside the callback, so the loop
                // that follows relies on that callback having run.
                SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("OpenBaseMenu", false, () =>
                {
                    tutorialButton = tutorialManager.tutoObj[1].GetComponentInChildren<UnityEngine.UI.Button>();
                    tutorialManager.tutoObj[1].SetActive(true);
                    tutorialButton.onClick.AddListener(() =>
                    {
                        isNextStep = true;

                        tutorialProcess = 6;
                    });
                });

                isNextStep = false;

                break;
            }

            yield return 0;
        }

        // Step 6 is set by the tutoObj[1] button that is wired in the OpenBaseMenu callback above.
        while (true)
        {
            if (isNextStep && tutorialProcess == 6)
            {
                break;
            }

            yield return 0;
        }

        tutorialManager.tutoObj[1].SetActive(false);

        tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_05"));

        tutorialManager.charImage.sprite = tutorialManager.charSprite[3];

        // Clears the tutoObj[1] button's listeners. The same variable then points at tutoObj[2]'s
        // button, whose one-shot listener sets step 7.
        tutorialButton.onClick.RemoveAllListeners();
        tutorialButton = tutorialManager.tutoObj[2].GetComponentInChildren<UnityEngine.UI.Button>();

        tutorialManager.tutoObj[2].SetActive(true);

        tutorialButton.onClick.AddListener(() =>
        {
            isNextStep = true;
            tutorialProcess = 7;
            tutorialButton.onClick.RemoveAllListeners();
        });

        // Camera movement, scrolling and zoom, locked since the intro began, are released here.
        SingletonGeneric<CameraHandler>.Instance.pauseScroll = false;
        SingletonGeneric<CameraHandler>.Instance.pauseCamera = false;
        SingletonGeneric<CameraHandler>.Instance.isDisableZoom = false;

        isNextStep = false;

        // Step 7 to 8: the tutoObj[2] button is rewired to level up factoryList[0], and the camera
        // is sent to that factory. When the camera arrives, the highlight moves to tutoObj[3],
        // step 8 is set and one level-up is applied. factoryList must hold at least one entry from
        // here on.
        while (true)
        {
            if (isNextStep && tutorialProcess == 7)
            {
                tutorialButton.onClick.RemoveAllListeners();

                tutorialButton = tutorialManager.tutoObj[2].GetComponentInChildren<UnityEngine.UI.Button>();

                tutorialButton.onClick.AddListener(() =>
                {
                    factoryList[0].buildUI.LevelUpClick();
                });

                tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_06"));

                tutorialManager.charImage.sprite = tutorialManager.charSprite[4];

                SingletonGeneric<CameraHandler>.Instance.CameraViewCallback(factoryList[0].gameObject.transform.position, 0.3f, false, 3f, 0, () =>
                {
                    tutorialManager.tutoObj[2].SetActive(false);
                    tutorialManager.tutoObj[3].SetActive(true);

                    isNextStep = true;
                    tutorialProcess = 8;

                    factoryList[0].buildUI.LevelUpClick();
                });

                break;
            }

            yield return 0;
        }

        isNextStep = false;

        yield return Timing.WaitForSeconds(0.1f);

        // The first click at step 8 only plays the sound. The next one, once the text is complete,
        // restores the tutoObj[2] highlight with Tutorial_07. Its button stays bound to the
        // factory level-up, so it can be pressed repeatedly.
        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isNextStep && tutorialProcess == 8)
            {
                SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

                break;
            }

            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.1f);

        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isNextStep && tutorialProcess == 8)
            {
                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

                    isNextStep = false;

                    tutorialManager.tutoObj[3].SetActive(false);
                    tutorialManager.tutoObj[2].SetActive(true);
                    tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_07"));

                    tutorialManager.charImage.sprite = tutorialManager.charSprite[9];
                    tutorialProcess = 9;

                    tutorialButton.onClick.RemoveAllListeners();
                    tutorialButton = tutorialManager.tutoObj[2].GetComponentInChildren<UnityEngine.UI.Button>();

                    tutorialButton.onClick.AddListener(() =>
                    {
                        factoryList[0].buildUI.LevelUpClick();
                    });

                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }
            }

            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.1f);

        isNextStep = false;

        // Polls every frame until money is at least the first MainCakeLevelDB price and
        // factoryList[0]'s HeartGenLevel is 3 or more; that sets step 10. On the following frames
        // the highlight switches to tutoObj[4]. Skip is called each frame until the current text
        // is complete, and then Tutorial_08 is shown.
        while (true)
        {
            if (StringMath.isBiggerEqual(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney(), SingletonGeneric<GameDataBase>.Instance.Data.MainCakeLevelDB[0].price) && !isNextStep && (int)factoryList[0].HeartGenLevel >= 3)
            {
                isNextStep = true;
                tutorialProcess = 10;
            }
            else if (isNextStep && tutorialProcess == 10)
            {
                tutorialManager.tutoObj[2].SetActive(false);
                tutorialManager.tutoObj[4].SetActive(true);

                if (tutorialManager.GetComplete)
                {
                    tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_08"));

                    tutorialManager.charImage.sprite = tutorialManager.charSprite[5];

                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }
            }

            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.1f);

        isNextStep = false;

        // tutoObj[4]'s button leads to tutoObj[5]. That second button levels up the main cake and
        // closes all menus, and isNextStep turns true only in the DisableMenuAll callback.
        // tutorialButton is reassigned inside the first listener, so the inner RemoveAllListeners
        // acts on tutoObj[5]'s button.
        tutorialButton.onClick.RemoveAllListeners();
        tutorialButton = tutorialManager.tutoObj[4].GetComponentInChildren<UnityEngine.UI.Button>();

        tutorialButton.onClick.AddListener(() =>
        {
            tutorialManager.tutoObj[4].SetActive(false);
            tutorialManager.tutoObj[5].SetActive(true);
            tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_09"));
            tutorialManager.charImage.sprite = tutorialManager.charSprite[9];

            tutorialButton = tutorialManager.tutoObj[5].GetComponentInChildren<UnityEngine.UI.Button>();

            tutorialButton.onClick.AddListener(() =>
            {
                tutorialButton.onClick.RemoveAllListeners();
                tutorialManager.tutoObj[5].SetActive(false);

                tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_10"));
                tutorialManager.charImage.sprite = tutorialManager.charSprite[7];

                levelUIManager.MainCakeLevelUp();

                SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("DisableMenuAll", false, () =>
                {
                    IsOpenBaseMenu = false;
                    isNextStep = true;
                });
            });
        });

        yield return Timing.WaitForSeconds(0.1f);

        // From here the click loops test isNextStep but not tutorialProcess, which stays at 10.
        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isNextStep)
            {
                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

                    tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_11"));
                    tutorialManager.charImage.sprite = tutorialManager.charSprite[8];
                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }

            }

            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.1f);

        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isNextStep)
            {
                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

                    tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_12"));

                    tutorialManager.charImage.sprite = tutorialManager.charSprite[5];
                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }
            }

            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.1f);

        // This loop does not test isNextStep. After the TutorialClose animation, the target marker
        // is pointed at tutoObjPos and Tutorial_13 is shown.
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialClose", false,
                    () =>
                    {
                        tutorialManager.tutorialTargetUI.targetPos = tutoObjPos;
                        tutorialManager.tutorialTargetUI.gameObject.SetActive(true);

                        tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_13"));
                        tutorialManager.charImage.sprite = tutorialManager.charSprite[10];
                    });

                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }

            }

            yield return 0;
        }

        yield return 0;

        isNextStep = false;

        // Waits until CakeEdit is in skin edit mode and no UI animation is playing, then opens the
        // tutorial panel. tutoObj[6] is shown and isNextStep set only in the TutorialOpen
        // callback, and the click loop below waits for that flag.
        while (true)
        {
            if (SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode)
            {
                tutorialManager.tutorialTargetUI.gameObject.SetActive(false);

                if (!SingletonGeneric<UIManager>.Instance.animationControl.isPlaying)
                {
                    SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialOpen", false,
                    () =>
                    {
                        tutorialManager.tutoObj[6].SetActive(true);

                        tutorialManager.tutoObj[6].GetComponentInChildren<CanvasGropuFadeEvent>().FadeEvent(1, 0.35f, 0, null);

                        isNextStep = true;
                    });

                    yield return Timing.WaitForSeconds(1f);

                    break;
                }
            }

            yield return 0;
        }

        // The target marker is destroyed rather than hidden, so it is gone for the rest of the
        // scene.
        Destroy(tutorialManager.tutorialTargetUI.gameObject);

        yield return Timing.WaitForSeconds(0.1f);

        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isNextStep)
            {
                // Any click here hides tutoObj[6], even one that only skips text.
                tutorialManager.tutoObj[6].SetActive(false);

                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

                    tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_21"));
                    tutorialManager.charImage.sprite = tutorialManager.charSprite[6];

                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }
            }

            yield return 0;
        }

        // There is no isNextStep test here. Once Tutorial_21 is complete, a click closes the
        // message box and shows tutoObj[10].
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialCloseMessageBox", false, null);
                    tutorialManager.tutoObj[10].SetActive(true);

                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }
            }

            yield return 0;
        }

        isNextStep = false;

        yield return 0;

        UnityEngine.UI.Button tutorialNext = tutorialManager.tutoObj[10].GetComponentInChildren<UnityEngine.UI.Button>();

        // Three chained button steps: tutoObj[10], then tutoObj[11], then tutoObj[12]. Each
        // listener sets isNextStep, and the code after each wait loop resets it before wiring the
        // next button. TutorialSkinEvent fires once here, and its subscribers are then removed.
        tutorialNext.onClick.AddListener(() =>
        {
            tutorialManager.tutoObj[10].SetActive(false);

            tutorialManager.tutoObj[11].SetActive(true);

            TutorialSkinEvent.Dispatch();
            TutorialSkinEvent.RemoveAll(true, true);

            isNextStep = true;
        });

        while (true)
        {
            if (isNextStep)
            {
                break;
            }

            yield return 0;
        }

        isNextStep = false;

        tutorialNext.onClick.RemoveAllListeners();
        tutorialNext = tutorialManager.tutoObj[11].GetComponentInChildren<UnityEngine.UI.Button>();

        tutorialNext.onClick.AddListener(() =>
        {
            tutorialManager.tutoObj[11].SetActive(false);

            tutorialManager.tutoObj[12].SetActive(true);

            skinUI.OkSkinEdit();

            isNextStep = true;
        });

        while (true)
        {
            if (isNextStep)
            {
                break;
            }

            yield return 0;
        }

        isNextStep = false;

        tutorialNext.onClick.RemoveAllListeners();
        tutorialNext = tutorialManager.tutoObj[12].GetComponentInChildren<UnityEngine.UI.Button>();

        // The last button buys the skin through skinUI and removes its own listener.
        tutorialNext.onClick.AddListener(() =>
        {
            tutorialManager.tutoObj[12].SetActive(false);
            skinUI.BuySkinEvent();

            isNextStep = true;

            tutorialNext.onClick.RemoveAllListeners();
        });

        while (true)
        {
            if (isNextStep)
            {
                break;
            }
            yield return 0;
        }

        yield return Timing.WaitForOneFrame;

        // The message box animation is started only once animationControl is idle.
        while (true)
        {
            if (!SingletonGeneric<UIManager>.Instance.animationControl.isPlaying)
            {
                break;
            }

            yield return Timing.WaitForOneFrame;
        }

        yield return Timing.WaitForOneFrame;

        tutorialManager.SetMessageBoxText(Assets.SimpleLocalization.LocalizationManager.Localize("Tutorial_14"));
        tutorialManager.charImage.sprite = tutorialManager.charSprite[6];

        SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialOpenMessageBox", false, () =>
        {
            isNextStep = true;
        });

        // isNextStep turns true in the TutorialOpenMessageBox callback. After the loop sees it,
        // the camera moves to the player.
        yield return Timing.WaitForSeconds(0.31f);

        while (true)
        {
            if (isNextStep)
            {
                break;
            }
            yield return 0;
        }

        SingletonGeneric<CameraHandler>.Instance.CameraViewCallback(playerChar.transform.position, 0.3f, false, 7f, 0, null);

        // Final step: a click with complete text starts TutorialClose. Its callback reports an
        // achievement, zeroes the camera velocity, saves locally, sets IsGameStart, clears
        // isTutorial, restores the title UI, loads the message list and clears IsOnMenu.
        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isNextStep)
            {
                if (tutorialManager.GetComplete)
                {
                    SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialClose", false,
                    () =>
                    {
                        SingletonGeneric<GooglePlayGameManager>.Instance.Complete(GPGSIds.achievement_______);
                        SingletonGeneric<CameraHandler>.Instance.Velocity = Vector3.zero;

                        SingletonGeneric<PlayerDataManager>.Instance.PlayerSaveLocal();

                        IsGameStart = true;
                        isTutorial = false;

                        SingletonGeneric<UIManager>.Instance.UISetAnimation("InitTitle");

                        MessageInitRefresh();
                        IsOnMenu = false;
                    });

                    break;
                }
                else
                {
                    tutorialManager.Skip();
                }

            }

            yield return 0;
        }

        yield return 0;
    }

    #region Mission Menu

    /// <summary>
    /// Stop comes before Play, so Back restarts from its beginning. The call is ignored while a UI
    /// animation runs.
    /// </summary>
    public void MissionCakeBackButton()
    {
        if (IsOpenUIAnim)
        {
            return;
        }

        missionCakeAnim.Stop();
        missionCakeAnim.Play("Back");
    }

    /// <summary>
    /// Main and Mini are two views of the mission cake panel. Each plays Show, activates its own
    /// object and hides the other. Each is ignored while missionCakeAnim or a UI animation is
    /// playing.
    /// </summary>
    void MissionCakeMain()
    {
        if (IsOpenUIAnim || missionCakeAnim.isPlaying)
        {
            return;
        }

        missionCakeAnim.Play("Show");
        missionMiniObj.SetActive(false);
        missionMainObj.SetActive(true);
    }

    public void MissionCakeMini()
    {
        if (IsOpenUIAnim || missionCakeAnim.isPlaying)
        {
            return;
        }

        missionCakeAnim.Play("Show");
        missionMiniObj.SetActive(true);
        missionMainObj.SetActive(false);
    }

    void MissionCakeEdit()
    {
        SingletonGeneric<CakeEdit>.Instance.IsEditMode = true;
    }

    /// <summary>
    /// isExit blocks repeat calls until the OpenMissionCake animation callback clears it. Skin edit
    /// mode and a running UI animation also block the call.
    /// </summary>
    public void MissionCakeExit()
    {
        if (isExit || SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode || IsOpenUIAnim)
        {
            return;
        }

        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);

        isExit = true;

        SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("OpenMissionCake", false, () =>
        {
            isExit = false;
        });
    }

    /// <summary>
    /// Returns from a mission cake to the main cake. The camera and its move target are placed at
    /// mainCakeCameraPos looking at the player, every build of CurrentMissionCake is hidden, and
    /// the mission state is saved. CurrentMissionCake must be non-null on entry and is null
    /// afterwards.
    /// </summary>
    public IEnumerator<float> ExitMission()
    {
        SingletonGeneric<CameraHandler>.Instance.currentPos = 0;
        mainCamera.transform.position = mainCakeCameraPos.position;
        SingletonGeneric<CameraHandler>.Instance.movePos.position = mainCakeCameraPos.position;
        SingletonGeneric<CameraHandler>.Instance.lookAtTarget = playerChar.transform;

        SingletonGeneric<UIManager>.Instance.UISetActive(0, true);

        missionCakePos.Clear();

        // The yield inside the loop spreads the hiding over frames: 30 builds take 30 frames.
        foreach (BaseBuild build in CurrentMissionCake.CakeBuildObj)
        {
            if (build != null)
            {
                build.gameObject.SetActive(false);
            }

            yield return 0;
        }

        CurrentMissionCake = null;

        SingletonGeneric<PlayerDataManager>.Instance.SaveCakeMission();
        SingletonGeneric<CameraHandler>.Instance.StopLookAt();

        yield return Timing.WaitForSeconds(0.5f);

        isStartMissionCake = false;

        SingletonGeneric<UIManager>.Instance.UISetAnimation("Main", "InitTitle");

        // The fade callback releases the menu locks and fires CakeEdit's ResetNavLink, so IsOnMenu
        // and IsOpenUIAnim stay set until the fade ends.
        SingletonGeneric<Fade>.Instance.FadeOutM(0.5f, () =>
        {
            IsOnMenu = false;
            IsOpenUIAnim = false;
            SingletonGeneric<CakeEdit>.Instance.ResetNavLink.Dispatch();
        });

        yield return 0;
    }

    /// <summary>
    /// Same teardown as ExitMission, but without the 0.5 s wait, the title UI animation and the
    /// fade. It leaves IsOnMenu and IsOpenUIAnim as they are.
    /// </summary>
    public IEnumerator<float> ExitMissionNonFade()
    {
        SingletonGeneric<CameraHandler>.Instance.currentPos = 0;
        mainCamera.transform.position = mainCakeCameraPos.position;
        SingletonGeneric<CameraHandler>.Instance.movePos.position = mainCakeCameraPos.position;
        SingletonGeneric<CameraHandler>.Instance.lookAtTarget = playerChar.transform;

        SingletonGeneric<UIManager>.Instance.UISetActive(0, true);

        missionCakePos.Clear();

        foreach (BaseBuild build in CurrentMissionCake.CakeBuildObj)
        {
            if (build != null)
            {
                build.gameObject.SetActive(false);
            }

            yield return 0;
        }

        CurrentMissionCake = null;

        SingletonGeneric<PlayerDataManager>.Instance.SaveCakeMission();
        SingletonGeneric<CameraHandler>.Instance.StopLookAt();

        isStartMissionCake = false;

        yield return 0;
    }

    private void MissionSkipEvent()
    {

    }

    /// <summary>
    /// Opens the mission cake panel through its button unless a menu is open. Unlike the other
    /// buttons, it does not test IsGameStart or IsOpenUIAnim.
    /// </summary>
    private void MissionCakeOpeneEvent()
    {
        if (IsOnMenu) return;

        missionCakeOpenButton.Event();
    }

    /// <summary>
    /// Grants the reward for the current cake's uid before trying to exit. If MissionCakeExit's
    /// guards return early, the reward is still given but the view stays open.
    /// </summary>
    private void MissionCompleteEvent()
    {
        SingletonGeneric<PlayerDataManager>.Instance.PlayerMissionCakeReward(currentMissionCake.uid);
        MissionSkipEvent();
        MissionCakeExit();
    }

    /// <summary>
    /// Destroys every build object of the current cake, empties its list and resets the stored
    /// builds for its uid. With no current cake nothing happens.
    /// </summary>
    public void MissionResetEvent()
    {
        if (CurrentMissionCake != null)
        {
            for (int i = 0; i < CurrentMissionCake.CakeBuildObj.Count; i++)
            {
                Destroy(CurrentMissionCake.CakeBuildObj[i].gameObject);
            }

            CurrentMissionCake.CakeBuildObj.Clear();
            SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildReset(CurrentMissionCake.uid);
        }
    }
    #endregion

    #region Message
    /// <summary>
    /// Claims each listed message in order through its GetReward.
    /// </summary>
    private void GetAllMessage()
    {
        if (messageList.Count == 0)
        {
            return;
        }

        foreach (MissionAchNode node in messageList)
        {
            node.GetReward();
        }
    }

    /// <summary>
    /// Opens the message panel after fetching the list. It is blocked while a menu is open or
    /// isUseInApp is set, and with no network only a popup is shown. IsOnMenu is set before the
    /// request. Non-empty JSON is queued to MessageView through UnityMainThreadDispatcher.
    /// </summary>
    void MessageOpenEvent()
    {
        if (IsOnMenu || isUseInApp)
        {
            return;
        }

        if (!SingletonGeneric<GlobalManager>.Instance.NetworkCheck())
        {
            SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_Network"));
            return;
        }

        IsOnMenu = true;

        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

        SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(true);

        SingletonGeneric<GameDataBase>.Instance.GetDB("Message/List/", (messageJson) =>
        {
            if (messageJson != "")
            {
                SingletonGeneric<UnityMainThreadDispatcher>.Instance.Enqueue(() => MessageView(messageJson));
            }
            else
            {
                // An empty result releases the menu lock and the indicator, then shows the
                // Pop_TimeCheck popup.
                IsOnMenu = false;
                SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(false);

                SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_TimeCheck"));
            }
        });
    }

    /// <summary>
    /// Loads the message list without opening the panel. isMessageView stays set for the whole
    /// fetch-and-parse chain and is cleared at its end. MessageView reads that flag to know a parse
    /// is already running.
    /// </summary>
    public void MessageInitRefresh()
    {
        if (!SingletonGeneric<GlobalManager>.Instance.NetworkCheck())
        {
            return;
        }

        if (isMessageView)
        {
            return;
        }

        isMessageView = true;

        SingletonGeneric<GameDataBase>.Instance.GetDB("Message/List/", (messageJson) =>
        {
            if (messageJson != "")
            {
                // The GetDB and GetServerTime results are each queued through
                // UnityMainThreadDispatcher before the next step. Parsing and the
                // PlayerDataManager calls therefore run from that dispatcher.
                SingletonGeneric<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
                {
                    SingletonGeneric<FirebaseManager>.Instance.GetServerTime((time) =>
                    {
                        SingletonGeneric<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
                        {
                            DateTime serverTime = time;

                            SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(messageJson);

                            rewardInfo info = default(rewardInfo);

                            // For a message whose UID the player already has, only the four
                            // localized titles are updated. Any other message is added only if
                            // MessageEndTime is not before the server time: an end time one hour
                            // ahead gives 3600 s and is kept, while a past one gives a negative
                            // span and is skipped. DateTime.Parse reads the text with the current
                            // culture.
                            for (int i = 0; i < node.Count; i++)
                            {
                                List<rewardInfo> rewardList = new List<rewardInfo>();
                                Dictionary<string, string> msgList = new Dictionary<string, string>();
                                string uid = node[i]["UID"].Value;

                                DateTime endTime = DateTime.Parse(node[i]["MessageEndTime"].Value);

                                TimeSpan calcSpan = endTime.Subtract(serverTime);

                                if (SingletonGeneric<PlayerDataManager>.Instance.PlayerContainMessageCheck(uid))
                                {
                                    msgList.Add("English", node[i]["MessageName_E"].Value);
                                    msgList.Add("Korea", node[i]["MessageName_K"].Value);
                                    msgList.Add("JP", node[i]["MessageName_JP"].Value);
                                    msgList.Add("CN", node[i]["MessageName_CN"].Value);

                                    SingletonGeneric<PlayerDataManager>.Instance.PlayerMessageSetTitle(uid, msgList);
                                }
                                else if (calcSpan.TotalSeconds >= 0)
                                {
                                    // Reward slots 1 and 2 are read. A type of -1 or 0 marks an
                                    // empty slot, so a message carries zero, one or two rewards.
                                    for (int j = 1; j < 3; j++)
                                    {
                                        info.reward_Type = node[i]["Reward_" + j + "_Type"].AsInt;

                                        if (info.reward_Type == -1 || info.reward_Type == 0)
                                        {
                                            continue;
                                        }

                                        info.reward_Amount = node[i]["Reward_" + j + "_Amount"].Value;
                                        rewardList.Add(info);
                                    }

                                    msgList.Add("English", node[i]["MessageName_E"].Value);
                                    msgList.Add("Korea", node[i]["MessageName_K"].Value);
                                    msgList.Add("JP", node[i]["MessageName_JP"].Value);
                                    msgList.Add("CN", node[i]["MessageName_CN"].Value);

                                    SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMessage(msgList, "", rewardList, uid);
                                }
                            }

                            isMessageView = false;
                        });
                    });
                });
            }
            else
            {
                isMessageView = false;
            }
        });
    }

    bool isMessageView = false;

    /// <summary>
    /// Parses the JSON the same way MessageInitRefresh does, then hides the indicator, clears
    /// isMessageView and opens the panel. The try block wraps the call that starts the server-time
    /// request. The parse itself runs later, in the queued callback.
    /// </summary>
    void MessageView(string messageJson)
    {
        // A refresh already parsing the mail fills the list, so the panel opens at once.
        if (isMessageView)
        {
            SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(false);
            openMessageButton.Event();
            return;
        }

        isMessageView = true;

        try
        {
            SingletonGeneric<FirebaseManager>.Instance.GetServerTime((time) =>
            {
                SingletonGeneric<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
                {
                    DateTime serverTime = time;

                    SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(messageJson);

                    rewardInfo info = default(rewardInfo);

                    for (int i = 0; i < node.Count; i++)
                    {
                        List<rewardInfo> rewardList = new List<rewardInfo>();
                        Dictionary<string, string> msgList = new Dictionary<string, string>();
                        string uid = node[i]["UID"].Value;

                        DateTime endTime = DateTime.Parse(node[i]["MessageEndTime"].Value);

                        TimeSpan calcSpan = endTime.Subtract(serverTime);

                        if (SingletonGeneric<PlayerDataManager>.Instance.PlayerContainMessageCheck(uid))
                        {
                            msgList.Add("English", node[i]["MessageName_E"].Value);
                            msgList.Add("Korea", node[i]["MessageName_K"].Value);
                            msgList.Add("JP", node[i]["MessageName_JP"].Value);
                            msgList.Add("CN", node[i]["MessageName_CN"].Value);

                            SingletonGeneric<PlayerDataManager>.Instance.PlayerMessageSetTitle(uid, msgList);
                        }
                        else if (calcSpan.TotalSeconds >= 0)
                        {
                            for (int j = 1; j < 3; j++)
                            {
                                info.reward_Type = node[i]["Reward_" + j + "_Type"].AsInt;

                                if (info.reward_Type == -1 || info.reward_Type == 0)
                                {
                                    continue;
                                }

                                info.reward_Amount = node[i]["Reward_" + j + "_Amount"].Value;
                                rewardList.Add(info);
                            }

                            msgList.Add("English", node[i]["MessageName_E"].Value);
                            msgList.Add("Korea", node[i]["MessageName_K"].Value);
                            msgList.Add("JP", node[i]["MessageName_JP"].Value);
                            msgList.Add("CN", node[i]["MessageName_CN"].Value);

                            SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMessage(msgList, "", rewardList, uid);
                        }
                    }

                    SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(false);
                    isMessageView = false;
                    openMessageButton.Event();
                });
            });
        }
        catch (Exception ex)
        {
            // The menu lock and the loading indicator are released here, so the panel can be
            // requested again.
            Debug.LogError("Error Catch" + ex);
            IsOnMenu = false;
            SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(false);
        }
    }

    #endregion

    #region Debug
    public void DebugLogState(bool state)
    {
        if (SingletonGeneric<GlobalManager>.Instance != null)
        {
            SingletonGeneric<GlobalManager>.Instance.isDebugEnable = state;
        }
    }

    public void ChangeResoultion()
    {
        Screen.SetResolution(1136, 640, true);
    }

    public void ChangeResoultionOther()
    {
        // Keeps the width and derives a 16:10 height with integer division. 1920 gives 1920/16*10
        // = 1200, while 1000 gives 62*10 = 620 rather than 625.
        Screen.SetResolution(Screen.width, Screen.width / 16 * 10, true);
    }

    #endregion
    public void SetLocalization(string localization)
    {
        Assets.SimpleLocalization.LocalizationManager.Language = localization;
    }

    #region Reset
    /// <summary>
    /// Hides all UI, then after 0.1 s resets player data and loads the Reset scene. The coroutine
    /// is started without a gameObject, so this object's tagged kills do not stop it.
    /// </summary>
    public void ResetGame()
    {
        SingletonGeneric<UIManager>.Instance.UIAllDeactive();
        Timing.RunCoroutine(LoadSceneDelay().Delay(0.1f));
    }

    IEnumerator<float> LoadSceneDelay()
    {
        // isResetGame and the player reset happen before the load is requested.
        // SceneManager.LoadScene finishes on a later frame, and InitGameScene.ResetGame is called
        // one frame after the request.
        SingletonGeneric<GameDataBase>.Instance.isResetGame = true;
        SingletonGeneric<PlayerDataManager>.Instance.PlayerReset();
        SceneManager.LoadScene("Reset");
        Resources.UnloadUnusedAssets();

        yield return Timing.WaitForOneFrame;

        SingletonGeneric<InitGameScene>.Instance.ResetGame();

        yield return 0;
    }
    #endregion

    #region GetGenValue
    public void CorutineGetAllHeartGenValue(Action<string> call)
    {
        Timing.RunCoroutine(CorutineGetAllHeartGenValueUpdater(call), gameObject);
    }


    /// <summary>
    /// Sums SetAmountText over factories whose HeartGenLevel is above 0, checking one factory per
    /// frame. The total starts as an empty string, so with no active factory the callback gets ""
    /// rather than "0". The coroutine runs on this gameObject and stops if the object is destroyed.
    /// </summary>
    IEnumerator<float> CorutineGetAllHeartGenValueUpdater(Action<string> callback)
    {
        string money = "";
        foreach (ResourceBuild build in factoryList)
        {
            if ((int)build.HeartGenLevel > 0)
            {
                money = StringMath.AddNumString(money, build.SetAmountText.ToString());
            }
            yield return 0;
        }

        callback?.Invoke(money);

        yield return 0;
    }

    public void CorutineGetAllHeartGenValueSecond(Action<string> call)
    {
        Timing.RunCoroutine(CorutineGetAllHeartGenValueSecondUpdater(call), gameObject);
    }

    /// <summary>
    /// Per-second total across active factories. Each amount goes to StringMath.Dev with the
    /// rounded generation time. Times under 1 s are first scaled by 10, and the result is
    /// multiplied back by 10. Example: "500" every 0.5 s passes "500" and "5", then the result is
    /// scaled by 10; every 2.4 s passes "500" and "2". Mathf.RoundToInt rounds halves to even, so
    /// 0.25 s becomes 2 and times below 0.05 s become 0.
    /// </summary>
    IEnumerator<float> CorutineGetAllHeartGenValueSecondUpdater(Action<string> callback)
    {
        yield return Timing.WaitForOneFrame;

        string money = "0";
        foreach (ResourceBuild build in factoryList)
        {
            if ((int)build.HeartGenLevel > 0)
            {
                string amount = build.SetAmountText.ToString();
                float buildGenTime = build.BuildGenTime;

                if (buildGenTime < 1)
                {
                    buildGenTime *= 10;
                    buildGenTime = Mathf.RoundToInt(buildGenTime);

                    string tenLikeTime = buildGenTime.ToString();

                    string perSecondMoney = StringMath.Dev(amount, tenLikeTime);

                    perSecondMoney = StringMath.MulNumString(perSecondMoney, 10, false);

                    money = StringMath.AddNumString(money, perSecondMoney.ToString());
                }
                else
                {
                    buildGenTime = Mathf.RoundToInt(buildGenTime);

                    string buildTimeStr = buildGenTime.ToString();

                    string perSecondMoney = StringMath.Dev(amount, buildTimeStr);

                    money = StringMath.AddNumString(money, perSecondMoney.ToString());
                }
            }
            yield return 0;
        }

        callback?.Invoke(money);


        yield return 0;
    }

    #endregion

    #region Item Tutorial Menu

    /// <summary>
    /// Fades the item tutorial panel out over 0.35 s and deactivates it once the fade ends.
    /// CloseTimeRewardMenu does the same for the reward panel.
    /// </summary>
    public void CloseItemTutorialMenu()
    {
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

        tutorialPop.FadeEvent(0, 0.35f, 0, () =>
        {
            tutorialPop.gameObject.SetActive(false);
        });
    }

    public void CloseTimeRewardMenu()
    {
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

        rewardPanel.FadeEvent(0, 0.35f, 0, () =>
        {
            rewardPanel.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Scales value by the combined buffs of one SkillOption. The first buff sets the factor to
    /// BuffState/100, and each later one multiplies it: buffs of 150 and 200 give 1.5 × 2.0 = 3.0.
    /// A factor still at 0 or below is replaced rather than multiplied, so buffs of 0 then 120 give
    /// 1.2. With no buffs the result is "0", not value.
    /// </summary>
    public string BuffPercent(string value, SkillOption buffName)
    {
        //value :원본 숫자, buffName : 적용할 항목의 스킬 옵션
        double addPercent = 0;//퍼센트를 더할 공간

        string returnMoney;

        if (buffList.ContainsKey((int)buffName))
        {
            foreach (KeyValuePair<string, PlayerBuff> node in buffList[(int)buffName])
            {
                if (addPercent <= 0)
                {
                    addPercent = node.Value.BuffState / 100f;
                }
                else
                {
                    addPercent *= node.Value.BuffState / 100f;
                }
            }
        }

        returnMoney = StringMath.MulNumString(value, addPercent);

        if (addPercent != 0)
        {
            return returnMoney.ToString();
        }
        else
        {
            return "0";
        }
    }

    /// <summary>
    /// Coroutine form of the string BuffPercent. It builds the same factor, spends one frame per
    /// buff and delivers the result through callback, which is skipped when null.
    /// </summary>
    public IEnumerator<float> BuffPercentCorutin(string value, SkillOption buffName, Action<string> callback = null)
    {
        double addPercent = 0;//퍼센트를 더할 공간

        string returnMoney;

        if (buffList.ContainsKey((int)buffName))
        {
            foreach (KeyValuePair<string, PlayerBuff> node in buffList[(int)buffName])
            {
                if (addPercent <= 0)
                {
                    addPercent = node.Value.BuffState / 100f;
                }
                else
                {
                    addPercent *= node.Value.BuffState / 100f;
                }
                yield return 0;
            }
        }

        returnMoney = StringMath.MulNumString(value, addPercent);

        if (addPercent != 0)
        {
            callback?.Invoke(returnMoney.ToString());
        }
        else
        {
            callback?.Invoke("0");
        }
    }

    /// <summary>
    /// Adds the raw BuffState values instead of multiplying them. Buffs of 150 and 200 give 350,
    /// and no buffs give 0.
    /// </summary>
    public float BuffPercent(SkillOption buffName)
    {
        float totalBuff = 0;

        if (buffList.ContainsKey((int)buffName))
        {
            foreach (KeyValuePair<string, PlayerBuff> node in buffList[(int)buffName])
            {
                totalBuff += node.Value.BuffState;
            }
        }

        return totalBuff;
    }

    /// <summary>
    /// Each relay is dispatched only when it has listeners. mainCakeLevelUp carries
    /// PlayerDataManager's current main cake level.
    /// </summary>
    public void RefreshCakeLevelUp()
    {
        if (mainCakeLevelUp.listenerCount != 0)
        {
            mainCakeLevelUp.Dispatch(SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel());
        }

        if (heartGenChangeEvent.listenerCount != 0)
        {
            heartGenChangeEvent.Dispatch();
        }
    }

    public void StartGameStory()
    {
        Timing.RunCoroutine(StoryEvent(), gameObject);
    }

    /// <summary>
    /// GeneratorItem is started without this gameObject, unlike the coroutine in StartGameStory.
    /// </summary>
    public void StartItemGen()
    {
        Timing.RunCoroutine(GeneratorItem());
    }

    public int GetMaxItemAmount()
    {
        return maxItemAmount;
    }

    public void CharacterActive(bool isActive)
    {
        if (isActive)
        {
            CharRoot.SetActive(true);
        }
        else
        {
            CharRoot.SetActive(false);
        }
    }

    /// <summary>
    /// true quits the application. false clears isExitPopup and the two-choice popup's callback.
    /// </summary>
    void ExitGame(bool exit)
    {
        if (exit)
        {
            Application.Quit();
            return;
        }

        isExitPopup = false;

        SingletonGeneric<PopUpUIManager>.Instance.twoSelectPopUpUI.callBack = null;
    }

    #endregion
    #region Gen Pet Item

    /// <summary>
    /// Builds the menu contents from GameDataBase over many frames: a button for each skill with
    /// UseType 0, each factory's UI, cash shop items, and pet shop entries. The cash and pet
    /// sections are skipped when their prefab is unset. allgenObject turns true only after all of
    /// these have been spawned.
    /// </summary>
    IEnumerator<float> GeneratorItem()
    {
        yield return Timing.WaitForOneFrame;

        //fill Skill in DB
        foreach (KeyValuePair<int, Dictionary<string, SkillDataBase>> skillGroup in SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB)
        {
            foreach (KeyValuePair<string, SkillDataBase> skill in skillGroup.Value)
            {
                if (skill.Value.UseType == 0)
                {
                    // Pooled instances are reparented and then have scale and local position
                    // reset. SetParent keeps world position by default, and a reused instance may
                    // carry its old transform.
                    ActiveSkillButton button = LeanPool.Spawn(activeSkillPrefab).GetComponent<ActiveSkillButton>();

                    button.transform.SetParent(skillGrid);
                    button.transform.localScale = Vector3.one;
                    button.transform.localPosition = Vector3.zero;

                    // SkillType is looked up in SkillOptionDicDB, and that entry's Type is cast to
                    // SkillOption.
                    button.SkillType = (SkillOption)SingletonGeneric<GameDataBase>.Instance.Data.SkillOptionDicDB[skill.Value.SkillType].Type;
                    button.SkillUID = skill.Value.UID;
                    button.SkillCategory = skill.Value.Category;
                    button.RefreshSkill();

                    skillList.Add(button);
                }

                // One frame per skill entry, including entries that do not become buttons.
                yield return Timing.WaitForOneFrame;
            }

            yield return 0;
        }

        //fill Farm in DB
        foreach (ResourceBuild resource in factoryList)
        {
            // Each factory builds its own UI, one factory per frame.
            resource.GenUI();

            yield return 0;
        }

        if (cashShopItemPrefab != null)
        {
            foreach (KeyValuePair<string, ShopItemData> shopIter in SingletonGeneric<GameDataBase>.Instance.Data.CashShopItemDBDic)
            {
                CashShopItemUIObj button = LeanPool.Spawn(cashShopItemPrefab).GetComponent<CashShopItemUIObj>();

                button.transform.SetParent(cashMenuShopItemGrid);
                button.transform.localScale = Vector3.one;
                button.transform.localPosition = Vector3.zero;

                button.itemUID = shopIter.Value.UID;
                button.InappID = shopIter.Value.InAPPID;
                button.InitButton(shopIter.Value.Ad);
                button.Refresh();

                yield return 0;
            }
        }

        if (petItemPrefab != null)
        {
            foreach (KeyValuePair<int, CharDataNode> shopIter in SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB)
            {
                // Only characters whose sell value is not 0 get a shop entry, and only those
                // entries cost a frame.
                if (shopIter.Value.sell != 0)
                {
                    PetShopButton button = LeanPool.Spawn(petItemPrefab).GetComponent<PetShopButton>();

                    button.transform.SetParent(petShopItemGrid);
                    button.transform.localScale = Vector3.one;
                    button.transform.localPosition = Vector3.zero;

                    button.PetUID = shopIter.Value.uid;

                    button.Refresh();

                    petShopItemList.Add(button);

                    yield return 0;
                }
            }
        }

        // Set last, after every section above has been spawned.
        allgenObject = true;

        yield return 0;
    }
    #endregion

    #region 메인 케이크 도달 레벨 업
    /// <summary>
    /// Applies num level-ups, then refreshes listeners once. A num of 0 or less only refreshes.
    /// </summary>
    public void MainCakeLevelUpDebug(int num)
    {
        for (int i = 0; i < num; i++)
        {
            SingletonGeneric<PlayerDataManager>.Instance.MainCakeLevelUpEvent(true);
        }

        RefreshCakeLevelUp();
    }
    #endregion
    #region Candle Count Setting
    /// <summary>
    /// Restarts the Candle coroutine so only one copy runs, with levelCheck on so factories at
    /// level 0 are skipped.
    /// </summary>
    public void CandleUpdate()
    {
        Timing.KillCoroutines(gameObject, "Candle");
        Timing.RunCoroutine(CandleUpdater(true), Segment.Update, gameObject, "Candle");

    }
    /// <summary>
    /// Updates each factory's resource amount, waiting 0.1 s after each one, so 5 factories take
    /// about 0.5 s before RefreshTotalGenUI fires. With levelCheck false every factory is updated.
    /// </summary>
    public IEnumerator<float> CandleUpdater(bool levelCheck = false)
    {
        for (int i = 0; i < factoryList.Count; i++)
        {
            if (levelCheck)
            {
                if ((int)factoryList[i].HeartGenLevel > 0)
                {
                    factoryList[i].SetResourceAmoumt(true);
                }
            }
            else
            {
                factoryList[i].SetResourceAmoumt(true);
            }

            yield return Timing.WaitForSeconds(0.1f);
        }

        RefreshTotalGenUI.Dispatch();

        yield return 0;
    }
    #endregion
    #region ItemRandomGenLoop
    /// <summary>
    /// Kills any running RandomGen loop first, so StartRandomItemGen leaves at most one running on
    /// this gameObject.
    /// </summary>
    public void StartRandomItemGen()
    {
        Timing.KillCoroutines(gameObject, "RandomGen");
        Timing.RunCoroutine(RandomItemGenLoop(), Segment.Update, gameObject, "RandomGen");
    }

    /// <summary>
    /// Waits until the tutorial is over and the game has started. If randomGenPos is empty at that
    /// moment, the loop ends for good and later additions are never used. Otherwise, each time
    /// enableGenItem is true, it waits 10 s, spawns one item at a random position and clears the
    /// flag. Another item appears only after the flag is set true again.
    /// </summary>
    IEnumerator<float> RandomItemGenLoop()
    {
        yield return Timing.WaitForOneFrame;

        while (true)
        {
            if (!isTutorial && IsGameStart)
            {
                break;
            }

            yield return Timing.WaitForOneFrame;
        }

        if (randomGenPos.Count == 0)
        {
            yield break;
        }

        while (true)
        {
            if (enableGenItem)
            {
                yield return Timing.WaitForSeconds(10);

                if (randomGenPos.Count != 0)
                {
                    int randomIndex = UnityEngine.Random.Range(0, randomGenPos.Count);

                    // Range(0, 101) on ints yields 0–100 inclusive. 90–100 is 11 of those 101
                    // values, so a gem comes out about 10.9% of the time and a heart otherwise.
                    int gemRandom = UnityEngine.Random.Range(0, 101);//10%확률로 젬

                    GameObject genItem = null;

                    if (gemRandom >= 90)
                    {
                        genItem = LeanPool.Spawn(gemItem);

                        // Only gems get the -90° X rotation. A pooled heart keeps whatever
                        // rotation it spawns with.
                        genItem.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                    }
                    else
                    {
                        genItem = LeanPool.Spawn(heartItem);
                    }

                    // The item is spawned without a parent, so this local position is its world
                    // position. The spawn effect is then parented to the item at its origin.
                    genItem.transform.localPosition = randomGenPos[randomIndex];

                    GameObject effect = LeanPool.Spawn(itemGenEffect);

                    effect.transform.SetParent(genItem.transform);
                    effect.transform.localPosition = Vector3.zero;
                }

                enableGenItem = false;
            }

            yield return Timing.WaitForOneFrame;
        }
    }

    /// <summary>
    /// Gate for RandomItemGenLoop: each true allows one item and is cleared after the spawn.
    /// </summary>
    [Space]
    public bool enableGenItem = true;

    /// <summary>
    /// Candidate spawn points. If the list is empty when the loop starts checking, random
    /// generation stops.
    /// </summary>
    public List<Vector3> randomGenPos = new List<Vector3>();
    #endregion
}
