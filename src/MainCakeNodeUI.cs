/*
 * Drives one cell of a scrolling list of main cakes. Each cell takes a cake uid, reads its unlock
 * level and background from the game database, and shows a USE, OPEN or LOCK button based on the
 * player's main-cake level and the kept cake uid. Pressing the button can leave a running mission,
 * close the menu, or swap the main cake. A swap fades the screen, despawns pooled models, unloads
 * the current cake scene, stores the new uid, waits for the cake to report loaded, rebuilds it and
 * fades back. The isClick flag blocks repeated presses until one of these paths clears it.
 */
using System.Collections.Generic;
using MEC;
using Lean.Pool;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FancyScrollView;
using Assets.SimpleLocalization;
using UnityEngine.Events;

public class MainCakeNodeUI : FancyScrollViewCell<MainCakeUIData>
{
    /// <summary>
    /// Keeps the last scroll position so OnEnable can reapply it, because UpdatePosition skips the
    /// animator while the cell is inactive.
    /// </summary>
    float currentPosition = 0;

    [Header("Scroll Option")]
    [SerializeField] Animator animator = null;
    /// <summary>
    /// Hashed once and shared by every cell, so Play avoids a string lookup on each scroll update.
    /// </summary>
    static readonly int scrollTriggerHash = Animator.StringToHash("scroll");

    [Space(10)]
    public string uid;
    public int indexID;
    public Text titleText;
    public Text unlockLevelText;

    [Space(10)]
    public Button startButton;
    public Image lockImage;
    public Text buttonText;

    public Image mainBG;

    public MissionCakeModel cakeModel;

    /// <summary>
    /// Set only by RefreshUI, and true only when this cell's cake is unlocked and is the kept main
    /// cake; startEvent branches on it.
    /// </summary>
    bool isUseCake = false;
    bool isClear = false;
    /// <summary>
    /// Set at the start of startEvent and cleared by whichever path finishes, so repeated presses
    /// are ignored while a swap or exit is running.
    /// </summary>
    bool isClick = false;
    float getTime = 0;

    /// <summary>
    /// Only the uid is taken from the item data; everything shown is then looked up from the
    /// databases by RefreshUI.
    /// </summary>
    override public void UpdateContent(MainCakeUIData itemData)
    {
        uid = itemData.maincakeUID;

        RefreshUI();
    }

    public override void UpdatePosition(float position)
    {
        currentPosition = position;

        if (gameObject.activeInHierarchy && animator.enabled)
        {
            // Plays the scroll clip at normalized time equal to the position, and speed 0 freezes
            // it there, so the pose follows the scroll; for example, position 0.5 holds the clip
            // at its midpoint.
            animator.Play(scrollTriggerHash, -1, position);
            animator.speed = 0;
        }
    }

    void OnEnable()
    {
        // Reapplies the stored position and refreshes the button state, which may have changed
        // while the cell was hidden.
        UpdatePosition(currentPosition);
        RefreshUI();
    }

    void Start()
    {
        // The listeners added here are removed in OnDestroy, so each cell subscribes once for its
        // lifetime.
        startButton.onClick.AddListener(startEvent);

        LocalizationManager.changeEvent.AddListener(ChangeLan);
    }

    void OnDestroy()
    {
        startButton.onClick.RemoveListener(startEvent);

        LocalizationManager.changeEvent.RemoveListener(ChangeLan);
    }

    public void RefreshUI()
    {
        // If the uid is missing from MainCakeDB, nothing is updated and the cell keeps whatever it
        // showed before.
        if (SingletonGeneric<GameDataBase>.Instance.Data.MainCakeDB.ContainsKey(uid))
        {
            // A cake counts as unlocked once the player's main-cake level reaches UnlockLevel; for
            // example, UnlockLevel 3 with player level 3 is unlocked.
            int level = SingletonGeneric<GameDataBase>.Instance.Data.MainCakeDB[uid].UnlockLevel;

            //level 조건 성립
            if (SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() >= level)
            {
                //현재 uid값과 keep한 uid 값이 일치
                if (this.uid == SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID)
                {
                    // Both unlocked branches look the same; only the label and isUseCake differ,
                    // and startEvent branches on isUseCake.
                    this.startButton.interactable = true;
                    buttonText.text = "USE";
                    isUseCake = true;

                    startButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalButtonImageType2;
                    buttonText.color = SingletonGeneric<UIManager>.Instance.textHoverColor;
                    lockImage.gameObject.SetActive(false);
                }
                //uid값이 일치하지 않음
                else
                {
                    this.startButton.interactable = true;
                    buttonText.text = "OPEN ";
                    isUseCake = false;

                    startButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalButtonImageType2;
                    buttonText.color = SingletonGeneric<UIManager>.Instance.textHoverColor;
                    lockImage.gameObject.SetActive(false);
                }

            }
            //level 조건 불성립
            else
            {
                // A locked cell has a non-interactable button, so startEvent cannot run for it.
                this.startButton.interactable = false;
                buttonText.text = "LOCK";
                isUseCake = false;

                startButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalEmptyButtonImage;
                buttonText.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
                lockImage.gameObject.SetActive(true);
            }

            SetTitleText();

            unlockLevelText.text = SingletonGeneric<GameDataBase>.Instance.Data.MainCakeDB[uid].UnlockLevel.ToString();

            // The background sprite path is mainBgPath with the cake's CakeBg appended.
            mainBG.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.mainBgPath + SingletonGeneric<GameDataBase>.Instance.Data.MainCakeDB[uid].CakeBg);
        }
    }

    #region Local Event

    void SetTitleText()
    {
        if (titleText.text != null)
        {
            titleText.text = SingletonGeneric<GameDataBase>.Instance.GetMainCakeName(uid);
        }
    }

    /// <summary>
    /// Registered on LocalizationManager.changeEvent, so the title is fetched again whenever the
    /// language changes.
    /// </summary>
    void ChangeLan()
    {
        SetTitleText();
    }

    void startEvent()
    {
        if (isClick == true)
            return;

        isClick = true;

        if (SingletonGeneric<GameManager>.Instance.IsOpenBaseMenu == true)
        {
            SingletonGeneric<GameManager>.Instance.IsOpenBaseMenu = false;
        }

        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL, true);

        SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = true;

        if (this.isUseCake == true)
        {
            // A running mission cake means the player is inside a mission, which has to be exited
            // before anything else happens.
            if (SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
            {
                SingletonGeneric<GameManager>.Instance.IsOnMenu = true;
                SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = true;
                SingletonGeneric<CakeEdit>.Instance.CurrentMode = EditMode.Normal;

                SingletonGeneric<Fade>.Instance.FadeIn(0.5f, () => 
                {
                    // The mission exit starts only after the fade-in completes. isClick is cleared
                    // as soon as the coroutine is started, not when it finishes.
                    Timing.RunCoroutine(SingletonGeneric<GameManager>.Instance.ExitMission());
                    isClick = false;
                });
            }
            else//메인 케이크일때
            {
                //대화 신호가 걸린상태에서 시작시 UI가 사라지지 않도록
                SingletonGeneric<UIManager>.Instance.UISetAnimation("CloseMainCakeUse");
                // The selected cake is already in use and no mission is running, so no scene work
                // is done; the menu closes and the flags clear at once.
                SingletonGeneric<GameManager>.Instance.IsOnMenu = false;
                SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = false;
                isClick = false;
            }

        }
        else
        {
            if (SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
            {
                SingletonGeneric<GameManager>.Instance.IsOnMenu = true;
                SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = true;
                SingletonGeneric<CakeEdit>.Instance.CurrentMode = EditMode.Normal;
                SingletonGeneric<Fade>.Instance.FadeIn(0.5f, () => 
                {
                    // Exits the mission without its own fade, then swaps to this cell's cake.
                    Timing.RunCoroutine(StartMainCakeOther());
                });
            }
            else
            {
                SingletonGeneric<Fade>.Instance.FadeInM(0.5f, () => 
                {
                    // Passing gameObject links the swap coroutine to this cell's GameObject.
                    Timing.RunCoroutine(StartMainCake(), gameObject);
                });
            }
        }
    }

    IEnumerator<float> StartMainCakeOther()
    {
        // Blocks until the non-fading mission exit has finished, so the cake swap never overlaps
        // it.
        yield return Timing.WaitUntilDone(SingletonGeneric<GameManager>.Instance.ExitMissionNonFade());
        Timing.RunCoroutine(StartMainCake(), gameObject);
        yield return 0f;
    }

    IEnumerator<float> StartMainCake()
    {
        Debug.LogWarning("T1");
        //UI내리기
        SingletonGeneric<UIManager>.Instance.UISetAnimation("CloseMainCake");
        //Node 이동 중지
        if (SingletonGeneric<GameManager>.Instance.playerChar != null)
            SingletonGeneric<GameManager>.Instance.playerChar.StopNavLinkMove();

        // Waits one frame after closing the UI and stopping navigation before removing models.
        yield return Timing.WaitForOneFrame;

        //모델 제거
        if (SingletonGeneric<GameManager>.Instance.modelGenPos != null)
        {
            Debug.LogWarning("T1_ 1");
            // Walks the children from last to first, so indices of the children not yet visited
            // stay valid while models are returned to the pool.
            for (int i = SingletonGeneric<GameManager>.Instance.modelGenPos.childCount - 1; i >= 0; i--)
            {
                Debug.LogWarning("T1_ 2");
                GameObject model = SingletonGeneric<GameManager>.Instance.modelGenPos.GetChild(i).gameObject;
                if (model != null)
                {
                    LeanPool.Despawn(model);
                }
            }
        }
        Debug.LogWarning("T2");
        SingletonGeneric<PlayerDataManager>.Instance.MainCakeResetEvent.Dispatch();
        // Reset to false before loading, so the wait loop below ends only when the new cake's load
        // sets it true again.
        SingletonGeneric<PlayerDataManager>.Instance.CakeLoadState = false;
        //현재 사용하고 있는 케이크 제거
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // The scene to unload comes from the currently kept uid, so this must run before
        // SetMainCakeUID replaces that uid with this cell's uid.
        AsyncOperation asyncOper = SceneManager.UnloadSceneAsync(SingletonGeneric<GameDataBase>.Instance.Data.MainCakeDB[SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID].CakeModel);
        asyncOper.allowSceneActivation = false;

        // Polls each frame until progress reaches 0.9, then sets allowSceneActivation back to
        // true.
        while (true)
        {
            if (asyncOper.progress >= 0.9f)
            {
                break;
            }
            yield return 0f;
        }
        asyncOper.allowSceneActivation = true;
        yield return Timing.WaitForOneFrame;

        //현재 Node의 UID를 열어서 갱신
        SingletonGeneric<PlayerDataManager>.Instance.SetMainCakeUID(this.uid);
        //Keep 한 uid 값으로 케이크 생성
        SingletonGeneric<PlayerDataManager>.Instance.MainCakeInit();

        Debug.LogWarning("T3");
        // Polls each frame until MainCakeInit's loading sets CakeLoadState to true.
        while (true)
        {
            if (SingletonGeneric<PlayerDataManager>.Instance.CakeLoadState == true)
            {
                break;
            }
            yield return 0f;
        }

        // Builds the new cake at the player's current main-cake level.
        SingletonGeneric<PlayerDataManager>.Instance.LoadLevelCakeBuild(this.uid, SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel());
        yield return Timing.WaitForOneFrame;
        // Skin edit mode stays on while the character and camera are placed, and is turned off
        // once the fade-out begins.
        SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode = true;
        SingletonGeneric<CakeEdit>.Instance.CameraEditPos = null;
        yield return Timing.WaitForOneFrame;

        Debug.LogWarning("T4");
        SingletonGeneric<GameManager>.Instance.playerChar.SetPosition(SingletonGeneric<GameManager>.Instance.charGenPos);
        SingletonGeneric<CameraHandler>.Instance.SetPos(SingletonGeneric<GameManager>.Instance.cameraStartPos.position);
        SingletonGeneric<CameraHandler>.Instance.SetOrtSize(7);
        yield return Timing.WaitForSeconds(0.5f);

        Debug.LogWarning("T5");
        // The menu flags clear only when the fade-out completes; isClick is also cleared at the
        // end of the coroutine, whichever comes first.
        SingletonGeneric<Fade>.Instance.FadeOutM(0.5f, () => 
        {
            //Menu On
            SingletonGeneric<GameManager>.Instance.IsOnMenu = false;
            SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = false;
            isClick = false;
        });

        SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode = false;
        yield return Timing.WaitForOneFrame;

        //NavMesh Create 실행
        SingletonGeneric<CakeEdit>.Instance.ResetNavLink.Dispatch();
        isClick = false;
        yield return 0f;
    }

    #endregion Local Event
}
