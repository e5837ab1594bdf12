/*
 * Drives the title scene. Awake picks the localization language, and Start runs StartGame, which
 * waits for the fade-in and the game database, then loads the configured scene with activation
 * held back until progress reaches 0.9. StartInitEnd, guarded by isAlreadyStart, then runs
 * InitGameEnd, which takes one of three paths based on local save data, cloud data and skipIntro:
 * a fresh local save, loading existing data, or a fresh save that starts the story. The first two
 * paths share LastLoading, which waits for cake loading, fills the bar and opens the main menu UI
 * with title music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Assets.SimpleLocalization;
using UnityEngine;
using System.IO;
using MEC;

using GooglePlayGames.BasicApi;

using UnityForge;


public sealed class InitGameScene : SingletonGeneric<InitGameScene>
{
    public UnityEngine.UI.Text loadingText;
    public bool skipIntro;
    public Animation anim;
    /// <summary>
    /// Scene path passed to SceneManager.LoadSceneAsync in StartGame.
    /// </summary>
    [ScenePath(true, true, true)]
    public string sceneNum = "";


    [Space]
    public UnityEngine.UI.Slider loadingUI;

    /// <summary>
    /// Kept as a field so that activation can be released once the progress loop ends.
    /// </summary>
    AsyncOperation loadScene;

    // 리셋 체크
    bool isReset;

    /// <summary>
    /// Stops StartInitEnd from starting InitGameEnd a second time. Each of the three branches in
    /// InitGameEnd clears it after the game starts, so a later call can run the sequence again.
    /// </summary>
    bool isAlreadyStart;

    // 리셋 체크 외부 공용
    public bool IsReset
    {
        get
        {
            return isReset;
        }

        set
        {
            isReset = value;
        }
    }

    /// <summary>
    /// Reads the Localization data before assigning a language. Any system language other than
    /// English, Japanese or Chinese falls back to Korean; ChineseSimplified and ChineseTraditional
    /// are separate SystemLanguage values and also take that default.
    /// </summary>
    private void Awake()
    {
        SingletonGeneric<InitGameScene>.Instance = this;

        LocalizationManager.Read("Localization");

        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                LocalizationManager.Language = GameLanguageList.English;
                break;

            case SystemLanguage.Japanese:

                LocalizationManager.Language = GameLanguageList.Japanese;
                break;

            case SystemLanguage.Chinese:

                LocalizationManager.Language = GameLanguageList.Chinese;
                break;

            default:
                LocalizationManager.Language = GameLanguageList.Korea;
                break;
        }
    }

    private void Start()
    {   
        // 처음 로딩
        InitStart();

    }

    /// <summary>
    /// Starts StartGame as a Unity coroutine, not an MEC one. ResetGame calls this too, so every
    /// call begins a new scene load.
    /// </summary>
    public void InitStart()
    {
        StartCoroutine(StartGame());
    }

   
    /// <summary>
    /// Loads each listed bundle from StreamingAssets one after another, keeps the loading text
    /// updated, and registers each finished bundle with AssetBundleManager under its file name.
    /// </summary>
    IEnumerator<float> LoadAssetBundle()
    {
        string[] requirBundleName =
        {
            "cake_mat",
            "cake_shader",
            "cake_model_factory",
            "cake_model_flower",
            "cake_model_furniture",
            "cake_model_house",
            "cake_model_light",
            "cake_model_mix"
        };

        for (int i = 0; i < requirBundleName.Length; i++)
        {
            // The bundle name doubles as the file name under streamingAssetsPath; for example,
            // index 2 reads the cake_model_factory file.
            AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, requirBundleName[i]));

            while (true)
            {
                if (bundleLoadRequest.isDone == false)
                {
                    // Shows percent then index. Because i starts at 0, progress 0.5 on the third
                    // bundle displays "50 / 2".
                    loadingText.text = LocalizationManager.Localize("Title_Loading_4", Mathf.Round(bundleLoadRequest.progress * 100f) + " / " + i);
                    yield return Mathf.NegativeInfinity;
                }
                else if (bundleLoadRequest.isDone)
                {
                    loadingText.text = LocalizationManager.Localize("Title_Loading_4", 100);
                    break;
                }

                yield return 0f;
            }

            yield return Timing.WaitUntilDone(bundleLoadRequest);

            
            // 의존 관계를 가진 번들에 대한 컨트롤러 추가 
            SingletonGeneric<AssetBundleManager>.Instance.AddDedependencyBundle(requirBundleName[i],bundleLoadRequest.assetBundle);
            yield return 0f;
        }

        yield return 0f;
    }

    public void ResetGame()
    {
        InitStart();
    }

    /// <summary>
    /// 게임 시작 코루틴
    /// </summary>
    /// <returns></returns>
    /// 
    IEnumerator StartGame()
    {
        // 배경 페이드 인
        anim.Play("TitleStart_2");

        // Polls once per frame until the fade-in has stopped and the GameDataBase singleton
        // exists, because the next step dereferences it.
        while (true)
        {
            // 페이드 인 완료 안되거나 게임 데이터베이스에서 생성 전이면
            if (anim.isPlaying || GameDataBase.Instance == null)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }


        // 게임 DB 로딩
        if (SingletonGeneric<GameDataBase>.Instance.loadDataState == false)
        {
            // Generation starts only when loadDataState is false; the loop below then polls the
            // same flag. After a reset with data already loaded, both steps pass straight through
            // to the scene load.
            Timing.RunCoroutine(SingletonGeneric<GameDataBase>.Instance.GenerateByteData());
        }

        while (true)
        {
            if (!SingletonGeneric<GameDataBase>.Instance.loadDataState)
            {
                yield return null;
            }

            else
            {
                break;
            }
        }


        // 게임 메인 씬으로의 이동
        Application.backgroundLoadingPriority = ThreadPriority.High;

        // 다음 씬로딩
        loadScene = SceneManager.LoadSceneAsync(sceneNum);

        // 실제 씬이동은 막음
        loadScene.allowSceneActivation = false;

        // Random.Range with int arguments excludes the maximum, so the displayed value is 91 to
        // 99. For example, 95 sets the slider to 0.95.
        while(true)
        {
            // 진행율이 0.9에서 멈추니까
            if (loadScene.progress >= 0.9f)
            {
                // 91%~99%로 채우기
                var randomNum = Random.Range(91, 100);

                loadingText.text = LocalizationManager.Localize("Title_Loading_1", randomNum);
                loadingUI.value = randomNum * 0.01f;
                break;
            }
            else
            {
                // The text truncates while the slider takes the raw fraction; for example,
                // progress 0.456 shows 45 with the slider at 0.456.
                loadingText.text = LocalizationManager.Localize("Title_Loading_1", (int)(loadScene.progress * 100));

                loadingUI.value = loadScene.progress;
                yield return null;
            }
        }

        // 메인 씬 준비 완료된 상태
        loadScene.allowSceneActivation = true;
    }

    /// <summary>
    /// Returns immediately while a previous InitGameEnd run has not yet cleared isAlreadyStart.
    /// </summary>
    public void StartInitEnd()
    {
        // 게임 시작 이벤트 스타트
        if (isAlreadyStart == true)
            return;

        isAlreadyStart = true;


        // Runs under MEC, linked to this GameObject and tagged InitScene.
        Timing.RunCoroutine(InitGameEnd(), gameObject, "InitScene");
    }
    /// <summary>
    /// 이제 메인메뉴 진입하고 시작할 예정
    /// </summary>
    IEnumerator<float> InitGameEnd()
    {
        // 우선 먹을것 만들기
        SingletonGeneric<GameManager>.Instance.StartItemGen();

        // 광고 및 깊은 복사 코드
        SingletonGeneric<IapManager>.Instance.InitAppManager();


        // First path: no local save, skipIntro set and no cloud data. It wipes PlayerPrefs, marks
        // loading done, writes a fresh local save, fires the start event and loadEnd, then waits
        // on LastLoading.
        if (!SingletonGeneric<PlayerDataManager>.Instance.PlayerHasSaveData() &&
            skipIntro && !SingletonGeneric<GooglePlayGameManager>.Instance.CloudLoadDataCheck)
        {
            // 인트로 스킵 로컬용 로딩 (단, 클라우드 데이터가 없는 경우에 수행)
            PlayerPrefs.DeleteAll();



            // 로컬 저장 작업 넣기
            SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd = true;
            SingletonGeneric<PlayerDataManager>.Instance.PlayerSaveLocal();

            SingletonGeneric<PlayerDataManager>.Instance.StartGameEvent();
            // loadEnd is dispatched before LastLoading, which then polls CakeLoadState until the
            // cakes are ready.
            SingletonGeneric<PlayerDataManager>.Instance.loadEnd.Dispatch();

            yield return Timing.WaitUntilDone(LastLoading());


            // IsOnMenu is false here, unlike the third path, which sets it true before
            // StartGameStory.
            SingletonGeneric<GameManager>.Instance.IsGameStart = true;
            SingletonGeneric<GameManager>.Instance.IsOnMenu = false;

            // Gives one frame before MessageInitRefresh runs.
            yield return Mathf.NegativeInfinity;

            SingletonGeneric<GameManager>.Instance.MessageInitRefresh();

            // 게임의 시작을 알림
            isAlreadyStart = false;

           
            // 이때부터 찌꺼기 and 생성기 세팅
            Timing.RunCoroutine(SingletonGeneric<GameManager>.Instance.CandleUpdater(false), Segment.LateUpdate);

        }
        else if (SingletonGeneric<PlayerDataManager>.Instance.PlayerHasSaveData() || SingletonGeneric<GooglePlayGameManager>.Instance.CloudLoadDataCheck)
        {
            // 로컬에 있으면 로컬에 있는 데이터에서 굽기 OR 데이터가 있으면 (로컬 여부와 무관하게) 클라우드 저장 데이터를 로컬로 갱신하고 굽기
            // 좋은 로컬 저장/불러오기는 세이브 로드쪽에 들어있음
            yield return Timing.WaitUntilDone(SingletonGeneric<PlayerDataManager>.Instance.LoadPlayerData());

            // 왼쪽 아래에 보이는 퍼센트 올리기 기능

            yield return Timing.WaitUntilDone(LastLoading());


            yield return Mathf.NegativeInfinity;


            // 안받은 미션 체크 (바이너리 데이터 갱신 기반)
            SingletonGeneric<GameManager>.Instance.MessageInitRefresh();

            // 보상 확인
            SingletonGeneric<PlayerDataManager>.Instance.OfflineRewardCheck();

            // Uses the same start flags as the first path, set after offline rewards have been
            // checked against the loaded data.
            SingletonGeneric<GameManager>.Instance.IsGameStart = true;
            // 로비 메뉴보다 게임 시작이 우선
            SingletonGeneric<GameManager>.Instance.IsOnMenu = false;

            // 게임의 시작을 알림
            isAlreadyStart = false;


            // 이때부터 찌꺼기 and 생성기 세팅
            Timing.RunCoroutine(SingletonGeneric<GameManager>.Instance.CandleUpdater(false), Segment.LateUpdate);


            yield return Mathf.NegativeInfinity;
        }

        else if(!SingletonGeneric<PlayerDataManager>.Instance.PlayerHasSaveData() && !skipIntro)
        {
            // 인트로 포함 및 로딩 페이즈

            // 로컬 저장 작업 넣기
            PlayerPrefs.DeleteAll();

            // Third path: no save and the intro is not skipped. IsGameStart is forced false, and
            // LastLoading is not used; this branch waits on CakeLoadState itself, fills the bar,
            // then hands off to StartGameStory with the menu flag set.
            SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd = true;
            SingletonGeneric<GameManager>.Instance.IsGameStart = false;
            SingletonGeneric<PlayerDataManager>.Instance.StartGameEvent();

            // Checks CakeLoadState once per frame; when it turns true, one more frame passes
            // before the loop exits.
            while (true)
            {
                if(SingletonGeneric<PlayerDataManager>.Instance.CakeLoadState)
                {
                    yield return 0f;
                    break;
                }
                
                yield return 0f;
            }

            yield return Mathf.NegativeInfinity;

            loadingText.text = LocalizationManager.Localize("Title_Loading_1", 100);
            loadingUI.value = 1f;

            yield return Timing.WaitForSeconds(0.1f);

            SingletonGeneric<GameManager>.Instance.IsOnMenu = true;

            SingletonGeneric<GameManager>.Instance.StartGameStory();

            // 게임의 시작을 알림
            isAlreadyStart = false;


            // 이때부터 찌꺼기 and 생성기 세팅
            Timing.RunCoroutine(SingletonGeneric<GameManager>.Instance.CandleUpdater(false), Segment.LateUpdate);

        }



      

        // 60프레임 30프레임 경향에서 로딩 누락 방지 우선순위 향상
        // 지연 로드 보완.. 렉 감소
        QualitySettings.asyncUploadTimeSlice = 4;
        // Runs after whichever branch was taken. It halves the upload buffer that
        // GlobalManager.Awake set to 16 and releases the persistent buffer, while the time slice
        // stays at 4.
        QualitySettings.asyncUploadBufferSize = 8;
        QualitySettings.asyncUploadPersistentBuffer = false;
        // One second later, the loading text and bar go back to 0.
        yield return Timing.WaitForSeconds(1f);

        loadingText.text = LocalizationManager.Localize("Title_Loading_1", 0);
        loadingUI.value = 0;

    }

    // 로딩 작업 (이제 한스텝 공유 재활용)
    public IEnumerator<float> LastLoading()
    { 
        // Waits a frame at a time until PlayerDataManager reports cake loading done. It then fills
        // the bar, plays the close animation, and after a further second shows the InitTitle UI
        // and starts the title music.
        while (true)
        {
            if(SingletonGeneric<PlayerDataManager>.Instance.CakeLoadState)
            {
                break;
            }
            else
            {
                yield return Mathf.NegativeInfinity;
            }
            
        }

        // 굽기 완료 다되면 사라지기

        yield return Mathf.NegativeInfinity;
        loadingText.text = LocalizationManager.Localize("Title_Loading_1", 100);
        loadingUI.value = 1f;

        yield return Timing.WaitForSeconds(0.15f);


        // 로딩 끄기 애니메이션 실행
        anim.Play("TitleStart_2_Close", PlayMode.StopAll);

        yield return Mathf.NegativeInfinity;

        // While Animation reports nothing playing, the close clip is started again and checked
        // next frame; the loop ends once it reports playing.
        while (true)
        {
            if (anim.isPlaying == false)
            {
                anim.Play("TitleStart_2_Close", PlayMode.StopAll);
                yield return Mathf.NegativeInfinity;
            }
            else
            {
                break;
            }
        }

        yield return Timing.WaitForSeconds(1f);

        // 메인 메뉴 UI 킴
        SingletonGeneric<UIManager>.Instance.UISetAnimation("InitTitle", false);

        // 로비 bgm 시작
        SingletonGeneric<GlobalAudioManager>.Instance.PlayBGMSound(true, 0f, 10f, SingletonGeneric<CommonAudioClip>.Instance.title);

        // Cleared last, after the menu UI and music have started.
        SingletonGeneric<GameDataBase>.Instance.isResetGame = false;

        yield return 0f;
    }
}
