/*
 * Scroll view cell that shows one mission cake entry and, when its button is pressed, stages that
 * cake in the scene. UpdateContent takes the mission UID from the row data, and RefreshUI reads
 * MissionCakeDB to set the lock state, title, background and model prefab. startEvent fades the
 * screen in and runs StartMission. StartMission instantiates that prefab, builds its placed
 * objects through LoadLevelCakeBuild and points the camera at it. For a mission not yet cleared,
 * it also grants the first reward and marks the mission cleared. Closing the reward panel can
 * start a one-time click-through tutorial, and most of the state touched lives on shared
 * singletons such as GameManager, CakeEdit and CameraHandler.
 */
using System;
using System.Collections.Generic;
using MEC;
using FancyScrollView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.SimpleLocalization;
using UnityEngine.AI;

public class MissionCakeNodeUI : FancyScrollViewCell<MissionCakeUIData>
{
    // Animatorのスクロールトリガー
    static readonly int scrollTriggerHash = Animator.StringToHash("scroll");

    [Header("Scroll Option")]
    [SerializeField] Animator  animator = default;
    /// <summary>
    /// Last value passed to UpdatePosition; OnEnable replays it.
    /// </summary>
    private float currentPosition = 0;
    [Space]
    public String uid = "";
    [Space]
    public GameObject ModelPrefab
    {
        get
        {
            return modelPrefab;
        }
        set
        {
            modelPrefab = value;
        }
    }
    /// <summary>
    /// Loaded by RefreshUI from the mission's CakeModel path and instantiated by StartMission, so
    /// it reflects the uid last refreshed.
    /// </summary>
    private GameObject modelPrefab = null;
    /// <summary>
    /// Assigned in StartMission from the instantiated model; LoadLevelCakeBuild parents builds
    /// under its model transform, so it must be set first.
    /// </summary>
    [HideInInspector] public MissionCakeModel cakeModel = null;
    [Space]
    [SerializeField]
    private List<BaseBuild> cakeBuildObj = new List<BaseBuild>();
    public List<BaseBuild> CakeBuildObj
    {
        get
        {
            return cakeBuildObj;
        }
        set
        {
            cakeBuildObj = value;
        }
    }

    /// <summary>
    /// Guards startEvent against repeat presses; it is cleared again in the FadeOutM callback
    /// inside StartMission.
    /// </summary>
    private bool isClick = false;

    [Space]
    public GameObject newAlert = null;
    [Space]
    public Text titleText          = null;
    public Text unlockLevelText    = null;
    [Space]
    public Button startButton      = null;
    public Image lockImage         = null;
    public Text buttonText         = null;
    public Image missionBG         = null;



    //-----------------------------------------------------☆
    // FancyScrollView側から自動で呼ばれるやつ
    //-----------------------------------------------------☆
    public override void UpdateContent(MissionCakeUIData itemData)
    {
        // Cells are reused for different rows, so the uid is replaced and the whole UI redrawn on
        // every call.
        uid = itemData.missionUID;
        RefreshUI();
    }

    public override void UpdatePosition(float position)
    {
        currentPosition = position;
        if (gameObject.activeInHierarchy && animator.enabled)
        {
            // Plays the scroll state at the given normalized time on all layers (-1) and freezes
            // it with speed 0, so the pose follows only the scroll position; while inactive or
            // with the animator disabled the value is still stored.
            animator.Play(scrollTriggerHash, -1, position);
            animator.speed = 0;
        }
    }

    // GameObjectが非アクティブになると数値が初期化されてしまうため
    // 現在位置を保持しておいて再度アクティベートされた際にその位置を参照するようにする
    void OnEnable()
    {
        UpdatePosition(currentPosition);
	    RefreshUI();
    }
    //-----------------------------------------------------☆


    /// <summary>
    /// 開始!
    /// </summary>
    void Start()
    {
		// The listener is added once per cell lifetime, not per UpdateContent, so a reused cell
		// keeps one handler that reads the current uid.
		startButton.onClick.AddListener(startEvent);
    }

    public void RefreshUI()
    {
        // An unknown uid leaves the whole cell unchanged, including the title and the model
        // prefab.
        if (SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB.ContainsKey(uid))
        {
            // Unlocked when the main cake level reaches the mission's UnlockLevel; e.g. level 4
            // against UnlockLevel 5 gives the LOCK state, while level 5 unlocks.
            if (SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() >= SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].UnlockLevel)
            {
                startButton.interactable           = true;
                buttonText.text                    = "OPEN ";
                startButton.image.sprite           = SingletonGeneric<UIManager>.Instance.normalButtonImageType2;
                buttonText.color                   = SingletonGeneric<UIManager>.Instance.textHoverColor;
                lockImage.gameObject.SetActive(false);
                // The new alert shows only for unlocked missions that are not yet cleared.
                if (SingletonGeneric<PlayerDataManager>.Instance.PlayerGetCakeClear(uid))
                {
                    newAlert.gameObject.SetActive(false);
                }
                else
                {
                    newAlert.gameObject.SetActive(true);
                }
            }
            else
            {
                newAlert.SetActive(false);
                startButton.interactable           = false;
                buttonText.text                    = "LOCK";
                startButton.image.sprite           = SingletonGeneric<UIManager>.Instance.normalEmptyButtonImage;
                buttonText.color                   = SingletonGeneric<UIManager>.Instance.textNormalColor;
                lockImage.gameObject.SetActive(true);
            }
        }
        else
        {
            return;
        }


        // Picks the MissionName entry by language code; any other language leaves titleText with
        // its previous text.
        if(LocalizationManager.Language == GameLanguageList.English)
        {
            titleText.text      = SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].MissionName["EN"];
        }
        else if(LocalizationManager.Language == GameLanguageList.Korea)
        {
            titleText.text      = SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].MissionName["KR"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            titleText.text = SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].MissionName["JP"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            titleText.text = SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].MissionName["CN"];
        }

        unlockLevelText.text      = SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].UnlockLevel.ToString();
        // Background and model prefab paths are a base path from GameDataBase joined with the
        // mission's asset name.
        missionBG.sprite                    = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.missionBgPath + SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].CakeBg);
        modelPrefab               = ResourceLoadManager.Load<GameObject>(SingletonGeneric<GameDataBase>.Instance.missionObjPath +SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].CakeModel);
    }

    void startEvent()
    {
        if (isClick) return;

        isClick = true;

        if (SingletonGeneric<GameManager>.Instance.IsOpenBaseMenu)
            SingletonGeneric<GameManager>.Instance.IsOpenBaseMenu = false;

        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL, true, 1);

        // IsOpenUIAnim and isStartMissionCake are set before the fade; IsOpenUIAnim is cleared
        // again only in StartMission's fade-out callback.
        SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = true;

        SingletonGeneric<GameManager>.Instance.isStartMissionCake = true;
        // StartMission starts only after the 0.5 s fade-in completes, and the coroutine is linked
        // to this cell's GameObject.
        SingletonGeneric<Fade>.Instance.FadeInM(0.5f, () =>
        {
            Timing.RunCoroutine(StartMission(), gameObject);
        });
    }

    /// <summary>
    /// Counts entries in cakeBuildObj whose CreateType equals missionType, treating types 1 and 4
    /// as the same; e.g. over types [1, 4, 2], missionType 1 gives 2 and missionType 2 gives 1.
    /// </summary>
    int GetTypeCount(int missionType)
    {
        int count = 0;
        foreach (BaseBuild build in cakeBuildObj)
        {
            if(missionType == build.CreateType)
            {
                count++;
            }
            else if(missionType == 1 && build.CreateType == 4)
            {
                count++;
            }
            else if(missionType == 4 && build.CreateType == 1)
            {
                count++;
            }
        }
        return count;
    }



    /// <summary>
    /// Creates every build listed in the mission's BuildData group 0 under the cake model, places
    /// each by its stored local transform and links it to its BuildData record.
    /// </summary>
    void LoadLevelCakeBuild()
    {
        if (!SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB.ContainsKey(uid))
            return;

        var dic = SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].BuildData;
        // Reads the group at key 0 by indices 0 to Count-1.
        for(int i = 0; i < dic[0].Count; i++)
        {
            baseModel model    = null;
            // The model definition is looked up in the house, flower, furniture and light-deco
            // tables in that order, and the first match wins; with no match, model stays null and
            // is passed on as is.
            if (SingletonGeneric<GameDataBase>.Instance.Data.HouseDicDB.ContainsKey(dic[0][i].UID))
                model  = SingletonGeneric<GameDataBase>.Instance.Data.HouseDicDB[dic[0][i].UID];
            else if(SingletonGeneric<GameDataBase>.Instance.Data.FlowerDicDB.ContainsKey(dic[0][i].UID))
                model  = SingletonGeneric<GameDataBase>.Instance.Data.FlowerDicDB[dic[0][i].UID];
            else if(SingletonGeneric<GameDataBase>.Instance.Data.FurnitureDicDB.ContainsKey(dic[0][i].UID))
                model = SingletonGeneric<GameDataBase>.Instance.Data.FurnitureDicDB[dic[0][i].UID];
            else if(SingletonGeneric<GameDataBase>.Instance.Data.LightDecoDicDB.ContainsKey(dic[0][i].UID))
                model = SingletonGeneric<GameDataBase>.Instance.Data.LightDecoDicDB[dic[0][i].UID];

            var build          = SingletonGeneric<PlayerDataManager>.Instance.CreateBuild(model, dic[0][i].UID, dic[0][i].CreateType,dic[0][i].Level,dic[0][i].Id);
            build.isMissionBuild = true;

            // cake 설정
            build.transform.SetParent(cakeModel.model.transform);
            // Position, Euler rotation and scale come from buildPosition and are applied as local
            // values after parenting, so they are relative to the cake model.
            Vector3 pos       = new Vector3(dic[0][i].buildPosition.PosX, dic[0][i].buildPosition.PosY,dic[0][i].buildPosition.PosZ);
            Vector3 rot       = new Vector3(dic[0][i].buildPosition.RotX, dic[0][i].buildPosition.RotY,dic[0][i].buildPosition.RotZ);
            Vector3 scale     = new Vector3(dic[0][i].buildPosition.ScaleX, dic[0][i].buildPosition.ScaleY,dic[0][i].buildPosition.ScaleZ);
            build.transform.localPosition = pos;
            build.transform.localScale = scale;
            build.transform.localRotation = Quaternion.Euler(rot);

            //pBuildData을 지어진 건물과 연결해줌(지어진 건물 수정시 데이터에 반영되도록)
            build.BuildData                 = dic[0][i];

            // 보유중인 게 아니라면 미션 스킨으로 추가
            if (SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMissionSkinUID(uid, dic[0][i].UID, dic[0][i].Id) == -1)
            {
                // A -1 from PlayerGetMissionSkinUID means no skin is recorded for this mission,
                // UID and Id, so the build's data is registered before SkinCheck is called.
                SingletonGeneric<PlayerDataManager>.Instance.PlayerAddMissionSkinUID(uid, dic[0][i]);
            }
            build.SkinCheck();
        }
    }

    private IEnumerator<float> StartMission()
    {
        // startEvent set IsOpenUIAnim, which MissionCakeBackButton refuses, so the list is sent back here.
        SingletonGeneric<GameManager>.Instance.missionCakeAnim.Play("Back");

        SingletonGeneric<CameraHandler>.Instance.currentPos = 1;
        SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj = null;
        SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode   = true;
        SingletonGeneric<CakeEdit>.Instance.CameraEditPos    = null;

        // GameManager keeps this cell as the current mission cake for later use.
        SingletonGeneric<GameManager>.Instance.CurrentMissionCake = this;
        SingletonGeneric<GameManager>.Instance.missionCakePos.Clear();

        // Instantiates the prefab loaded by RefreshUI; the first Collider found in it becomes the
        // CakeEdit camera target.
        GameObject model       = GameObject.Instantiate(ModelPrefab);
        SingletonGeneric<GameManager>.Instance.missionCakeRewardButton.onClick.RemoveAllListeners();

        SingletonGeneric<CakeEdit>.Instance.CameraEditPos = model.GetComponentInChildren<Collider>();

        // SetParent keeps the world position, so the prefab's own local position is saved and
        // restored to sit at the same offset under missionCakePos.
        Vector3 localpos       = model.transform.localPosition;
        model.transform.SetParent(SingletonGeneric<GameManager>.Instance.missionCakePos);
        model.transform.localPosition = localpos;

        // cakeModel must be found before LoadLevelCakeBuild and the camera setup, since both use
        // cakeModel.model.
        cakeModel                = model.GetComponentInChildren<MissionCakeModel>();

        SingletonGeneric<CameraHandler>.Instance.SmoothZoomChangeOrth(7.5f, 0.1f);

        LoadLevelCakeBuild();

        SingletonGeneric<UIManager>.Instance.UISetAnimation("Empty", "StartMissionCake");

        // The first child of the cake model is the camera anchor; the camera, the move target and
        // the X lock (equal min and max) all use its position, pinning horizontal movement to that
        // x.
        var cakeCamPos                      = cakeModel.model.transform.GetChild(0).transform;
        SingletonGeneric<CameraHandler>.Instance.lookAtTarget = cakeCamPos;
        SingletonGeneric<GameManager>.Instance.missionCakeCameraPos = cakeCamPos.position;
        SingletonGeneric<GameManager>.Instance.mainCamera.transform.position = SingletonGeneric<GameManager>.Instance.missionCakeCameraPos;
        SingletonGeneric<CameraHandler>.Instance.movePos.position = SingletonGeneric<GameManager>.Instance.missionCakeCameraPos;
        SingletonGeneric<CameraHandler>.Instance.SetLockX(SingletonGeneric<GameManager>.Instance.missionCakeCameraPos.x, SingletonGeneric<GameManager>.Instance.missionCakeCameraPos.x);
        
        // Gives half a second before the fade-out; the fade-out callback re-enables menus and
        // clears isClick.
        yield return Timing.WaitForSeconds(0.5f);

        SingletonGeneric<Fade>.Instance.FadeOutM(0.5f, () =>
        {
            SingletonGeneric<GameManager>.Instance.IsOnMenu = false;
            SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = false;
            isClick = false;
        });

        // The reward and reveal run only for a mission not yet cleared, and only the first entry
        // of RewardList is used.
        if (!SingletonGeneric<PlayerDataManager>.Instance.PlayerGetCakeClear(uid))
        {
            // Text reward amount
            string amountText = "";
            // reward_Amount is a string: heart rewards pass it on as text, while gem and buff
            // rewards parse it with int.Parse, so those amounts must be whole numbers.
            amountText     = SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].RewardList[0].reward_Amount.ToString();

            if (SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].RewardList[0].reward_Type == MissionRewardType.Type_Heart)
            {
                SingletonGeneric<GameManager>.Instance.missionCakeRewardIcon.sprite = SingletonGeneric<GameManager>.Instance.heartImage;
                SingletonGeneric<PlayerDataManager>.Instance.PlayerAddMoney(SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].RewardList[0].reward_Amount.ToString());

                SingletonGeneric<GameManager>.Instance.missionCakeRewardText.text = string.Format("X {0}", amountText);
            }
            else if (SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].RewardList[0].reward_Type == MissionRewardType.Type_Gem)
            {
                SingletonGeneric<GameManager>.Instance.missionCakeRewardIcon.sprite = SingletonGeneric<GameManager>.Instance.gemImage;
                SingletonGeneric<PlayerDataManager>.Instance.PlayerAddGem(int.Parse(SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].RewardList[0].reward_Amount));

                SingletonGeneric<GameManager>.Instance.missionCakeRewardText.text = string.Format("X {0}", amountText);
            }
            else if (SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].RewardList[0].reward_Type == MissionRewardType.Type_Buff)
            {
                SingletonGeneric<GameManager>.Instance.missionCakeRewardIcon.sprite = SingletonGeneric<GameManager>.Instance.heartUpgrade;
                PlayerBuff buffData = new PlayerBuff();
                // The buff amount is shown as a percentage, e.g. an amount of 50 displays as X
                // 50%; heartGenChangeEvent is dispatched after PlayerBuffUpdate has stored it.
                buffData.BuffState = int.Parse(SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].RewardList[0].reward_Amount);
                SingletonGeneric<PlayerDataManager>.Instance.PlayerBuffUpdate(1, uid, buffData);
                SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.Dispatch();

                SingletonGeneric<GameManager>.Instance.missionCakeRewardText.text = string.Format("X {0}%", buffData.BuffState);
            }

            SingletonGeneric<PlayerDataManager>.Instance.MiniCakeOpenEvent.Dispatch();
            SingletonGeneric<GameManager>.Instance.missionCakeNameText.text = SingletonGeneric<GameDataBase>.Instance.GetMissionCakeName(SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB[uid].Uid);

            // Both lights start at zero so FadeLight can raise them; the coroutine waits one
            // second, then waits until FadeLight finishes.
            cakeModel.mainLight.intensity  = 0;
            cakeModel.floorLight.intensity = 0;

            yield return Timing.WaitForSeconds(1.0f);
            yield return Timing.WaitUntilDone(cakeModel.FadeLight());

            // The reward panel fades in to 1 over 0.35 s, the exit button gets MissionCakeExit,
            // and the mission is marked cleared only after the light reveal has played.
            SingletonGeneric<GameManager>.Instance.missionCakeRewardButton.GetComponent<CanvasGropuFadeEvent>().FadeEvent(1.0f, 0.35f, 0);
            SingletonGeneric<GameManager>.Instance.exitMissionCake.onClick.AddListener(SingletonGeneric<GameManager>.Instance.MissionCakeExit);
            SingletonGeneric<PlayerDataManager>.Instance.PlayerClearMission(uid);

            yield return Timing.WaitForSeconds(0.3f);
            // The reward button's listener is added 0.3 s after the fade starts; its earlier
            // listeners were removed near the top of StartMission.
            SingletonGeneric<GameManager>.Instance.missionCakeRewardButton.onClick.AddListener(CloseCakeRewardOption);
        }
        else
        {
            SingletonGeneric<GameManager>.Instance.exitMissionCake.onClick.AddListener(SingletonGeneric<GameManager>.Instance.MissionCakeExit);
            // An already cleared mission skips the reveal and leaves skin edit mode at once.
            SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode = false;
        }

        yield return 0;
    }


    /// <summary>
    /// Fades the reward panel out, then leaves skin edit mode and, while the MissionTutorial pref
    /// is still 0 or unset, starts the tutorial.
    /// </summary>
    public void CloseCakeRewardOption()
    {
        SingletonGeneric<GameManager>.Instance.missionCakeRewardButton.GetComponent<CanvasGropuFadeEvent>().FadeEvent(0.0f, 0.35f, 0, () =>
        {
            SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode = false;

            if (PlayerPrefs.GetInt("MissionTutorial", 0) == 0)
            {
                Timing.RunCoroutine(MissionTutorial());
            }
        });
    }
    /// <summary>
    /// Runs a three-click tutorial: each click either skips the message still being written (Skip
    /// while GetComplete is false) or, once the message is complete, moves on to the next phase;
    /// the pref is set to 1 at the end, so CloseCakeRewardOption does not start it again.
    /// </summary>
    private IEnumerator<float> MissionTutorial()
    {
        SingletonGeneric<GameManager>.Instance.tutorialManager.ClearMessage();
        SingletonGeneric<GameManager>.Instance.tutorialManager.charImage.sprite = SingletonGeneric<GameManager>.Instance.tutorialManager.charSprite[0];

        int phaseStep = 0;
        bool isUIopen = false;
        // isUIopen is set only in the open animation's callback, so clicks made before the message
        // box appears are ignored.
        SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialOpen", false, () =>
        {
            SingletonGeneric<GameManager>.Instance.tutorialManager.SetMessageBoxText(LocalizationManager.Localize("Tutorial_19"));
            isUIopen = true;
        });
        yield return Timing.WaitForSeconds(0.1f);
        // UI 등장
        while (true)
        {
            if (Input.GetMouseButtonDown(0) && isUIopen)
            {
                if (SingletonGeneric<GameManager>.Instance.tutorialManager.GetComplete)
                {
                    // SE PLAY
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true, 1);
                    SingletonGeneric<GameManager>.Instance.tutorialManager.SetMessageBoxText(LocalizationManager.Localize("Tutorial_20"));
                    SingletonGeneric<GameManager>.Instance.tutorialManager.charImage.sprite = SingletonGeneric<GameManager>.Instance.tutorialManager.charSprite[1];
                    // Phase 1 shows the second message and the second character sprite; phase 2
                    // needs no new text, and its click closes the box.
                    phaseStep                                                               = 1;
                    break;
                }
                else
                {
                    SingletonGeneric<GameManager>.Instance.tutorialManager.Skip();
                    yield return Timing.WaitForOneFrame;
                }
            }

            yield return Timing.WaitForOneFrame;
        }

        // The wait keeps the click that ended the first phase from being read again by the next
        // loop in the same frame.
        yield return Timing.WaitForSeconds(0.1f);


        while (true)
        {
            if (Input.GetMouseButtonDown(0) && phaseStep == 1)
            {
                if (SingletonGeneric<GameManager>.Instance.tutorialManager.GetComplete)
                {
                    // SE PLAY
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true, 1);
                    phaseStep                                                               = 2;
                    break;
                }
                else
                {
                    SingletonGeneric<GameManager>.Instance.tutorialManager.Skip();
                    yield return Timing.WaitForOneFrame;
                }
            }

            yield return Timing.WaitForOneFrame;
        }

        while (true)
        {
            if (Input.GetMouseButtonDown(0) && phaseStep == 2)
            {
                if (SingletonGeneric<GameManager>.Instance.tutorialManager.GetComplete)
                {
                    // The close animation has an empty callback; the pref is written right after
                    // the close is requested, without waiting for it to finish.
                    SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialClose", false, () =>
                    {
                    });
                    break;
                }
                else
                {
                    SingletonGeneric<GameManager>.Instance.tutorialManager.Skip();
                }
            }

            yield return Timing.WaitForOneFrame;
        }

        PlayerPrefs.SetInt("MissionTutorial", 1);

        yield return 0;
    }
}
