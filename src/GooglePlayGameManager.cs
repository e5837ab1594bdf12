/*
 * Wraps Google Play Games sign-in, cloud saved games, achievements and leaderboards behind one
 * singleton. Awake starts a coroutine that waits a frame, activates the Play Games platform with
 * saved games enabled, then starts sign-in. Save and load both open the file named by savefileName
 * from the network, resolving conflicts by most recent save, then chain callbacks that commit or
 * read the bytes. isProcessing spans each chain, and SaveLoadHandler tells listeners whether each
 * attempt succeeded. Loaded bytes are left in CloudLoadData with CloudLoadDataCheck raised for
 * other code to consume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using MEC;
using Sigtrap.Relays;
using UnityEngine;

public sealed class GooglePlayGameManager : SingletonGeneric<GooglePlayGameManager>
{
    [SerializeField] private string savefileName;

    /// <summary>
    /// Set to true here only after cloud bytes have been stored; other code lowers it again through
    /// CloudLoadDataCheck.
    /// </summary>
    private bool cloudLoadDataCheck;
    /// <summary>
    /// Becomes true only after the init coroutine has activated the platform, one frame after
    /// InitGooglePlay runs; until then Login does nothing and isAuthenticated reports false.
    /// </summary>
    private bool isInitGooglePlay;

    public byte[] CloudLoadData { get; private set; }

    /// <summary>
    /// True while a save or load callback chain is in flight; LoadFromCloud refuses to start while
    /// it is set, and LoadFromCloudRoutine yields until it clears.
    /// </summary>
    public bool isProcessing { get; private set; }


    public Relay<bool> SaveLoadHandler = new Relay<bool>();

    public bool hasInternetConnection => Application.internetReachability != NetworkReachability.NotReachable;

    public bool isAuthenticated
    {
        get
        {
            // Reading this before initialization finishes starts another init coroutine as a side
            // effect and returns false, so callers such as SaveFileToCloudData fail that attempt
            // instead of waiting.
            if (!isInitGooglePlay)
            {
                InitGooglePlay();
                return false;
            }

            return Social.localUser.authenticated;
        }
    }

    public bool CloudLoadDataCheck
    {
        get => cloudLoadDataCheck;
        set => cloudLoadDataCheck = value;
    }

    private void Awake()
    {
        Instance = this;
        InitGooglePlay();
    }

    public void InitGooglePlay()
    {
      Timing.RunCoroutine(InitiatePlayGames());
    }

    private IEnumerator<float> InitiatePlayGames()
    {
        // Waiting one frame lets other objects in the scene finish Awake first, so GlobalManager
        // can be read for the debug flag.
        yield return Timing.WaitForOneFrame;

        // Saved games are enabled here because every cloud save, load and delete below goes
        // through the SavedGame client.
        var config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
       

        PlayGamesPlatform.InitializeInstance(config);


        // If GlobalManager does not exist yet, debug logging keeps the plugin default.
        if (SingletonGeneric<GlobalManager>.Instance != null)
            PlayGamesPlatform.DebugLogEnabled = SingletonGeneric<GlobalManager>.Instance.isDebugEnable;

        PlayGamesPlatform.Activate();
        isInitGooglePlay = true;


        Login();
    }

    public void Login()
    {
        if (!isInitGooglePlay) return;

        // The sign-in result is ignored; callers learn the outcome only by reading isAuthenticated
        // later.
        Social.localUser.Authenticate(success => { });
    }


    public Participant GetMyPlayerID()
    {
        return PlayGamesPlatform.Instance.RealTime.GetSelf();
    }

    public void SaveFileToCloudData()
    {
        // Fails at once with a false dispatch unless signed in and a local save file exists;
        // nothing is queued to retry.
        if (isAuthenticated)
        {
           

            if (SingletonGeneric<PlayerDataManager>.Instance.Savefile != null)
            {
                // Set before the asynchronous open so the flag covers the whole open-then-commit
                // chain; the open failure path or the commit callback clears it.
                isProcessing = true;
                ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(savefileName,
                    DataSource.ReadNetworkOnly,
                    SavedGame.ConflictResolutionStrategy.UseMostRecentlySaved, OnFileOpenToSave);
            }
            else
            {
                SaveLoadHandler.Dispatch(false);
            }
        }
        else
        {
            SaveLoadHandler.Dispatch(false);
        }
    }

    /// <summary>
    ///     파일 오픈 세이브 진행
    /// </summary>
    /// <param name="status"></param>
    /// <param name="metaData"></param>
    private void OnFileOpenToSave(SavedGameRequestStatus status, ISavedGameMetadata metaData)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // The bytes sent are whatever the save file's LoadRawBytes returns when the open
            // succeeds, not when the save was requested.
            var bytedata = SingletonGeneric<PlayerDataManager>.Instance.Savefile.LoadRawBytes();

            // The description records the local time of the save.
            var updateForMetaData = new SavedGameMetadataUpdate.Builder()
                .WithUpdatedDescription("Saved Game At" + DateTime.Now).Build();
            ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(metaData, updateForMetaData, bytedata,
                OnGameSave);
        }
        else
        {
            isProcessing = false;
            SaveLoadHandler.Dispatch(false);
        }
    }

    /// <summary>
    ///     클라우드 저장 진행
    /// </summary>
    /// <param name="status"></param>
    /// <param name="metaData"></param>
    private void OnGameSave(SavedGameRequestStatus status, ISavedGameMetadata metaData)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Success reaches listeners one frame later through LoadDelay, while isProcessing is
            // cleared right away below.
            Timing.RunCoroutine(LoadDelay());
        }
        else
        {
            SaveLoadHandler.Dispatch(false);
        }

        isProcessing = false;
    }

    private IEnumerator<float> LoadDelay()
    {
        yield return Timing.WaitForOneFrame;
        SaveLoadHandler.Dispatch(true);
    }

    #region 로드 방식

    public void LoadFromCloud()
    {
        // A load is refused while any save or load is still in flight; in that case, or when not
        // signed in, sign-in is retried and listeners get false at once.
        if (isAuthenticated && isProcessing == false)
        {
            Timing.RunCoroutine(LoadFromCloudRoutine());
        }
        else
        {
            Login();
            SaveLoadHandler.Dispatch(false);
        }
    }

    private IEnumerator<float> LoadFromCloudRoutine()
    {
        // Set before opening so the wait loop below keeps this coroutine alive until
        // OnFileOpenToLoad or OnGameLoad clears it.
        isProcessing = true;
        Debug.Log("Loading game progress from the cloud.");

        ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(savefileName,
            DataSource.ReadNetworkOnly, SavedGame.ConflictResolutionStrategy.UseMostRecentlySaved, OnFileOpenToLoad);

        while (isProcessing) yield return 0f; // UI 갱신 방해 않기위해
    }

    private void OnFileOpenToLoad(SavedGameRequestStatus status, ISavedGameMetadata metaData)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(metaData, OnGameLoad);
        }
        else
        {
            Debug.LogWarning("Error Load Saved Game" + status);
            isProcessing = false;
            SaveLoadHandler.Dispatch(false);
        }
    }

    private void OnGameLoad(SavedGameRequestStatus status, byte[] bytes)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // ProcessCloudData does its own dispatch, so this branch sends none.
            ProcessCloudData(bytes);
        }
        else
        {
            Debug.LogWarning("Error Load" + status);
            SaveLoadHandler.Dispatch(false);
        }

        isProcessing = false;
    }

    private void ProcessCloudData(byte[] cloudData)
    {
        // A missing or empty cloud file counts as failure, and CloudLoadData keeps its previous
        // value.
        if (cloudData == null || cloudData.Length == 0) //클라우드 데이터 없음
        {
            SaveLoadHandler.Dispatch(false);
            Debug.Log("No Data saved to the cloud");
        }
        else
        {
            // The bytes are stored, not applied; CloudLoadDataCheck signals other code that fresh
            // cloud data is waiting.
            CloudLoadData = cloudData;

            CloudLoadDataCheck = true;


            SaveLoadHandler.Dispatch(true);
        }
    }

    #endregion

    /// <summary>
    /// Unlike save and load, this opens from cache or network with longest-playtime conflict
    /// resolution and reports nothing back; a failed open is ignored.
    /// </summary>
    public void DeleteGameData(string filename)
    {
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
            DeleteSavedGame);
    }

    public void DeleteSavedGame(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success) PlayGamesPlatform.Instance.SavedGame.Delete(game);
    }

    public void LoadGameData(ISavedGameMetadata game)
    {
        // Without sign-in, a sign-in attempt is started and nothing is read.
        if (isAuthenticated == false)
        {
            Login();
            return;
        }

        PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, OnSavedGameDataRead);
    }

    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("Load Succes");
        }
        else
        {
            Debug.Log("Load Error");
        }
    }

    public void LoginOut()
    {
        // Does nothing when not signed in; otherwise shows a popup, if PopUpUIManager exists, and
        // then signs out.
        if (isAuthenticated == false) return;

        if (SingletonGeneric<PopUpUIManager>.Instance != null)
            SingletonGeneric<PopUpUIManager>.Instance.normalPopUpUI.ActivePopUp("로그 아웃 성공", 1f, 0f);

        PlayGamesPlatform.Instance.SignOut();
    }

    public void Complete(string achievement)
    {
        // The achievement id doubles as a PlayerPrefs key set to 1 after a successful report, so
        // an achievement is reported until its first success and skipped from then on.
        if (PlayerPrefs.HasKey(achievement)) return;

        // The report is sent even if sign-in has not finished; on failure the key stays unset and
        // a later call tries again.
        if (isAuthenticated == false) Login();
        Social.ReportProgress(achievement, 100, success =>
        {
            if (success) PlayerPrefs.SetInt(achievement, 1);
        });
    }

    public void ShowLeaderBoard()
    {
        // Without sign-in the UI is not shown; sign-in is started and the caller must ask again.
        if (isAuthenticated == false)
        {
            Login();

            return;
        }

        Social.ShowLeaderboardUI();
    }

    public void ShowAchivementUI()
    {
        if (isAuthenticated == false)
        {
            Login();

            return;
        }

        Social.ShowAchievementsUI();
    }
}
