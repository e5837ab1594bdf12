/*
 * Holds the player's whole game state in one PlayerData object and moves it between memory, an
 * ES3File save and the scene. Loading has two entry points. LoadPlayerData restores an existing
 * save and rebuilds mission, achievement and message rows, builds, skins, characters, cooldowns
 * and the main cake scene. StartGameEvent seeds a new game. Gameplay code reads and changes the
 * state through the Player* methods, and many of those raise Relay events so UI can refresh. Each
 * Player*Save writer only updates the cached ES3File; nothing reaches disk until Save or SaveAll
 * calls Sync. The isPauseSave flag keeps SaveAll from writing while a load is still assembling the
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MEC;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sigtrap.Relays;
using Lean.Pool;
using BayatGames.Serialization;
using BayatGames.Serialization.Formatters.Json;
using SimpleJSON;
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Tags the panel or badge an alert or row belongs to. AlertCheck sends it together with an on/off
/// flag, and spawned MissionAchNode rows keep it in nodeType.
/// </summary>
public enum AlertType
{
    Main,
    Mini,
    Achive,
    Mission,
    Message,
    Setting,
    GemAd
}

/// <summary>
/// Singleton that Awake registers. Other components reach the player state only through its public
/// methods and relays.
/// </summary>
public sealed class PlayerDataManager : SingletonGeneric<PlayerDataManager>
{
    public enum BuildState { NOW }

    [Space]
    [Header("Save Option")]
    public ObscuredString saveFileName;
    /// <summary>
    /// Key written with a timestamp just before each full sync. PlayerHasSaveData treats its
    /// presence as proof that a save exists.
    /// </summary>
    public ObscuredString saveCheck;

    /// <summary>
    /// The live state. LoadPlayerData swaps in a fresh instance before reading the save, so
    /// anything a caller cached from the old instance goes stale.
    /// </summary>
    private PlayerData currentUserData = new PlayerData();

    /// <summary>
    /// Index in playerMainCakeData where CakeLevelAlertCheck resumes its scan. It starts at 1
    /// because StartGameEvent already marks the first main cake as checked.
    /// </summary>
    private int cashingNextMainCake = 1;
    /// <summary>
    /// Index in MainCakeDBKeys where NextCakeUID resumes. It is only ever set to an index the scan
    /// reached, so it never moves backwards.
    /// </summary>
    private int nextCakeUIDCount = 0;

    /// <summary>
    /// Events raised from this class cover gold and gem changes, alerts, time spent in the
    /// background, load completion, the heart speed buff, main cake changes and skill use. Several
    /// are raised only when listenerCount is non-zero.
    /// </summary>
    public Relay PlayerChangeGold = new Relay();
    public Relay PlayerChangeGem = new Relay();
    public Relay<string> PlayerChangeOtherResource = new Relay<string>();
    public Relay<int, string, int> PlayerGetItemStr = new Relay<int, string, int>();
    public Relay<AlertType, bool> AlertCheck = new Relay<AlertType, bool>();
    public Relay<int> backgroundTimeCallBack = new Relay<int>();
    public Relay loadEnd = new Relay();

    public Relay buildLevelUpCheck = new Relay();
    public Relay<bool> heartSpeedBuffEvent = new Relay<bool>();
    public Relay<int> mainCakeLevelUpRewardType = new Relay<int>();

    public Relay MainCakeResetEvent = new Relay();
    public Relay<string> MainCakeChangeEvent = new Relay<string>();

    public Relay FacotryLevelAchInit = new Relay();
    public Relay<string> SkillUseEvent = new Relay<string>();
    public Relay ShowAdEvent = new Relay();

    public Relay SetScreenShotEvent = new Relay();

    public Relay<int, int> factoryLevelUpEvent = new Relay<int, int>();
    public Relay factoryLevelUpAllEvent = new Relay();
    public Relay<int> BuyPetEvent = new Relay<int>();

    public Relay<string, int, int> NewSkinBuyEvent = new Relay<string, int, int>();
    public Relay MiniCakeOpenEvent = new Relay();

    [Space]
    [Header("Data Option")]
    [SerializeField] private ObscuredString playerMoneyUID;
    [SerializeField] private ObscuredString playerGemUID;
    /// <summary>
    /// Set true when an active skill starts its animation, and set back to false by the callback at
    /// the end of that animation.
    /// </summary>
    public bool UseSkillEvent
    {
        get => useSkillEvent;
        set => useSkillEvent = value;
    }

    private PlayerData CurrentUserData
    {
        get => currentUserData;
        set => currentUserData = value;
    }

    /// <summary>
    /// Set true by LoadPlayerData right after loadEnd fires.
    /// </summary>
    public bool IsDataLoadEnd
    {
        get => isDataLoadEnd;
        set => isDataLoadEnd = value;
    }

    [Space]
    [Header("Item Set")]
    [SerializeField] private ObscuredInt gemGemAmount;
    [SerializeField] private ObscuredInt gemHeartAmount;

    /// <summary>
    /// Creates the ES3File lazily on first access. If the cloud manager has pending cloud data, the
    /// local file is deleted and the cache is built from the cloud bytes. isGoogleDataTime is then
    /// set so LoadPlayerData can record the save time, and the pending flag is cleared so this
    /// happens only once. Otherwise the local file at Settings is opened. PlayerReset clears the
    /// field, so the next access repeats this choice.
    /// </summary>
    public ES3File Savefile
    {
        get
        {
            if (savefile == null)
            {
                if (GooglePlayGameManager.Instance.CloudLoadDataCheck)
                {
                    ES3.DeleteFile(Settings);
                    savefile = new ES3File(GooglePlayGameManager.Instance.CloudLoadData, Settings);
                    isGoogleDataTime = true;
                    GooglePlayGameManager.Instance.CloudLoadDataCheck = false;
                }
                else
                {
                    savefile = new ES3File(Settings);
                }
            }

            return savefile;
        }
        private set => savefile = value;
    }

    /// <summary>
    /// True only while a type-2 skill buff runs; its cooldown callback resets it.
    /// </summary>
    public bool IsAutoGetItem
    {
        get => isAutoGetItem;
        private set => isAutoGetItem = value;
    }

    /// <summary>
    /// Tracks the type-2 speed buff and is broadcast through heartSpeedBuffEvent whenever it
    /// changes.
    /// </summary>
    public bool IsStartHeartBuff
    {
        get => isStartHeartBuff;
        private set => isStartHeartBuff = value;
    }

    /// <summary>
    /// Timestamp saved by FocusEnable, which FocusDisable subtracts to measure the time spent away.
    /// </summary>
    private DateTime backgroundTime;
    private bool isAutoGetItem = false;
    private bool isDataLoadEnd = false;
    private bool isStartHeartBuff = false;
    /// <summary>
    /// Length of one mission rotation in seconds (86400, so 24 hours). It is also the default when
    /// no saved timer exists.
    /// </summary>
    private const int startMissionTime = 86400;
    private const int startQuestTime = 7200;
    /// <summary>
    /// Digit-length guard for money strings. PlayerAddMoney ignores an addition whose length is
    /// more than this many digits shorter than the balance. For example, a 13-digit balance ignores
    /// a 1-digit amount, because 13 &gt; 1 + 10.
    /// </summary>
    private const int moneyDigitMargin = 10;

    private ES3File savefile;
    /// <summary>
    /// Built on first access by the Settings getter.
    /// </summary>
    private ES3Settings settings;
    public ObscuredString PlayerMoneyUID { get => playerMoneyUID; private set => playerMoneyUID = value; }
    private bool cakeLoadState = false;
    private bool useSkillEvent = false;
    /// <summary>
    /// Index in playerCakeMission where CakeLevelAlertCheck resumes, starting at 0.
    /// </summary>
    private int cashingNextMissionCake;
    /// <summary>
    /// Raised by the Savefile getter when the cache came from cloud data, and cleared by
    /// LoadPlayerData once it has copied the save time to PlayerPrefs.
    /// </summary>
    private bool isGoogleDataTime = false;

    private void Awake()
    {
        // Sets the singleton explicitly in Awake so other objects' Start methods can already find
        // it.
        SingletonGeneric<PlayerDataManager>.Instance = this;
    }

    private void Start()
    {
        // Focus callbacks drive the background-time accounting in FocusEnable and FocusDisable.
        GameManager.Instance.onFocusEnable.AddListener(FocusEnable, false);
        GameManager.Instance.onFocusDisable.AddListener(FocusDisable, false);
    }

    /// <summary>
    /// Entry point for a fresh game. The setup runs as a MEC coroutine so filling the main cake
    /// list is spread across frames.
    /// </summary>
    public void StartGameEvent()
    {
        Timing.RunCoroutine(StartGameEventHandle());
    }

    /// <summary>
    /// Seeds a new game. It sets the starting cake "MM1" and stamps the save time. It then starts
    /// the mission, achievement and cake mission setups and the main cake scene load, none of which
    /// is awaited. Finally it builds one CakeMainData per main cake in MainCakeDB enumeration
    /// order, where only the first gets IsCheck = 1, yields a frame per entry and saves that list.
    /// </summary>
    IEnumerator<float> StartGameEventHandle()
    {
        CurrentUserData.CurrentCakeUID = "MM1";

        PlayerPrefs.SetInt("PolicyCheck", 1);

        // Writes SaveTime first so OfflineReward and LoadPlayerData find a parseable timestamp on
        // the next run.
        SaveTime();
        PlayerResetMission();
        PlayerResetAchive();
        PlayerMissionCakeInit();
        MainCakeInit();

        int index = 0;

        foreach (var main in GameDataBase.Instance.Data.MainCakeDB)
        {
            CakeMainData mainData = new CakeMainData();
            mainData.Uid = main.Value.UID;
            if (index == 0)
            {
                mainData.IsCheck = 1;
            }
            else
            {
                mainData.IsCheck = 0;
            }
            index++;
            CurrentUserData.playerMainCakeData.Add(mainData.Uid, mainData);

            yield return 0f;
        }

        PlayerSaveMainCake();
    }

    protected override void OnDestroy()
    {
        // MEC kills only the coroutines that were started with this gameObject as owner (mission
        // init, mission timer, offline reward, local save). Those started without an owner are not
        // stopped here.
        Timing.KillCoroutines(gameObject);
        base.OnDestroy();
    }

    /// <summary>
    /// SaveAll has to run before QuitGame is set, because SaveAll returns early once QuitGame is
    /// true.
    /// </summary>
    protected override void OnApplicationQuit()
    {
        SaveAll();

        if (GlobalManager.Instance != null)
        {
            GlobalManager.Instance.QuitGame = true;
        }

        Timing.KillCoroutines(gameObject);
        base.OnApplicationQuit();
    }

    /// <summary>
    /// Start of the away period; FocusDisable measures from this value.
    /// </summary>
    private void FocusEnable(DateTime time)
    {
        backgroundTime = time;
    }

    /// <summary>
    /// Set while SaveAll writes and for the whole of LoadPlayerData. Any SaveAll call in that
    /// window returns without writing.
    /// </summary>
    private bool isPauseSave = false;

    /// <summary>
    /// Writes every section of the state into the cached ES3File and then syncs it to disk. It does
    /// nothing while paused, once quitting has begun, or before the game has started. The
    /// GameDataBase reset flag is checked only when no GameManager exists.
    /// </summary>
    public void SaveAll()
    {
        if (isPauseSave)
            return;

        if (GlobalManager.Instance != null && GlobalManager.Instance.QuitGame)
        {
            return;
        }

        if (GameManager.Instance != null)
        {
            if (GameManager.Instance.IsGameStart == false)
            {
                return;
            }
        }
        else if (GameDataBase.Instance.isResetGame == true)
        {
            return;
        }

        isPauseSave = true;

        SaveTime();
        PlayerSaveMissionTime();
        PlayerSaveMissionState();
        PlayerSaveLevel();
        PlayerSaveStatic();
        PlayerSaveMoney();
        PlayerSaveGem();
        PlayerSaveMainCakeUID();
        SaveCakeMission();
        SaveMessage();

        PlayerSaveSkill();
        PlayerSaveShop();
        SaveAchiveState();
        PlayerSaveMainCake();
        PlayerSaveBuildList();

        // The saveCheck timestamp is written last, so a save that PlayerHasSaveData recognises has
        // every section before it.
        Savefile.Save(saveCheck, DateTime.Now.ToString());
        // The field is non-null here because the Savefile getter was used just above.
        savefile.Sync(Settings);

        PlayerPrefs.SetInt("Save", 1);

        isPauseSave = false;
    }

    /// <summary>
    /// Syncs only if the file has already been opened. Unlike SaveAll it never creates the file and
    /// writes no sections.
    /// </summary>
    public void Save()
    {
        if (savefile != null)
        {
            savefile.Sync(Settings);
        }
    }

    /// <summary>
    /// When focus returns during play, the time away is taken off the mission timer and broadcast
    /// in whole seconds. For example, 90.7 s away lowers MissionTime by 90.7 and dispatches 90.
    /// </summary>
    private void FocusDisable(DateTime time)
    {
        if (GameManager.Instance.IsGameStart)
        {
            var span = time - backgroundTime;
            float missionTime = (float)span.TotalSeconds;
            DecreaseMissionTime(missionTime);
            backgroundTimeCallBack.Dispatch((int)missionTime);
        }
    }

    public float GetPlayerMissionTime()
    {
        return CurrentUserData.MissionTime;
    }

    /// <summary>
    /// May push the value below zero. MissionTimer notices at its next one-second tick and resets
    /// the missions then.
    /// </summary>
    public void DecreaseMissionTime(float time)
    {
        CurrentUserData.MissionTime -= time;
    }

    /// <summary>
    /// Rebuilds the mission rows from the saved state in saved order, then resumes the mission
    /// timer from the saved time.
    /// </summary>
    public void PlayerLoadMission()
    {
        TransformEx.Clear(GameManager.Instance.missionAchManager.missionContens);
        CurrentUserData.playerMission.Clear();

        // The saved missions are a JSON object keyed by mission ID, written by
        // PlayerSaveMissionState from playerMission.
        JSONNode Data = JSON.Parse(Savefile.Load<string>(CommonSaveString.SaveMissionState, ""));

        foreach (string id in Data.Keys)
        {
            var nodeObj = SpawnMissionNode();

            // LINQ First throws if no database mission has this ID. The saved progress is written
            // onto the shared database entry itself.
            var mission = GameDataBase.Instance.Data.MissionDB.Values.First(m => m.ID == id);
            mission.CurrentCount = Data[id]["CurrentCount"].Value;
            mission.IsClear = Data[id]["IsClear"].AsInt;
            CurrentUserData.playerMission.Add(id, mission);
            nodeObj.targetMission = mission;

            if (mission.IsClear == 1)
            {
                nodeObj.isClearLoad = true;
                nodeObj.InitUI();
                nodeObj.ClearUI();
            }
            else
            {
                nodeObj.SetEvent();
                nodeObj.InitUI();
            }
        }

        // Resumes the countdown from the saved remaining seconds, or from a full 86400 when no
        // time was saved.
        Timing.RunCoroutine(MissionTimer(Savefile.Load<float>(CommonSaveString.SaveMissionTime, startMissionTime)), gameObject);
    }

    // A mission row from the pool, under the mission list.
    MissionAchNode SpawnMissionNode()
    {
        var nodeObj = Lean.Pool.LeanPool.Spawn(GameManager.Instance.missionAchManager.contentNodePrefab).GetComponent<MissionAchNode>();
        // Reparenting is followed by resetting the local position, rotation and scale, because a
        // pooled row can come back with an old transform.
        nodeObj.transform.SetParent(GameManager.Instance.missionAchManager.missionContens);
        nodeObj.transform.localPosition = Vector3.zero;
        nodeObj.transform.localRotation = Quaternion.identity;
        nodeObj.transform.localScale = Vector3.one;
        nodeObj.nodeType = AlertType.Mission;
        return nodeObj;
    }

    /// <summary>
    /// Empties every build recorded for this mission cake. An unknown uid does nothing.
    /// </summary>
    public void PlayerBuildReset(string uid)
    {
        if (currentUserData.playerCakeMission.ContainsKey(uid))
        {
            currentUserData.playerCakeMission[uid].missionBuildDic.Clear();
        }
    }

    public void PlayerResetMission()
    {
        // Runs with this gameObject as owner, so OnDestroy stops a reset that is still in
        // progress.
        Timing.RunCoroutine(PlayerMissionInit(), gameObject);
    }

    /// <summary>
    /// Works on playerCakeMission, the mission cakes, not on the rotating playerMission list.
    /// </summary>
    public void PlayerClearMission(string uid)
    {
        if (CurrentUserData.playerCakeMission.ContainsKey(uid))
        {
            CurrentUserData.playerCakeMission[uid].IsClear = 1;
        }
    }

    IEnumerator<float> PlayerMissionInit()
    {
        // The old rows go at once: destroyed, they mark their shared rows cleared.
        TransformEx.ClearImmediate(GameManager.Instance.missionAchManager.missionContens);
        CurrentUserData.playerMission.Clear();

        List<int> indexList = new List<int>();
        int indexCount = 0;

        // Counts the leading run of MissionDB entries whose Level is at most the player level, and
        // stops at the first entry above it. With entry levels 1, 1, 2, 5, 1 and player level 2,
        // indexCount is 3 and the trailing level-1 entry is never counted.
        foreach (var item in GameDataBase.Instance.Data.MissionDB)
        {
            if (item.Value.Level <= PlayerGetLevel())
            {
                indexCount++;
                continue;
            }

            break;
        }

        // Draws five distinct indices in [0, indexCount). A repeated draw decrements i and
        // retries. If fewer than five missions are unlocked, all of them are drawn.
        for (int i = 0; i < 5 && i < indexCount; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, indexCount);

            if (indexList.Contains(randomIndex))
            {
                i--;
                continue;
            }
            else
            {
                indexList.Add(randomIndex);
            }

            // The drawn index is used as the string key, so MissionDB has to be keyed "0", "1", …
            // in the same order it is enumerated.
            var key = randomIndex.ToString();

            var nodeObj = SpawnMissionNode();

            CurrentUserData.playerMission.Add(GameDataBase.Instance.Data.MissionDB[key].ID, GameDataBase.Instance.Data.MissionDB[key]);
            nodeObj.targetMission = GameDataBase.Instance.Data.MissionDB[key];
            // The shared DB entry itself is stored and its progress and clear reset. The player's
            // mission and the database row are the same object.
            nodeObj.targetMission.CurrentCount = "0";
            nodeObj.targetMission.IsClear = 0;
            nodeObj.SetEvent();
            nodeObj.InitUI();

            yield return 0f;
        }

        // Saves the freshly drawn set, then restarts a full 24-hour countdown; MissionTimer calls
        // back here when that countdown ends.
        PlayerSaveMissionState();
        Timing.RunCoroutine(MissionTimer(startMissionTime), gameObject);
    }

    /// <summary>
    /// Builds a BuildData for a mission cake and stores it under uid and id. If the id is already
    /// recorded, the stored entry is kept, but the new object is still given to the build. The
    /// mission cake must already exist in playerCakeMission.
    /// </summary>
    public void PlayerSetBuildDataMission(string missionUID, int uid, int id, int type, BaseBuild build, int level = 0, int skinUID = 0, int isCheckData = 0)
    {
        var data = new BuildData()
        {
            UID = uid,
            Id = id,
            CreateType = type,
            Level = level,
            SkinUID = skinUID
        };

        PlayerAddBuildMission(missionUID, uid, type, data, build, id, isCheckData);

        if (build != null)
        {
            build.BuildData = data;
        }
    }

    /// <summary>
    /// False when either the mission cake or the uid is missing.
    /// </summary>
    public bool PlayerBuildContainKeyMission(string missionUID, int uid)
    {
        if (CurrentUserData.playerCakeMission.ContainsKey(missionUID))
        {
            if (CurrentUserData.playerCakeMission[missionUID].missionBuildDic.ContainsKey(uid))
            {
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Number of ids recorded for this uid in the mission cake, or 0 when either key is missing.
    /// </summary>
    public int PlayerGetBuildCountMission(string missionUID, int uid)
    {
        if (PlayerBuildContainKeyMission(missionUID, uid))
        {
            return CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid].Count;
        }

        return 0;
    }

    /// <summary>
    /// Stores the data under data.UID and then data.Id, creating the inner table on first use. The
    /// mission cake must already exist.
    /// </summary>
    public void PlayerAddMissionSkinUID(string missionUID, BuildData data)
    {
        CakeMissionData cake = CurrentUserData.playerCakeMission[missionUID];

        if (!cake.missionBuildDic.ContainsKey(data.UID))
        {
            cake.missionBuildDic.Add(data.UID, new Better.Dictionary<int, BuildData>());
        }

        cake.missionBuildDic[data.UID].Add(data.Id, data);
    }

    /// <summary>
    /// Returns the skin of one mission-cake build, or -1 when the uid or id is not recorded.
    /// </summary>
    public int PlayerGetMissionSkinUID(string missionUID, int uid, int id)
    {
        CakeMissionData cake = CurrentUserData.playerCakeMission[missionUID];

        if (cake.missionBuildDic.ContainsKey(uid))
        {
            if (cake.missionBuildDic[uid].ContainsKey(id))
            {
                return cake.missionBuildDic[uid][id].SkinUID;
            }

            return -1;
        }

        return -1;
    }

    /// <summary>
    /// Creates the uid table on first use. The first data stored for an id wins. IsCheck on the
    /// mission cake is overwritten only when a new id is actually added. The result is true on
    /// every path.
    /// </summary>
    public bool PlayerAddBuildMission(string missionUID, int uid, int type, BuildData buildData, BaseBuild build, int id = 0, int isCheckData = 0)
    {
        if (!PlayerBuildContainKeyMission(missionUID, uid))
        {
            CurrentUserData.playerCakeMission[missionUID].missionBuildDic.Add(uid, new Better.Dictionary<int, BuildData>());
        }

        if (!CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid].ContainsKey(id))
        {
            CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid].Add(id, buildData);
            CurrentUserData.playerCakeMission[missionUID].IsCheck = isCheckData;
        }

        return true;
    }

    /// <summary>
    /// Works on the mission cake GameManager currently shows, and removes the entry keyed by
    /// target.UID.
    /// </summary>
    public bool PlayerBuildRemoveTargetMission(int uid, BuildData target)
    {
        CurrentUserData.playerCakeMission[GameManager.Instance.CurrentMissionCake.uid].missionBuildDic[uid].Remove(target.UID);
        return true;
    }

    /// <summary>
    /// Writes the position onto the stored build and saves the cake missions at once.
    /// </summary>
    public void PlayerBuildSetPositionMission(string missionUID, Vector3 pos, int uid, int id = 0)
    {
        CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid][id].buildPosition.PosX = pos.x;
        CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid][id].buildPosition.PosY = pos.y;
        CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid][id].buildPosition.PosZ = pos.z;

        SaveCakeMission();
    }

    /// <summary>
    /// Unlike the position setter this does not save; the rotation is written out by the next cake
    /// mission save.
    /// </summary>
    public void PlayerBuildSetRotationMission(string missionUID, Vector3 rot, int uid, int id = 0)
    {
        CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid][id].buildPosition.RotX = rot.x;
        CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid][id].buildPosition.RotY = rot.y;
        CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid][id].buildPosition.RotZ = rot.z;
    }

    public void PlayerClearAchive(string uid)
    {
        if (CurrentUserData.playerAchive.ContainsKey(uid))
            CurrentUserData.playerAchive[uid].IsClear = 1;
    }

    /// <summary>
    /// Progress is kept as a string, like the money values.
    /// </summary>
    public string PlayerGetAchiveCount(string key)
    {
        return CurrentUserData.playerAchive[key].CurrentCount;
    }

    public void PlayerSetAchiveCount(string key, string value, int process)
    {
        // The row now shows the next step's entry; kept here so its progress is what gets saved.
        CurrentUserData.playerAchive[key] = GameDataBase.Instance.Data.AchiveDB[key][process - 1];
        // Process is 1-based, so process 1 selects stage 0 of the chain. For example, process 2
        // selects AchiveDB[key][1].
        CurrentUserData.playerAchive[key].CurrentCount = value;
        CurrentUserData.playerAchive[key].CurrentProcess = process;
    }

    /// <summary>
    /// Rebuilds achievement rows from the save. The saved JSON object is read by position, so entry
    /// n must belong to the nth AchiveDB chain. That holds because PlayerSaveAchiveState writes
    /// playerAchive, which is filled in AchiveDB order.
    /// </summary>
    public void PlayerLoadAchive()
    {
        if (GameDataBase.Instance != null)
        {
            TransformEx.Clear(GameManager.Instance.missionAchManager.AchContens);
            CurrentUserData.playerAchive.Clear();

            JSONNode Data = JSON.Parse(Savefile.Load<string>(CommonSaveString.SaveAchiveState, ""));

            // With no saved achievements the list is left empty and no rows are spawned.
            if (Data == "" || Data == null)
            {
                return;
            }

            int indexNum = 0;

            foreach (var item in GameDataBase.Instance.Data.AchiveDB)
            {
                var nodeObj = Lean.Pool.LeanPool.Spawn(GameManager.Instance.missionAchManager.contentNodePrefab).GetComponent<MissionAchNode>();
                nodeObj.transform.SetParent(GameManager.Instance.missionAchManager.AchContens);
                nodeObj.transform.localPosition = Vector3.zero;
                nodeObj.transform.localRotation = Quaternion.identity;
                nodeObj.transform.localScale = Vector3.one;
                nodeObj.nodeType = AlertType.Achive;
                nodeObj.gameObject.name += indexNum.ToString();

                // Picks which stage of a multi-stage achievement to show. The saved CurrentProcess
                // is 1-based, so stage = process − 1. For example, process 3 gives stage 2. If the
                // chain has only 2 stages, that would go past the end, so it is pulled back to
                // stage 1. An achievement the save does not hold yet starts at stage 0.
                int count = 0;
                int loadProcess = 0;

                if (Data.Count > indexNum)
                {
                    loadProcess = Data[indexNum]["CurrentProcess"].AsInt;
                    count = loadProcess - 1;
                }

                if (count >= item.Value.Count)
                {
                    count -= 1;
                }

                // A single-stage chain always uses its only entry, whatever process the save
                // holds.
                if (item.Value.Count == 1)
                    CurrentUserData.playerAchive.Add(item.Value[0].Uid, item.Value[0]);
                else
                    CurrentUserData.playerAchive.Add(item.Value[0].Uid, item.Value[count]);

                // Only achievements the save holds are read from it; a new one starts fresh below.
                if (Data.Count > indexNum)
                {
                    // Saved progress is written onto the database stage object, which is the same
                    // object stored in playerAchive, so both show it.
                    if (Data[indexNum].Contains("CurrentCount"))
                        item.Value[count].CurrentCount = Data[indexNum]["CurrentCount"].Value;

                    item.Value[count].SetProgress(Data[indexNum]["CurrentProcess"].AsInt);

                    if (String.IsNullOrEmpty(item.Value[count].CurrentCount))
                        item.Value[count].CurrentCount = "0";

                    nodeObj.targetMission = item.Value[count];

                    if (Data[indexNum]["IsClear"].AsInt == 1)
                    {
                        nodeObj.isClearLoad = true;
                        nodeObj.targetMission.IsClear = 1;
                        nodeObj.InitUI();
                        nodeObj.ClearUI();
                    }
                    else
                    {
                        nodeObj.CurrentMissionState = MissionState.Play;
                        nodeObj.SetEvent();
                        nodeObj.InitUI();
                    }
                }
                else
                {
                    nodeObj.CurrentMissionState = MissionState.Play;
                    nodeObj.targetMission = item.Value[0];
                    nodeObj.SetEvent();
                    nodeObj.InitUI();
                }

                // Replays the buff rewards of stages completed before the current one, stages 0 to
                // loadProcess − 2. With loadProcess 3, stages 0 and 1 are checked, and each buff
                // found in a first reward is applied again.
                for (int i = 0; i < loadProcess; i++)
                {
                    if (i >= loadProcess - 1)
                        break;

                    if (item.Value[i].RewardList[0].reward_Type == MissionRewardType.Type_Buff)
                    {
                        nodeObj.AchiveBuff(item.Value[i].RewardList[0], i.ToString());
                    }
                }

                indexNum++;
            }
        }
    }

    public void PlayerResetAchive()
    {
        // Started without an owner, so OnDestroy does not stop it.
        Timing.RunCoroutine(PlayerAchiveInit());
    }

    /// <summary>
    /// Resets every achievement chain to stage 0 and spawns one row per chain, one per frame, in
    /// AchiveDB order. That order is what PlayerLoadAchive depends on.
    /// </summary>
    IEnumerator<float> PlayerAchiveInit()
    {
        TransformEx.Clear(GameManager.Instance.missionAchManager.AchContens);
        CurrentUserData.playerAchive.Clear();
        int indexNum = 0;

        foreach (var item in GameDataBase.Instance.Data.AchiveDB)
        {
            var nodeObj = Lean.Pool.LeanPool.Spawn(GameManager.Instance.missionAchManager.contentNodePrefab).GetComponent<MissionAchNode>();
            nodeObj.transform.SetParent(GameManager.Instance.missionAchManager.AchContens);
            nodeObj.transform.localPosition = Vector3.zero;
            nodeObj.transform.localRotation = Quaternion.identity;
            nodeObj.transform.localScale = Vector3.one;
            nodeObj.nodeType = AlertType.Achive;

            CurrentUserData.playerAchive.Add(item.Value[0].Uid, item.Value[0]);
            nodeObj.titleText.text = item.Value[0].GetTitleNameDic();
            nodeObj.targetMission = item.Value[0];
            nodeObj.SetEvent();
            nodeObj.InitUI();
            indexNum++;
            yield return 0f;
        }
    }

    public void PlayerMissionCakeInit()
    {
        Timing.RunCoroutine(MissionCakeInit());
    }

    /// <summary>
    /// Waits a frame, then adds a fresh CakeMissionData for every mission cake in MissionCakeDB.
    /// Where a save exists, it restores IsCheck, clear state, buff rewards and the builds placed on
    /// that cake. It then fills the mission scroll view and saves the result. Each saved build
    /// costs one frame, so large saves take many frames.
    /// </summary>
    private IEnumerator<float> MissionCakeInit()
    {
        yield return Timing.WaitForOneFrame;
        List<MissionCakeUIData> nodeUIData = new List<MissionCakeUIData>();

        foreach (var item in GameDataBase.Instance.Data.MissionCakeDB)
        {
            MissionCakeNode baseNodeData = item.Value;

            MissionCakeUIData newNodeData = new MissionCakeUIData();
            newNodeData.missionUID = baseNodeData.Uid;

            CakeMissionData cakeMission = new CakeMissionData();
            cakeMission.uid = baseNodeData.Uid;
            CurrentUserData.playerCakeMission.Add(cakeMission.uid, cakeMission);

            // The whole saved cake mission JSON is read and parsed again for every cake in the
            // loop.
            JSONNode loadCakeMission = JSON.Parse(Savefile.Load<string>(CommonSaveString.CakeMission, ""));

            if (loadCakeMission != "" && loadCakeMission != null)
            {
                cakeMission.IsCheck = loadCakeMission[baseNodeData.Uid]["IsCheck"].AsInt;

                // A cleared mission cake whose first reward is a buff (type 8) gets it back as a
                // type-1 buff on load. That reward amount must be an integer string, or int.Parse throws.
                if (loadCakeMission[baseNodeData.Uid]["IsClear"].AsInt == 1)
                {
                    PlayerClearMission(baseNodeData.Uid);
                    if (item.Value.RewardList[0].reward_Type == MissionRewardType.Type_Buff)
                    {
                        PlayerBuff buffData = new PlayerBuff();
                        buffData.BuffState = int.Parse(item.Value.RewardList[0].reward_Amount);
                        PlayerBuffUpdate(1, baseNodeData.Uid, buffData);
                    }
                }

                // The saved build table is keyed by uid and then by id. It is walked by position,
                // i over uids and j over the ids of one uid.
                JSONNode buildData = loadCakeMission[baseNodeData.Uid]["missionBuildDic"];

                for (int i = 0; i < buildData.Count; i++)
                {
                    for (int j = 0; j < buildData[i].Count; j++)
                    {
                        var data = buildData[i][j];

                        int uid = data["UID"].AsInt;
                        int id = data["Id"].AsInt;
                        int type = data["CreateType"].AsInt;
                        int skinUID = data["SkinUID"].AsInt;
                        int isCheckData = loadCakeMission[baseNodeData.Uid]["IsCheck"].AsInt;
                        // The saved position j is passed as the id. No scene object exists yet, so
                        // build is null and only the data is stored.
                        PlayerSetBuildDataMission(baseNodeData.Uid, uid, j, type, null, 0, skinUID, isCheckData);
                        
                        yield return Timing.WaitForOneFrame;
                    }
                    yield return Timing.WaitForOneFrame;
                }
            }

            nodeUIData.Add(newNodeData);

            yield return 0f;
        }

        // The scroll view is filled only after every cake has been processed, so it shows the full
        // list at once.
        GameManager.Instance.missilnScrollView.UpdateData(nodeUIData);
        SaveCakeMission();
        yield return 0f;
    }

    /// <summary>
    /// True only when the mission cake exists and is marked cleared.
    /// </summary>
    public bool PlayerGetCakeClear(string uid)
    {
        if (CurrentUserData.playerCakeMission.ContainsKey(uid))
        {
            if (CurrentUserData.playerCakeMission[uid].IsClear == 1)
            {
                return true;
            }

            return false;
        }

        return false;
    }

    public int PlayerGetCakeMissionCount()
    {
        return CurrentUserData.playerCakeMission.Count;
    }

    /// <summary>
    /// Heart rewards are added to money as digit strings and gem rewards are parsed as integers.
    /// Other reward types are not handled here. The uid must exist in MissionCakeDB.
    /// </summary>
    public void PlayerMissionCakeReward(string uid)
    {
        foreach (var reward in GameDataBase.Instance.Data.MissionCakeDB[uid].RewardList)
        {
            if (reward.reward_Type == MissionRewardType.Type_Heart)
                PlayerAddMoney(reward.reward_Amount);
            else if (reward.reward_Type == MissionRewardType.Type_Gem)
                PlayerAddGem(int.Parse(reward.reward_Amount));
        }
    }

    /// <summary>
    /// Spawns a message row under messageGrid and records the message. With the default id "D", the
    /// id becomes the current message count, so with 3 messages stored the new one gets "3". When
    /// the given id is already recorded, PlayerAddMessage keeps the old message but the new row is
    /// still shown and listed.
    /// </summary>
    public void PlayerGetMessage(Dictionary<string, string> title, string des, List<rewardInfo> rewardList, string id = "D")
    {
        var nodeObj = Lean.Pool.LeanPool.Spawn(GameManager.Instance.missionAchManager.contentNodePrefab).GetComponent<MissionAchNode>();
        nodeObj.transform.SetParent(GameManager.Instance.messageGrid);
        nodeObj.transform.localPosition = Vector3.zero;
        nodeObj.transform.localRotation = Quaternion.identity;
        nodeObj.transform.localScale = Vector3.one;
        nodeObj.nodeType = AlertType.Message;

        MissionAchBase message = new MissionAchBase();
        if (id == "D")
        {
            message.ID = CurrentUserData.playerMessage.Count.ToString();
        }
        else
        {
            message.ID = id;
        }
        message.Type_Mission = -1;
        message.TitleDic = title;
        message.MessageDescription = des;
        message.MessageGetTime = DateTime.Now.ToString();
        message.RewardList = rewardList;
        nodeObj.targetMission = message;
        nodeObj.InitUI();

        // The alert is raised before the message is stored, so listeners that run during the
        // dispatch do not see it in playerMessage yet.
        AlertCheck.Dispatch(AlertType.Message, true);
        PlayerAddMessage(message.ID, message);
        GameManager.Instance.messageList.Add(nodeObj);
    }

    public bool PlayerContainMessageCheck(string uid)
    {
        if (currentUserData.playerMessage.ContainsKey(uid))
        {
            return true;
        }
        return false;
    }

    public void PlayerMessageSetTitle(string uid, Dictionary<string, string> value)
    {
        currentUserData.playerMessage[uid].TitleDic = value;
    }

    /// <summary>
    /// Keeps the first message stored under an id and ignores later ones.
    /// </summary>
    public void PlayerAddMessage(string id, MissionAchBase message)
    {
        if (!CurrentUserData.playerMessage.ContainsKey(id))
        {
            CurrentUserData.playerMessage.Add(id, message);
        }
    }

    /// <summary>
    /// Marks the message as received instead of deleting it, so the saved record keeps the id and
    /// PlayerLoadMessage will not rebuild its row. The only guard is that the table is not empty.
    /// </summary>
    public void RemoveMessage(string id)
    {
        if (currentUserData.playerMessage.Count != 0)
        {
            currentUserData.playerMessage[id].IsReceive = 1;
        }
    }

    /// <summary>
    /// Reloads saved messages. Received ones come back as bare records holding only the id and
    /// IsReceive = 1, with no row, which keeps them marked. Unreceived ones whose time string
    /// parses are rebuilt through PlayerGetMessage under their saved id. The table is then saved
    /// again whenever the save held any entries.
    /// </summary>
    public void PlayerLoadMessage()
    {
        CurrentUserData.playerMessage.Clear();

        string data = Savefile.Load<string>(CommonSaveString.CakeMessage, "");

        if (data == "" || data == null)
        {
            return;
        }

        JSONNode Data = JSON.Parse(data);

        for (int i = 0; i < Data.Count; i++)
        {
            DateTime time = DateTime.Now;
            var received = Data[i]["IsReceive"].AsInt;

            var id = Data[i]["ID"].Value;
            if (received == 1)
            {
                MissionAchBase message = new MissionAchBase();
                message.ID = id;
                message.IsReceive = 1;
                if (!PlayerContainMessageCheck(id))
                {
                    currentUserData.playerMessage.Add(id, message);
                }
            }
            else
            {
                if (DateTime.TryParse(Data[i]["MessageGetTime"].Value, out time))
                {
                    var messageTime = DateTime.Now - time;

                    // The division is done in floating point, so any positive age passes this
                    // test. A message stamped now or in the future is not restored.
                    if (messageTime.TotalSeconds / (24 * 60 * 60 * 7) > 0)
                    {
                        var loadRewardItem = Data[i]["RewardList"];
                        List<rewardInfo> loadRewards = new List<rewardInfo>();
                        for (int j = 0; j < loadRewardItem.Count; j++)
                        {
                            rewardInfo info = new rewardInfo();
                            info.reward_Type = loadRewardItem[j]["reward_Type"].AsInt;
                            info.reward_Amount = loadRewardItem[j]["reward_Amount"].Value;
                            loadRewards.Add(info);
                        }

                        Dictionary<string, string> title = new Dictionary<string, string>();
                        // Titles are restored only for these four language keys. Any other
                        // language saved in TitleDic is lost on load.
                        title.Add("Korea", Data[i]["TitleDic"]["Korea"].Value);
                        title.Add("English", Data[i]["TitleDic"]["English"].Value);
                        title.Add("JP", Data[i]["TitleDic"]["JP"].Value);
                        title.Add("CN", Data[i]["TitleDic"]["CN"].Value);


                        PlayerGetMessage(title, Data[i]["MessageDescription"].Value, loadRewards, id);
                    }
                }
            }
        }
        if (Data.Count != 0)
        {
            SaveMessage();
        }
    }

    /// <summary>
    /// Cancels any pending "SaveEvent" coroutine before starting a new one, so several calls in one
    /// frame end in a single save on the next frame.
    /// </summary>
    public void PlayerSaveLocal()
    {
        if (CurrentUserData != null)
        {
            Timing.KillCoroutines(gameObject, "SaveEvent");
            Timing.RunCoroutine(SaveGame(), gameObject, "SaveEvent");
        }
    }

    /// <summary>
    /// Returns false while cloud data is pending, even if a local file exists. Otherwise it opens
    /// the file through Savefile and looks for the saveCheck key.
    /// </summary>
    public bool PlayerHasSaveData()
    {
        if (GooglePlayGameManager.Instance.CloudLoadDataCheck)
        {
            return false;
        }

        return Savefile.KeyExists(saveCheck);
    }

    /// <summary>
    /// Restores a saved game over several frames. Saving is paused from the start. Missions,
    /// achievements, cake missions and messages are rebuilt, and the current main cake scene starts
    /// loading. Then skins, builds, characters, main cake flags and scalar values are read. Builds
    /// are placed one frame later, and shop and skill cooldowns are shortened by the time since the
    /// last save. After loadEnd it waits for GameManager's objects, replays the skills, and only
    /// then allows saving again.
    /// </summary>
    public IEnumerator<float> LoadPlayerData()
    {
        yield return Timing.WaitForOneFrame;

        isPauseSave = true;
        // A new PlayerData replaces the old one, so the steps below start from empty tables.
        CurrentUserData = new PlayerData();

        while (Savefile == null)
        {
            yield return Timing.WaitForOneFrame;
        }

        // Read before anything is restamped, because timeDiff further down measures how long the
        // game was closed.
        string loadSaveTime = Savefile.Load<string>(CommonSaveString.SaveTime);

        if (isGoogleDataTime)
        {
            // When the cache came from cloud data, that save's timestamp is kept in PlayerPrefs
            // under "CloudSaveCheck".
            PlayerPrefs.SetString("CloudSaveCheck", loadSaveTime);
            isGoogleDataTime = false;
        }

        PlayerLoadMission();
        PlayerLoadAchive();
        PlayerMissionCakeInit();
        PlayerLoadMessage();
        // Defaults to "MM1" when no current cake was saved; MainCakeInit then loads that cake's
        // scene.
        CurrentUserData.CurrentCakeUID = Savefile.Load<string>(CommonSaveString.MainCake, "MM1");
        MainCakeInit();

        DateTime nowDate = DateTime.Now;
        // Convert.ToDateTime parses with the current culture, which matches DateTime.Now.ToString
        // in SaveTime as long as the culture has not changed between runs.
        DateTime outDate = Convert.ToDateTime(loadSaveTime);
        TimeSpan timeDiff = nowDate - outDate;

        JSONNode skinData = JSON.Parse(Savefile.Load<string>(CommonSaveString.BuildSkin, ""));

        CurrentUserData.PlayerSkinAmount = Savefile.Load<int>(CommonSaveString.BuildSkinAmount, 0);

        // Skin data is keyed by category and then uid. The key names are passed on, and the counts
        // are read by the same positions through categoryIndex and uidIndex, which resets for each
        // category.
        int categoryIndex = 0;
        int uidIndex = 0;
        foreach (var category in skinData.Keys)
        {

            foreach (var uid in skinData[categoryIndex].Keys)
            {
                int loadSkinAmount = skinData[categoryIndex][uidIndex]["StorageCount"].AsInt;
                int loadSkinUseCount = skinData[categoryIndex][uidIndex]["UseCount"].AsInt;
                PlayerLoadSkinData(category, uid, loadSkinAmount, loadSkinUseCount);
                uidIndex++;
            }

            categoryIndex++;
            uidIndex = 0;
        }

        // Builds are saved as cake → uid → list of instances, the layout of playerBuildDic.
        var loadBuildData = JSON.Parse(Savefile.Load<string>(CommonSaveString.BuildList));

        for (int i = 0; i < loadBuildData.Count; i++)
        {
            for (int j = 0; j < loadBuildData[i].Count; j++)
            {
                for (int count = 0; count < loadBuildData[i][j].Count; count++)
                {
                    var item = loadBuildData[i][j][count];

                    string loadCakeUID = item["MainCakeUID"].Value;
                    int uid = item["UID"].AsInt;
                    int id = item["Id"].AsInt;
                    int level = item["Level"].AsInt;
                    int createType = item["CreateType"].AsInt;
                    BuildObject posData = new BuildObject();
                    int buildSkinUID = item["SkinUID"].AsInt;
                    int buildSkinCategory = item["SkinCategory"].AsInt;


                    // Create type 6 marks a resource factory, which also restores its timer,
                    // stored amount and levels. Every other type restores only its id, level and
                    // skin.
                    if (createType != 6)
                    {
                        if (GameDataBase.Instance.Data.HouseDicDB.ContainsKey(uid))
                        {
                            var model = GameDataBase.Instance.Data.HouseDicDB[uid];
                        }
                        else if (GameDataBase.Instance.Data.FlowerDicDB.ContainsKey(uid))
                        {
                            var model = GameDataBase.Instance.Data.FlowerDicDB[uid];
                        }
                        else if (GameDataBase.Instance.Data.FurnitureDicDB.ContainsKey(uid))
                        {
                            var model = GameDataBase.Instance.Data.FurnitureDicDB[uid];
                        }
                        else if (GameDataBase.Instance.Data.LightDecoDicDB.ContainsKey(uid))
                        {
                            var model = GameDataBase.Instance.Data.LightDecoDicDB[uid];
                        }

                        // A new BuildObject is stored. The object's placement comes from the
                        // catalogue when LoadCakeBuild creates it.
                        PlayerSetBuildData(loadCakeUID, uid, id, null, createType, level, posData, buildSkinUID);
                    }
                    else
                    {
                        float loadFactoryTime = item["GenTime"].AsFloat;
                        var model = GameDataBase.Instance.Data.ResourceFactoryDicDB[uid][0];
                        int amount = item["StorageAmount"].AsInt;

                        PlayerSetBuildData(loadCakeUID, uid, id, null, createType, 0, posData, buildSkinUID);

                        // Index count points at the record just added, because the uid's list
                        // started empty at load and instances are appended in saved order.
                        CurrentUserData.playerBuildDic[loadCakeUID][uid][count].SetTime(loadFactoryTime);
                        CurrentUserData.playerBuildDic[loadCakeUID][uid][count].SetAmount(amount);
                        CurrentUserData.playerBuildDic[loadCakeUID][uid][count].SetLevel(item["Level"].AsInt);
                        CurrentUserData.playerBuildDic[loadCakeUID][uid][count].SetHeartLevel(item["HeartGenLevel"].AsInt);
                    }
                }
            }
        }

        var charData = JSON.Parse(Savefile.Load<string>(CommonSaveString.CharList));

        for (int i = 0; i < charData.Count; i++)
        {
            // PlayerAddCharacter also reapplies pet buffs and saves the character list once for
            // each character.
            PlayerAddCharacter(charData[i]["UID"].AsInt, charData[i]["ID"].AsInt, charData[i]["Active"].AsInt);
        }

        var mainCakeList = JSON.Parse(Savefile.Load<string>(CommonSaveString.PlayerMainCakeList));

        for (int i = 0; i < mainCakeList.Count; i++)
        {
            CakeMainData mainDB = new CakeMainData();
            mainDB.Uid = mainCakeList[i]["Uid"].Value;
            mainDB.IsCheck = mainCakeList[i]["IsCheck"].AsInt;
            // Saved flags overwrite any entry already present and add the rest.
            if (CurrentUserData.playerMainCakeData.ContainsKey(mainDB.Uid))
            {
                CurrentUserData.playerMainCakeData[mainDB.Uid] = mainDB;
            }
            else
            {
                CurrentUserData.playerMainCakeData.Add(mainDB.Uid, mainDB);
            }
        }

        PlayerSetNickName(Savefile.Load<string>(CommonSaveString.Name, ""));
        PlayerSetViewAdCount(Savefile.Load<int>(CommonSaveString.SaveStaticAd, 0));
        // PlayerSetMoney strips leading zeros, notifies listeners and saves the balance again.
        PlayerSetMoney(Savefile.Load<string>(CommonSaveString.Money));
        PlayerSetGem(Savefile.Load<int>(CommonSaveString.Gem, 0));
        // Player level defaults to 1; the cake level uses ES3's load without a default value.
        currentUserData.PlayerLevel = Savefile.Load<int>(CommonSaveString.Level, 1);
        currentUserData.PlayerCakeLevel = Savefile.Load<int>(CommonSaveString.CakeLevel);

        yield return Timing.WaitForOneFrame;

        // One frame after reading the level, the builds for cake levels 0 up to the saved level
        // are placed.
        LoadLevelCakeBuild(currentUserData.CurrentCakeUID, currentUserData.PlayerCakeLevel);


        if (Savefile.KeyExists(CommonSaveString.MenuItem))
        {
            var loadMenuItem = JSON.Parse(Savefile.Load<string>(CommonSaveString.MenuItem));

            int loadIndex = 0;

            foreach (var item in loadMenuItem.Keys)
            {
                // The saved cooldown is reduced by the seconds spent closed. For example, 600 s
                // saved and 250 s away leaves 350 s, and a result below zero means the cooldown
                // ran out while the game was closed.
                float loadCoolTime = loadMenuItem[loadIndex]["CoolTime"].AsFloat - (float)timeDiff.TotalSeconds;

                PlayerSetShopItemCoolTime(item, loadCoolTime);
                loadIndex++;
            }

        }

        if (Savefile.KeyExists(CommonSaveString.Skill))
        {
            var loadSkillData = JSON.Parse(Savefile.Load<string>(CommonSaveString.Skill, ""));

            for (int i = 0; i < loadSkillData.Count; i++)
            {
                string loadTime = loadSkillData[i]["SkillUseTime"].Value;
                string loadSkillUID = loadSkillData[i]["UID"].Value;
                float loadCurrentCoolTime = loadSkillData[i]["CurrentCoolTime"].AsFloat;
                // Both skill timers are reduced by the offline time, the same way as the shop
                // cooldowns.
                PlayerSkillState instance = new PlayerSkillState(loadSkillUID, loadSkillData[i]["Category"].AsInt, loadSkillData[i]["Level"].AsInt, loadCurrentCoolTime - (float)timeDiff.TotalSeconds, loadSkillData[i]["UseSkillLevel"].AsInt);
                instance.SubCoolTime = loadSkillData[i]["SubCoolTime"].AsFloat - (float)timeDiff.TotalSeconds;
                instance.SkillUseTime = loadTime;

                currentUserData.playerSkill.Add(loadSkillUID, instance);
            }
        }
        foreach (var item in GameManager.Instance.petShopItemList)
        {
            item.Refresh();
        }
        // Listeners of loadEnd and IsDataLoadEnd see the state once every table above is filled.
        // Cake missions may still be finishing in their own coroutine.
        loadEnd.Dispatch();
        IsDataLoadEnd = true;
        GameManager.Instance.RefreshCakeLevelUp();
        buildLevelUpCheck.Dispatch();


        // Skills are replayed only once GameManager reports its objects are generated, because the
        // replay drives particles and buffs on them.
        while (!GameManager.Instance.allgenObject)
        {
            yield return Timing.WaitForOneFrame;
        }

        foreach (var skill in GameManager.Instance.skillList)
        {
            skill.LoadSkillEvent();
            yield return 0f;
        }

        // Saving resumes only here, so no SaveAll during the load writes half-restored data.
        isPauseSave = false;
        yield return 0f;
    }

    /// <summary>
    /// The public Save* wrappers call the private writers. Each writer only updates the cached
    /// ES3File; Save or SaveAll does the disk sync.
    /// </summary>
    public void SaveMissionTime()
    {
        PlayerSaveMissionTime();
    }

    /// <summary>
    /// Stamps the time with DateTime.Now.ToString; LoadPlayerData and OfflineReward parse it back
    /// with Convert.ToDateTime.
    /// </summary>
    public void SaveTime()
    {
        CurrentUserData.SaveTime = DateTime.Now.ToString();
        PlayerSaveTime();
    }

    public void SaveMissionState()
    {
        PlayerSaveMissionState();
    }

    public void SaveAchiveState()
    {
        PlayerSaveAchiveState();
    }

    public void SaveBuild()
    {
        PlayerSaveBuildList();
    }

    public void SaveBuildSkin()
    {
        PlayerSaveBuildSkin();
    }

    public void SaveChar()
    {
        PlayerSaveCharList();
    }

    public void SaveCakeMission()
    {
        PlayerSaveCakeMission();
    }

    public void SaveMessage()
    {
        PlayerSaveMessage();
    }

    /// <summary>
    /// Parses the stored daily data, or an empty string when the key is missing.
    /// </summary>
    public JSONNode LoadDaily()
    {
        return JSON.Parse(Savefile.Load<string>(CommonSaveString.Daily, ""));
    }

    public void PlayerReset()
    {
        // Drops the cached file, so the next Savefile access reopens it from disk or from pending
        // cloud data.
        Savefile = null;
    }

    /// <summary>
    /// A lighter save, run a frame later, for identity, money, gems, levels, experience, name,
    /// storage, characters and builds. Missions, achievements, skills and shop items are left out.
    /// It writes the saveCheck stamp and syncs.
    /// </summary>
    IEnumerator<float> SaveGame()
    {
        yield return Timing.WaitForOneFrame;
        PlayerSaveUID();
        PlayerSaveMoney();
        PlayerSaveGem();
        PlayerSaveLevel();
        PlayerSaveExp();
        PlayerSaveName();
        PlayerSaveStorageLevel();
        PlayerSaveCharList();
        PlayerSaveBuildList();
        Savefile.Save(saveCheck, DateTime.Now.ToString());
        Save();
        yield return 0f;
    }

    private void PlayerSaveMissionState()
    {
        // The loaders read these sections with SimpleJSON by member name (CurrentCount, IsClear,
        // CurrentProcess and so on), so renaming serialized members breaks loading.
        Savefile.Save(CommonSaveString.SaveMissionState, JsonFormatter.SerializeObject(CurrentUserData.playerMission));
    }

    private void PlayerSaveAchiveState()
    {
        Savefile.Save(CommonSaveString.SaveAchiveState, JsonFormatter.SerializeObject(CurrentUserData.playerAchive));
    }

    private void PlayerSaveStartMissionTime()
    {
        Savefile.Save(CommonSaveString.SaveStartMissionTime, DateTime.Now.ToString());
    }

    private void PlayerSaveMissionTime()
    {
        Savefile.Save(CommonSaveString.SaveMissionTime, CurrentUserData.MissionTime);
    }

    private void PlayerSaveStartQuestTime()
    {
        Savefile.Save(CommonSaveString.SaveStartQuestTime, DateTime.Now.ToString());
    }

    private void PlayerSaveStatic()
    {
        Savefile.Save(CommonSaveString.SaveStaticAd, CurrentUserData.PlayerAdViewCount);
    }

    private void PlayerSaveTime()
    {
        Savefile.Save(CommonSaveString.SaveTime, CurrentUserData.SaveTime);
    }

    private void PlayerSaveMainCakeUID()
    {
        Savefile.Save(CommonSaveString.MainCake, CurrentUserData.CurrentCakeUID);
    }

    private void PlayerSaveBuildList()
    {
        // The build list save also writes the skin tables and the skin total, so the two stay
        // consistent on disk.
        Savefile.Save(CommonSaveString.BuildList, JsonFormatter.SerializeObject(CurrentUserData.playerBuildDic));
        Savefile.Save(CommonSaveString.BuildSkin, JsonFormatter.SerializeObject(CurrentUserData.playerBuildSkin));
        Savefile.Save(CommonSaveString.BuildSkinAmount, CurrentUserData.PlayerSkinAmount);
    }

    private void PlayerSaveBuildSkin()
    {
        Savefile.Save(CommonSaveString.BuildSkin, JsonFormatter.SerializeObject(CurrentUserData.playerBuildSkin));
        Savefile.Save(CommonSaveString.BuildSkinAmount, CurrentUserData.PlayerSkinAmount);
    }

    private void PlayerSaveCharList()
    {
        Savefile.Save(CommonSaveString.CharList, JsonFormatter.SerializeObject(CurrentUserData.playerCharacterDic));
    }

    private void PlayerSaveCakeMission()
    {
        Savefile.Save(CommonSaveString.CakeMission, JsonFormatter.SerializeObject(CurrentUserData.playerCakeMission));
    }

    private void PlayerSaveMessage()
    {
        Savefile.Save(CommonSaveString.CakeMessage, JsonFormatter.SerializeObject(CurrentUserData.playerMessage));
    }

    private void PlayerSaveSkill()
    {
        Savefile.Save(CommonSaveString.Skill, JsonFormatter.SerializeObject(CurrentUserData.playerSkill));
    }

    public void PlayerSaveShop()
    {
        Savefile.Save(CommonSaveString.MenuItem, JsonFormatter.SerializeObject(CurrentUserData.playerShopItem));
    }

    private void PlayerSaveStorageLevel()
    {
        Savefile.Save(CommonSaveString.StorageLevel, CurrentUserData.StorageUnlockLevel);
    }

    private void PlayerSaveName()
    {
        Savefile.Save(CommonSaveString.Name, CurrentUserData.PlayerName);
    }

    private void PlayerSaveExp()
    {
        Savefile.Save(CommonSaveString.Exp, CurrentUserData.PlayerExp);
    }

    public void PlayerSaveLevel()
    {
        Savefile.Save(CommonSaveString.CakeLevel, CurrentUserData.PlayerCakeLevel);
    }

    private void PlayerSaveGem()
    {
        Savefile.Save(CommonSaveString.Gem, CurrentUserData.PlayerGem);
    }

    private void PlayerSaveMoney()
    {
        Savefile.Save(CommonSaveString.Money, CurrentUserData.PlayerMoney);
    }

    private void PlayerSaveUID()
    {
        Savefile.Save(CommonSaveString.UID, CurrentUserData.PlayerUID);
    }

    private void PlayerSaveMainCake()
    {
        Savefile.Save(CommonSaveString.PlayerMainCakeList, JsonFormatter.SerializeObject(CurrentUserData.playerMainCakeData));
    }

    /// <summary>
    /// Creates a resource factory object for type 1. Other types leave prefab, info and build null,
    /// so only type 1 is supported. The model keeps its own authored local position under
    /// modelParent. The id is the number of this uid's builds already on the current cake, so with
    /// 2 already recorded the new factory gets id 2.
    /// </summary>
    public BaseBuild CreateFactory(int UID, int id, int type, string modelName, GameObject model)
    {
        baseModel info = null;
        BaseBuild build = null;
        GameObject prefab = null;

        if (type == 1)
        {
            prefab = UnityEngine.Object.Instantiate(GameManager.Instance.resourceFactoryBaseModel);
            prefab.AddComponent<ResourceBuild>();
            info = GameDataBase.Instance.Data.ResourceFactoryDicDB[UID][id];
            build = prefab.GetComponent<ResourceBuild>();
        }

        var modelObject = UnityEngine.Object.Instantiate(model);
        var localPos = modelObject.transform.localPosition;
        modelObject.transform.parent = prefab.GetComponent<BuildParent>().modelParent;
        modelObject.transform.localPosition = Vector3.zero;
        modelObject.transform.localRotation = Quaternion.identity;
        modelObject.transform.localPosition = localPos;

        build.Uid = UID;
        build.Id = PlayerGetBuildCount(currentUserData.CurrentCakeUID, UID);
        build.BuildName = modelName;
        build.modelObject = modelObject;
        build.IconImage = ResourceLoadManager.Load<Sprite>(GameDataBase.Instance.factoryiconPath + info.IconImage);
        prefab.gameObject.name = build.BuildName + build.Id;

        if (type == 1)
        {
            build.UpdateFactoryGen();
        }

        return build;
    }

    /// <summary>
    /// Spawns a pooled build base and puts the catalogue model under its model parent, keeping the
    /// model's authored local transform. When an edit area is set, the base is placed above that
    /// area. The id is the next free index unless one is given. Any model left on the reused pooled
    /// object is destroyed first. Categories other than 0–4 leave buildObject null.
    /// </summary>
    public BaseBuild CreateBuild(baseModel buildInfo, int uid, int dbType, int level = 0, int id = -1)
    {
        GameObject generated = LeanPool.Spawn(GameManager.Instance.houseBaseBuildPrefab);

        BaseBuild parent = generated.GetComponentInParent<BaseBuild>();
        GameObject buildObject = null;

        if (buildInfo.CreateCategory == 0)
        {
            buildObject = UnityEngine.Object.Instantiate(ResourceLoadManager.Load<GameObject>(GameDataBase.Instance.housePath + buildInfo.ModelObj));
        }
        else if (buildInfo.CreateCategory == 2)
        {
            buildObject = UnityEngine.Object.Instantiate(ResourceLoadManager.Load<GameObject>(GameDataBase.Instance.housePath + buildInfo.ModelObj));
        }
        else if (buildInfo.CreateCategory == 4)
        {
            buildObject = UnityEngine.Object.Instantiate(ResourceLoadManager.Load<GameObject>(GameDataBase.Instance.housePath + buildInfo.ModelObj));
        }
        else if (buildInfo.CreateCategory == 1)
        {
            buildObject = UnityEngine.Object.Instantiate(ResourceLoadManager.Load<GameObject>(GameDataBase.Instance.housePath + buildInfo.ModelObj));
        }
        else if (buildInfo.CreateCategory == 3)
        {
            buildObject = UnityEngine.Object.Instantiate(ResourceLoadManager.Load<GameObject>(GameDataBase.Instance.housePath + buildInfo.ModelObj));
        }

        var originalScale = buildObject.transform.localScale;
        var originalRot = buildObject.transform.localRotation;
        var originalLoc = buildObject.transform.localPosition;

        buildObject.transform.SetParent(parent.modelParents);
        buildObject.transform.localPosition = originalLoc;
        buildObject.transform.localScale = originalScale;
        buildObject.transform.localRotation = originalRot;

        if (CakeEdit.Instance.CameraEditPos != null)
        {
            Vector3 areaOffset = Vector3.zero;

            if (CakeEdit.Instance.CameraEditPos.GetComponent<AreaInfomation>())
            {
                areaOffset = CakeEdit.Instance.CameraEditPos.GetComponent<AreaInfomation>().areaOffset;
            }

            // Position is the area's bounds centre, raised by genOffsetY, moved back by offsetZ,
            // plus the area's own offset when it has an AreaInfomation.
            generated.transform.position = CakeEdit.Instance.CameraEditPos.bounds.center + Vector3.up * CakeEdit.Instance.genOffsetY + Vector3.back * CakeEdit.Instance.offsetZ + areaOffset;
        }
        if (parent == null)
        {
            generated.AddComponent<BaseBuild>();
            parent = generated.GetComponent<BaseBuild>();
        }

        parent.Uid = uid;
        parent.level = level;

        if (id == -1)
        {
            parent.Id = PlayerGetBuildCount(CurrentUserData.CurrentCakeUID, uid);
        }
        else
        {
            parent.Id = id;
        }

        parent.IconImage = ResourceLoadManager.Load<Sprite>(GameDataBase.Instance.iconPath + buildInfo.IconImage);
        parent.BuildSkinCategory = GetSkinCategory(buildInfo.CreateCategory, uid);
        parent.CreateType = buildInfo.CreateCategory;
        if (parent.modelObject != null)
        {
            // Pooled bases can return with an earlier model still attached, which would otherwise
            // stay in the scene.
            UnityEngine.Object.Destroy(parent.modelObject);
        }
        parent.modelObject = buildObject;

        generated.gameObject.transform.SetParent(GameManager.Instance.modelGenPos);
        parent.SetCol();

        return parent;
    }

    /// <summary>
    /// Looks up the skin category in the table that matches the create category. Category 1 and any
    /// other value give 0.
    /// </summary>
    private int GetSkinCategory(int createCategory, int uid)
    {
        if (createCategory == 0)
        {
            return GameDataBase.Instance.Data.HouseDicDB[uid].SkinCategory;
        }
        else if (createCategory == 2)
        {
            return GameDataBase.Instance.Data.FlowerDicDB[uid].SkinCategory;
        }
        else if (createCategory == 4)
        {
            return GameDataBase.Instance.Data.FurnitureDicDB[uid].SkinCategory;
        }
        else if (createCategory == 3)
        {
            return GameDataBase.Instance.Data.LightDecoDicDB[uid].SkinCategory;
        }

        return 0;
    }

    public bool PlayerStorageContainKey(int uid)
    {
        return CurrentUserData.playerStorageDic.ContainsKey(uid);
    }

    /// <summary>
    /// Sums the amounts of every stack of this item, and gives 0 when there is none.
    /// </summary>
    public int PlayerStorageGetTotalAmount(int uid)
    {
        if (!CurrentUserData.playerStorageDic.ContainsKey(uid))
        {
            return 0;
        }

        int amount = 0;

        foreach (PlayerStorageData item in currentUserData.playerStorageDic[uid])
        {
            amount += item.Amount;
        }

        return amount;
    }

    /// <summary>
    /// Removing the last stack also removes the uid, so PlayerStorageContainKey turns false.
    /// </summary>
    public void PlayerStorageRemoveTarget(int uid, PlayerStorageData item)
    {
        CurrentUserData.playerStorageDic[uid].Remove(item);
        if (currentUserData.playerStorageDic[uid].Count == 0)
        {
            currentUserData.playerStorageDic.Remove(uid);
        }
    }

    /// <summary>
    /// Amount in the newest stack, or -1 when the uid's list is empty. The uid must exist.
    /// </summary>
    public int PlayerStorageGetAmountLast(int uid)
    {
        int index = CurrentUserData.playerStorageDic[uid].Count - 1;

        if (index >= 0)
        {
            return CurrentUserData.playerStorageDic[uid][index].Amount;
        }

        return -1;
    }

    /// <summary>
    /// Amount in one stack by index. It gives 0 when the uid is missing, but the index is not
    /// range-checked.
    /// </summary>
    public int PlayerStorageGetAmountIndex(int uid, int id = 0)
    {
        if (CurrentUserData.playerStorageDic.ContainsKey(uid))
        {
            return CurrentUserData.playerStorageDic[uid][id].Amount;
        }

        return 0;
    }

    public void PlayerStorageSetAmountLast(int uid, int amount)
    {
        if (CurrentUserData.playerStorageDic.ContainsKey(uid))
        {
            int index = CurrentUserData.playerStorageDic[uid].Count - 1;

            if (index >= 0)
            {
                CurrentUserData.playerStorageDic[uid][index].Amount = amount;
            }
        }
    }

    /// <summary>
    /// Rejects negative indices only; the upper bound is not checked.
    /// </summary>
    public void PlayerStorageSetAmountIndex(int uid, int amount, int id)
    {
        if (CurrentUserData.playerStorageDic.ContainsKey(uid))
        {
            if (id >= 0)
            {
                CurrentUserData.playerStorageDic[uid][id].Amount = amount;
            }
        }
    }

    /// <summary>
    /// Updates the first stack equal to the given item and stops.
    /// </summary>
    public void PlayerStorageSetAmountTarget(int uid, int amount, PlayerStorageData item)
    {
        if (CurrentUserData.playerStorageDic.ContainsKey(uid))
        {
            foreach (PlayerStorageData data in CurrentUserData.playerStorageDic[uid])
            {
                if (data == item)
                {
                    data.Amount = amount;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// When the last stack would go over the per-stack maximum, it is filled to the maximum and the
    /// item's data is added as a new stack. For example, with max 99, a last stack of 95 and +10,
    /// the stack becomes 99 and a new stack is added, holding the 6 left over when amount &gt; 1.
    /// Nothing happens when the addition fits.
    /// </summary>
    public void PlayerStorageAddAmountLast(int uid, StorageItemUI item, int amount)
    {
        // The uid must already have a stack list. When amount is 1, the new stack keeps whatever
        // amount item.StorageData already holds.
        int index = CurrentUserData.playerStorageDic[uid].Count - 1;

        if (index >= 0 && CurrentUserData.playerStorageDic[uid][index].Amount + amount > GameManager.Instance.GetMaxItemAmount())
        {
            int rest = CurrentUserData.playerStorageDic[uid][index].Amount + amount - GameManager.Instance.GetMaxItemAmount();
            CurrentUserData.playerStorageDic[uid][index].Amount = GameManager.Instance.GetMaxItemAmount();
            CurrentUserData.playerStorageDic[uid].Add(item.StorageData);

            if (amount > 1)
            {
                CurrentUserData.playerStorageDic[uid][index + 1].Amount = rest;
            }
        }
    }

    public int PlayerGetStorageCountUID(int uid)
    {
        return CurrentUserData.playerStorageDic[uid].Count;
    }

    /// <summary>
    /// Capacity at the current unlock level, held at the last table entry once the level runs past
    /// it. With 5 entries and level 5, entry 4 is used.
    /// </summary>
    public int PlayerGetMaxStorageCount()
    {
        if (GameDataBase.Instance.Data.StorageUnlockDB.Count > CurrentUserData.StorageUnlockLevel)
        {
            return GameDataBase.Instance.Data.StorageUnlockDB[CurrentUserData.StorageUnlockLevel].Amount;
        }
        else
        {
            return GameDataBase.Instance.Data.StorageUnlockDB[CurrentUserData.StorageUnlockLevel - 1].Amount;
        }
    }

    public int GetCharCount()
    {
        return CurrentUserData.playerCharacterDic.Count;
    }

    /// <summary>
    /// Records the character and applies its pet effect as a type-1 buff keyed by the uid string
    /// when pet_effect_type is 1. It then sets the active flag, saves the character list and raises
    /// heartGenChangeEvent. The uid must exist in CharDicDB.
    /// </summary>
    public void PlayerAddCharacter(int uid, int id, int activeState = 0)
    {
        CharactersData instance = new CharactersData();
        instance.UID = uid;
        instance.ID = id;
        CurrentUserData.playerCharacterDic.Add(uid, instance);

        if (GameDataBase.Instance.Data.CharDicDB[uid].pet_effect_type == 1)
        {
            var buffValue = new PlayerBuff();
            buffValue.BuffState = GameDataBase.Instance.Data.CharDicDB[uid].pet_effect_amount;
            PlayerBuffUpdate(GameDataBase.Instance.Data.CharDicDB[uid].pet_effect_type, instance.UID.ToString(), buffValue);
        }

        CurrentUserData.playerCharacterDic[uid].Active = activeState;
        PlayerSaveCharList();

        GameManager.Instance.heartGenChangeEvent.Dispatch();
    }

    /// <summary>
    /// Saves at once, but only when the character is owned.
    /// </summary>
    public void PlayerCharSetActiveState(int uid, int state)
    {
        if (CurrentUserData.playerCharacterDic.ContainsKey(uid))
        {
            CurrentUserData.playerCharacterDic[uid].Active = state;
            SaveChar();
        }
    }

    public int PlayerCharGetActiveState(int uid)
    {
        if (CurrentUserData.playerCharacterDic.ContainsKey(uid))
        {
            return CurrentUserData.playerCharacterDic[uid].Active;
        }

        return 0;
    }

    public bool PlayerCharacterContainKey(int uid)
    {
        if (CurrentUserData.playerCharacterDic.ContainsKey(uid))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first instance of the uid on that cake, or null. The cake key itself has to
    /// exist.
    /// </summary>
    public BuildData PlayerGetBuildData(string cakeUID, int uid)
    {
        if (CurrentUserData.playerBuildDic[cakeUID].ContainsKey(uid))
        {
            return CurrentUserData.playerBuildDic[cakeUID][uid][0];
        }

        return null;
    }

    public bool PlayerBuildContainKey(string cakeUID)
    {
        if (CurrentUserData.playerBuildDic.ContainsKey(cakeUID))
        {
            return true;
        }

        return false;
    }

    public bool PlayerBuildContainKey(string cakeUID, int uid)
    {
        if (CurrentUserData.playerBuildDic.ContainsKey(cakeUID))
        {
            if (CurrentUserData.playerBuildDic[cakeUID].ContainsKey(uid))
            {
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// True when an instance at index id exists, meaning id is below the instance count.
    /// </summary>
    public bool PlayerBuildContainKey(string cakeUID, int uid, int id)
    {
        if (CurrentUserData.playerBuildDic.ContainsKey(cakeUID))
        {
            if (CurrentUserData.playerBuildDic[cakeUID].ContainsKey(uid))
            {
                if (CurrentUserData.playerBuildDic[cakeUID][uid].Count > id)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// The cake and uid must both exist; only the index is checked.
    /// </summary>
    public bool PlayerBuildContainNum(string cakeUID, int uid, int id)
    {
        if (CurrentUserData.playerBuildDic[cakeUID][uid].Count > id)
        {
            return true;
        }

        return false;
    }

    public bool PlayerBuildContainItem(string cakeUID, int uid, BuildData item)
    {
        if (CurrentUserData.playerBuildDic[cakeUID][uid].Contains(item))
        {
            return true;
        }

        return false;
    }

    public void PlayerSetFactoryResource(string cakeUID, int uid, int id, int amount)
    {
        if (PlayerBuildContainKey(cakeUID, uid))
        {
            CurrentUserData.playerBuildDic[cakeUID][uid][id].SetAmount(amount);
        }
    }

    /// <summary>
    /// No key checks, so the cake, uid and index must all exist.
    /// </summary>
    public void PlayerSetFactoryTime(string cakeUID, int uid, int id, float time)
    {
        CurrentUserData.playerBuildDic[cakeUID][uid][id].SetTime(time);
    }

    public void PlayerSetFactoryAnim(string cakeUID, int uid, int id, int process)
    {
        CurrentUserData.playerBuildDic[cakeUID][uid][id].SetAnim(process);
    }

    /// <summary>
    /// Removes every instance of the uid from that cake.
    /// </summary>
    public bool PlayerBuildClear(string cakeUID, int uid)
    {
        CurrentUserData.playerBuildDic[cakeUID].Remove(uid);
        return true;
    }

    /// <summary>
    /// Removes by position, so later instances move down one index.
    /// </summary>
    public bool PlayerBuildRemoveID(string cakeUID, int uid, int id)
    {
        CurrentUserData.playerBuildDic[cakeUID][uid].Remove(CurrentUserData.playerBuildDic[cakeUID][uid][id]);

        return true;
    }

    public bool PlayerBuildRemoveTarget(string cakeUID, int uid, BuildData target)
    {
        CurrentUserData.playerBuildDic[cakeUID][uid].Remove(target);

        return true;
    }

    /// <summary>
    /// Every build is stored as a PlayerFactoryInfo with HeartGenLevel set to level. That is what
    /// allows PlayerGetFactoryLevel and PlayerGetFactoryAmount to cast any entry.
    /// </summary>
    public void PlayerSetBuildData(string mainCakeUID, int uid, int id, BaseBuild build, int level, int createType)
    {
        var info = new PlayerFactoryInfo();
        info.HeartGenLevel = level;

        BuildData playerData = info;

        playerData.UID = uid;
        playerData.Id = id;
        playerData.Level = level;
        playerData.CreateType = createType;
        playerData.MainCakeUID = mainCakeUID;
        PlayerAddBuild(mainCakeUID, uid, playerData);

        if (build != null)
        {
            build.BuildData = playerData;
        }
    }

    /// <summary>
    /// Load-time overload. It keeps the saved id, position and skin.
    /// </summary>
    public void PlayerSetBuildData(string mainCakeUID, int uid, int id, BaseBuild build, int createType, int level, BuildObject posData, int skinUID = 0)
    {
        // Also stored as a PlayerFactoryInfo; the factory fields are filled afterwards by the
        // caller where needed.
        BuildData playerData = new PlayerFactoryInfo();

        playerData.UID = uid;
        playerData.Id = id;
        playerData.Level = level;
        playerData.buildPosition = posData;
        playerData.SkinUID = skinUID;
        playerData.CreateType = createType;
        playerData.MainCakeUID = mainCakeUID;
        PlayerAddBuild(mainCakeUID, uid, playerData);

        if (build != null)
        {
            build.BuildData = playerData;
        }
    }

    /// <summary>
    /// Appends without checking for duplicates, so an instance's position in the list is the order
    /// it was added. That position is the next id handed out by PlayerGetBuildCount.
    /// </summary>
    public void PlayerAddBuild(string mainCakeuid, int uid, BuildData buildData)
    {
        if (!PlayerBuildContainKey(mainCakeuid))
        {
            CurrentUserData.playerBuildDic.Add(mainCakeuid, new Better.Dictionary<int, List<BuildData>>());
        }

        if (!PlayerBuildContainKey(mainCakeuid, uid))
        {
            CurrentUserData.playerBuildDic[mainCakeuid].Add(uid, new List<BuildData>());
        }

        CurrentUserData.playerBuildDic[mainCakeuid][uid].Add(buildData);
    }

    /// <summary>
    /// The count doubles as the next free id for a new instance of this uid.
    /// </summary>
    public int PlayerGetBuildCount(string mainCakeuid, int uid)
    {
        if (PlayerBuildContainKey(mainCakeuid, uid))
        {
            return CurrentUserData.playerBuildDic[mainCakeuid][uid].Count;
        }

        return 0;
    }

    public int PlayerGetFactoryLevel(string cakeUID, int uid, int id = 0)
    {
        if (PlayerBuildContainKey(cakeUID, uid))
        {
            // The cast holds because both PlayerSetBuildData overloads store PlayerFactoryInfo.
            return ((PlayerFactoryInfo)CurrentUserData.playerBuildDic[cakeUID][uid][id]).FactoryLevel;
        }

        return 0;
    }

    public int PlayerGetHeartFactoryLevel(string cakeUID, int uid, int id = 0)
    {
        if (PlayerBuildContainKey(cakeUID, uid))
        {
            return CurrentUserData.playerBuildDic[cakeUID][uid][id].GetHeartGenLevel();
        }

        return 0;
    }

    public int PlayerGetFactoryAmount(string cakeUID, int uid, int id = 0)
    {
        if (PlayerBuildContainKey(cakeUID, uid))
        {
            return ((PlayerFactoryInfo)CurrentUserData.playerBuildDic[cakeUID][uid][id]).GetAmount();
        }

        return 0;
    }

    /// <summary>
    /// No key checks, so the cake, uid and index must all exist.
    /// </summary>
    public void PlayerFactoryLevelUp(string cakeUID, int uid, int id = 0, int value = 1)
    {
        CurrentUserData.playerBuildDic[cakeUID][uid][id].AddLevel(value);
    }

    /// <summary>
    /// Always works on the first instance. When its level is 0 or less before the raise, nav links
    /// are reset, since the factory is being activated. Total generation UI refreshes afterwards.
    /// </summary>
    public void PlayerHeartFactoryLevelUp(string cakeUID, int uid, int value)
    {
        if (CurrentUserData.playerBuildDic[cakeUID][uid][0].Level <= 0)
        {
            CakeEdit.Instance.ResetNavLink.Dispatch();
        }

        CurrentUserData.playerBuildDic[cakeUID][uid][0].AddHeartLevel(value);
        GameManager.Instance.RefreshTotalGenUI.Dispatch();
    }

    public int PlayerGetBuildLevel(string cakeUID, int uid, int id = 0)
    {
        return CurrentUserData.playerBuildDic[cakeUID][uid][id].GetLevel();
    }

    public List<int> PlayerGetRegion()
    {
        return CurrentUserData.unlockRegionList;
    }

    /// <summary>
    /// Saves the name into the cache at once, without a disk sync.
    /// </summary>
    public void PlayerSetNickName(string str)
    {
        CurrentUserData.PlayerName = str;
        PlayerSaveName();
    }

    public float PlayerGetShopItemCoolTime(string uid)
    {
        if (CurrentUserData.playerShopItem.ContainsKey(uid))
        {
            return CurrentUserData.playerShopItem[uid].CoolTime;
        }

        return 0f;
    }

    /// <summary>
    /// Lowers the remaining cooldown by the elapsed time; unknown items are ignored.
    /// </summary>
    public void PlayerSetShopItemCoolTimeDecrease(string uid, float coolTime)
    {
        if (CurrentUserData.playerShopItem.ContainsKey(uid))
        {
            CurrentUserData.playerShopItem[uid].CoolTime -= coolTime;
        }
    }

    /// <summary>
    /// Sets or creates the cooldown, saving the shop table only when the entry is new. Items not in
    /// CashShopItemDBDic stop here, so their timer is never started. Shop type 1 items also apply a
    /// type-1 buff of data.Amount, and get a callback that zeroes that buff when the cooldown ends.
    /// The timer starts last.
    /// </summary>
    public void PlayerSetShopItemCoolTime(string uid, float coolTime)
    {
        if (CurrentUserData.playerShopItem.ContainsKey(uid))
        {
            CurrentUserData.playerShopItem[uid].CoolTime = coolTime;
        }
        else
        {
            PlayerShopItem item = new PlayerShopItem();
            item.CoolTime = coolTime;
            CurrentUserData.playerShopItem.Add(uid, item);
            PlayerSaveShop();
        }

        ShopItemData data = null;
        if (GameDataBase.Instance.Data.CashShopItemDBDic.ContainsKey(uid))
        {
            data = GameDataBase.Instance.Data.CashShopItemDBDic[uid];
        }
        else
        {
            return;
        }

        if (data.ShopType == 1)
        {
            PlayerShopItemCallback(uid, () =>
            {
                GameManager.Instance.buffList[1][data.UID].BuffState = 0;
            });
            PlayerBuff value = new PlayerBuff();
            value.BuffState = data.Amount;
            PlayerBuffUpdate(1, data.UID, value);
        }

        CurrentUserData.playerShopItem[uid].startCoolTime();
    }

    /// <summary>
    /// Replaces any earlier callback for this item; the item must already have an entry.
    /// </summary>
    public void PlayerShopItemCallback(string uid, Action callback)
    {
        currentUserData.playerShopItem[uid].coolTimeCallBack = callback;
    }

    /// <summary>
    /// Resources are digit strings, "0" when never gained.
    /// </summary>
    public string PlayerGetResources(string uid)
    {
        if (CurrentUserData.playerResources.ContainsKey(uid))
        {
            return CurrentUserData.playerResources[uid];
        }

        return "0";
    }

    /// <summary>
    /// Adds with StringMath so amounts larger than any integer type stay exact; a first gain just
    /// stores the string.
    /// </summary>
    public void PlayerAddResources(string uid, string amount)
    {
        if (CurrentUserData.playerResources.ContainsKey(uid))
        {
            string output = StringMath.AddNumString(CurrentUserData.playerResources[uid], amount);
            CurrentUserData.playerResources[uid] = output;
        }
        else
        {
            CurrentUserData.playerResources.Add(uid, amount);
        }
    }

    public void PlayerSetResources(string uid, string amount)
    {
        if (CurrentUserData.playerResources.ContainsKey(uid))
        {
            CurrentUserData.playerResources[uid] = amount;
        }
        else
        {
            CurrentUserData.playerResources.Add(uid, amount);
        }
    }

    /// <summary>
    /// Money costs go to PlayerDecreaseMoney. Gem costs must parse as an int, otherwise nothing is
    /// charged. Other resources are subtracted only if the player has an entry for them.
    /// </summary>
    public void PlayerDecreaseResource(ObscuredString uid, string value)
    {
        if (uid == playerMoneyUID)
        {
            PlayerDecreaseMoney(value);
        }
        else if (uid == playerGemUID)
        {
            int gemfee = 0;
            if (int.TryParse(value, out gemfee))
            {
                PlayerAddGem(-gemfee);
            }
            return;
        }
        else if (CurrentUserData.playerResources.ContainsKey(uid))
        {
            CurrentUserData.playerResources[uid] = StringMath.SubNumString(CurrentUserData.playerResources[uid], value);
        }
    }
    /// <summary>
    /// Adds the fixed gem amount and shows a floating number above the player.
    /// </summary>
    public void PlayerGetRandomGem()
    {
        PlayerAddGem(gemGemAmount);
        FloatingTextManager.Instance.CreatePop(GameManager.Instance.gemImage, gemGemAmount.ToString(), GameManager.Instance.playerChar.transform);
    }

    /// <summary>
    /// The total heart output arrives asynchronously. It is multiplied by gemHeartAmount, added to
    /// money and shown above the player.
    /// </summary>
    public void PlayerGetHeartItem()
    {
        GameManager.Instance.CorutineGetAllHeartGenValue((value) =>
        {
            string outputValue = StringMath.MulNumString(value, gemHeartAmount, false);

            PlayerAddMoney(outputValue);

            FloatingTextManager.Instance.CreatePop(GameManager.Instance.heartImage, outputValue, GameManager.Instance.playerChar.transform);
        });
    }

    /// <summary>
    /// Adds amount − 1 to the newest stack. If that exceeds the maximum, the stack is capped and
    /// the overflow returned, and -1 means it fitted. With max 99, a last stack of 95 and amount
    /// 10, the result is 104, so the stack becomes 99 and 5 is returned. It gives 0 when the item
    /// has no stacks.
    /// </summary>
    public int PlayerAddItemCheckLast(int uid, int amount = 1)
    {
        if (PlayerStorageContainKey(uid))
        {
            int lastAmount = PlayerStorageGetAmountLast(uid);
            var resultAmount = (lastAmount + (amount - 1));

            if (resultAmount > GameManager.Instance.GetMaxItemAmount())
            {
                PlayerStorageSetAmountLast(uid, GameManager.Instance.GetMaxItemAmount());
                return resultAmount - GameManager.Instance.GetMaxItemAmount();
            }
            else
            {
                PlayerStorageSetAmountLast(uid, (lastAmount + (amount - 1)));
                return -1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Sets the skin only when the mission cake and uid exist, and reports true in every case.
    /// </summary>
    public bool PlayerBuildSetSkinMission(string missionUID, int uid, int id, int skinUID)
    {
        if (CurrentUserData.playerCakeMission.ContainsKey(missionUID))
        {
            if (CurrentUserData.playerCakeMission[missionUID].missionBuildDic.ContainsKey(uid))
            {
                CurrentUserData.playerCakeMission[missionUID].missionBuildDic[uid][id].SkinUID = skinUID;
            }
        }

        return true;
    }

    /// <summary>
    /// Sets the skin only when the cake and uid both exist.
    /// </summary>
    public bool PlayerBuildSetSkin(string cakeUID, int uid, int id, int skinUID)
    {
        if (CurrentUserData.playerBuildDic.ContainsKey(cakeUID))
        {
            if (CurrentUserData.playerBuildDic[cakeUID].ContainsKey(uid))
                CurrentUserData.playerBuildDic[cakeUID][uid][id].SkinUID = skinUID;
            else
                return false;
        }
        else
            return false;

        return false;
    }

    /// <summary>
    /// Clamps id into 0…count − 1 before looking it up, so the mission ids must be 0-based and
    /// contiguous. With 3 instances, id 7 reads id 2 and id −2 reads id 0. It gives 0 when the cake
    /// or uid is missing.
    /// </summary>
    public int PlayerBuildGetSkinUIDMini(string cakeUID, int uid, int id)
    {
        if (CurrentUserData.playerCakeMission.ContainsKey(cakeUID))
        {
            if (CurrentUserData.playerCakeMission[cakeUID].missionBuildDic.ContainsKey(uid))
            {
                if (id >= CurrentUserData.playerCakeMission[cakeUID].missionBuildDic[uid].Count)
                {
                    id = CurrentUserData.playerCakeMission[cakeUID].missionBuildDic[uid].Count - 1;
                }
                else if (id <= 0)
                {
                    id = 0;
                }

                return CurrentUserData.playerCakeMission[cakeUID].missionBuildDic[uid][id].SkinUID;
            }

            return 0;
        }

        return 0;
    }


    /// <summary>
    /// Same clamping for main-cake builds; an empty cake uid gives 0.
    /// </summary>
    public int PlayerBuildGetSkinUID(string cakeUID, int uid, int id)
    {
        if (cakeUID == "")
            return 0;

        if (CurrentUserData.playerBuildDic.ContainsKey(cakeUID))
        {
            if (CurrentUserData.playerBuildDic[cakeUID].ContainsKey(uid))
            {
                if (id >= CurrentUserData.playerBuildDic[cakeUID][uid].Count)
                {
                    id = CurrentUserData.playerBuildDic[cakeUID][uid].Count - 1;
                }
                else if (id <= 0)
                {
                    id = 0;
                }

                return CurrentUserData.playerBuildDic[cakeUID][uid][id].SkinUID;
            }

            return 0;
        }

        return 0;
    }

    /// <summary>
    /// Saves the new level into the cache at once.
    /// </summary>
    public void PlayerSetStorageLevel(int level)
    {
        CurrentUserData.StorageUnlockLevel = level;
        PlayerSaveStorageLevel();
    }

    /// <summary>
    /// Capacity of the next unlock, or -1 at the last level. With 4 table entries and level 3, next
    /// index 4 is past the end, so the result is -1.
    /// </summary>
    public int PlayerGetNextUnlockAmount()
    {
        var nextIndex = CurrentUserData.StorageUnlockLevel + 1;

        if (nextIndex > (GameDataBase.Instance.Data.StorageUnlockDB.Count - 1))
        {
            return -1;
        }

        return GameDataBase.Instance.Data.StorageUnlockDB[nextIndex].Amount;
    }

    /// <summary>
    /// Price of the next unlock, or 0 when no further level exists.
    /// </summary>
    public int PlayerGetNextUnlockPrice()
    {
        var nextIndex = CurrentUserData.StorageUnlockLevel + 1;

        if (nextIndex > (GameDataBase.Instance.Data.StorageUnlockDB.Count - 1))
        {
            return 0;
        }

        return GameDataBase.Instance.Data.StorageUnlockDB[nextIndex].UnlockPrice;
    }

    public void MainCakeInit()
    {
        Timing.RunCoroutine(InitMainCake());
    }

    /// <summary>
    /// Loads the current cake's scene additively, holding activation until progress reaches 0.9,
    /// which is where Unity stops while activation is blocked. It then waits for CakeLoadState, set
    /// by code outside this method. After that it moves the player to the spawn point, fills the
    /// cake scroll view the first time, resets the camera, announces the cake and frees unused
    /// assets. An empty cake uid aborts.
    /// </summary>
    IEnumerator<float> InitMainCake()
    {
        if (CurrentUserData.CurrentCakeUID == "")
            yield break;

        // Cleared before loading, so the wait below can only end after the new scene reports
        // ready.
        CakeLoadState = false;
        Application.backgroundLoadingPriority = ThreadPriority.High;

        AsyncOperation loadCake = SceneManager.LoadSceneAsync(GameDataBase.Instance.Data.MainCakeDB[CurrentUserData.CurrentCakeUID].CakeModel, LoadSceneMode.Additive);
        loadCake.allowSceneActivation = false;

        while (true)
        {
            if (loadCake.progress >= 0.9f)
            {
                break;
            }

            yield return Timing.WaitForOneFrame;
        }

        loadCake.allowSceneActivation = true;

        while (true)
        {
            if (CakeLoadState)
            {
                break;
            }

            yield return 0f;
        }

        // The nav agent is switched off while the position is set, so the agent does not hold the
        // character at its old spot.
        GameManager.Instance.playerChar.nav.enabled = false;
        GameManager.Instance.playerChar.SetPosition(GameManager.Instance.charGenPos);
        GameManager.Instance.playerChar.nav.enabled = true;

        if (!GameManager.Instance.mainCakeScrollView.initState)
        {
            List<MainCakeUIData> nodeUIData = new List<MainCakeUIData>();

            foreach (var item in GameDataBase.Instance.Data.MainCakeDB)
            {
                MainCakeData baseNodeData = item.Value;

                MainCakeUIData newNodeData = new MainCakeUIData();

                newNodeData.maincakeUID = baseNodeData.UID;

                nodeUIData.Add(newNodeData);

                yield return 0f;
            }

            GameManager.Instance.mainCakeScrollView.UpdateData(nodeUIData);
        }

        CameraHandler.Instance.SetPos(GameManager.Instance.cameraStartPos.position);
        // Orthographic size 7 is the fixed starting zoom after a cake loads.
        CameraHandler.Instance.SetOrtSize(7f);

        if (CurrentUserData.CurrentCakeUID != string.Empty)
            MainCakeChangeEvent.Dispatch(CurrentUserData.CurrentCakeUID);

        GameManager.Instance.levelUIManager.Refresh();
        CakeEdit.Instance.ResetNavLink.Dispatch();
        GameManager.Instance.StartRandomItemGen();
        Resources.UnloadUnusedAssets();
        yield return 0f;
    }

    /// <summary>
    /// Only changes the id; MainCakeInit has to be called to load the scene.
    /// </summary>
    public void SetMainCakeUID(string uid)
    {
        CurrentUserData.CurrentCakeUID = uid;
    }

    public string GetMainCakeUID
    {
        get
        {
            return CurrentUserData.CurrentCakeUID;
        }
    }

    /// <summary>
    /// Has to be set true from outside once the loaded cake scene is ready, otherwise InitMainCake
    /// keeps waiting.
    /// </summary>
    public bool CakeLoadState
    {
        get => cakeLoadState;
        set => cakeLoadState = value;
    }
    public ObscuredString PlayerGemUID { get => playerGemUID; private set => playerGemUID = value; }

    /// <summary>
    /// Lazily builds settings for a file under Application.persistentDataPath, named by
    /// saveFileName.
    /// </summary>
    public ES3Settings Settings
    {
        get
        {
            if (settings == null)
            {
                settings = new ES3Settings()
                {
                    location = ES3.Location.File,
                    directory = ES3.Directory.PersistentDataPath,
                    path = saveFileName
                };
            }

            return settings;
        }
        set => settings = value;
    }

    /// <summary>
    /// Raises the cake level unless it already equals the number of level entries. With 30 entries
    /// and level 30, 31 &gt; 30 and nothing happens. It spawns that level's builds on the cake
    /// NextCakeUID(-1) picks, notifies listeners, saves the level and checks for newly unlocked
    /// cakes.
    /// </summary>
    public void MainCakeLevelUpEvent(bool stopRegionAnim = false)
    {
        if (currentUserData.PlayerCakeLevel + 1 > GameDataBase.Instance.Data.MainCakeLevelDB.Count)
        {
            return;
        }

        currentUserData.PlayerCakeLevel += 1;

        NewLevelCakeBuild(NextCakeUID(-1), currentUserData.PlayerCakeLevel);

        if (GameManager.Instance.heartGenChangeEvent.listenerCount != 0)
            GameManager.Instance.heartGenChangeEvent.Dispatch();

        if (GameManager.Instance.mainCakeLevelUp.listenerCount != 0)
            GameManager.Instance.mainCakeLevelUp.Dispatch(currentUserData.PlayerCakeLevel);

        PlayerSaveLevel();

        Timing.RunCoroutine(CakeLevelAlertCheck());
        GameManager.Instance.CandleUpdate();
    }

    /// <summary>
    /// One frame later, walks mission cakes and then main cakes from their cached indices. Each
    /// walk stops at the first cake whose unlock level is still above the cake level. It marks and
    /// announces at most one newly unlocked, unchecked cake per list and remembers its index. The
    /// early stop assumes both tables are ordered by UnlockLevel.
    /// </summary>
    IEnumerator<float> CakeLevelAlertCheck()
    {
        yield return Timing.WaitForOneFrame;
        var missionUIDKey = CurrentUserData.playerCakeMission.Keys.ToList();

        for (int i = cashingNextMissionCake; i < CurrentUserData.playerCakeMission.Count; i++)
        {
            if (GameDataBase.Instance.Data.MissionCakeDB[missionUIDKey[i]].UnlockLevel <= CurrentUserData.PlayerCakeLevel)
            {
                if (CurrentUserData.playerCakeMission[missionUIDKey[i]].IsCheck == 0)
                {
                    CurrentUserData.playerCakeMission[missionUIDKey[i]].IsCheck = 1;
                    AlertCheck.Dispatch(AlertType.Mini, true);
                    cashingNextMissionCake = i;
                    break;
                }
            }
            else
            {
                break;
            }
            yield return Timing.WaitForOneFrame;
        }

        var mainUIDKeys = CurrentUserData.playerMainCakeData.Keys.ToList();

        for (int i = cashingNextMainCake; i < CurrentUserData.playerMainCakeData.Count; i++)
        {
            if (GameDataBase.Instance.Data.MainCakeDB[mainUIDKeys[i]].UnlockLevel <= CurrentUserData.PlayerCakeLevel)
            {
                if (CurrentUserData.playerMainCakeData[mainUIDKeys[i]].IsCheck == 0)
                {
                    CurrentUserData.playerMainCakeData[mainUIDKeys[i]].IsCheck = 1;
                    AlertCheck.Dispatch(AlertType.Main, true);
                    cashingNextMainCake = i;
                    break;
                }
            }
            else
            {
                break;
            }
            yield return Timing.WaitForOneFrame;
        }

        yield return 0f;
    }

    /// <summary>
    /// Does nothing when the cake is unknown or has no builds defined for that level.
    /// </summary>
    private void NewLevelCakeBuild(string mainCakeUID, int level)
    {
        if (!GameDataBase.Instance.Data.MainCakeDB.ContainsKey(mainCakeUID))
        {
            return;
        }

        if (GameDataBase.Instance.Data.MainCakeDB.ContainsKey(mainCakeUID) && !GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData.ContainsKey(level))
        {
            return;
        }

        Timing.RunCoroutine(GenerateNewBuild(mainCakeUID, level));
    }

    /// <summary>
    /// Finds the latest cake whose UnlockLevel is at most L = PlayerCakeLevel + addNum, scanning
    /// from the cached index. With unlock levels 1, 10, 20 and L = 15, index 2 has 15 &lt; 20, so
    /// key 1 is returned. With L = 25, the last entry is returned. When L is below the first
    /// unlock, the first cake is returned. Assumes ascending unlock levels.
    /// </summary>
    public string NextCakeUID(int addNum = 0)
    {
        for (int i = nextCakeUIDCount; i < GameDataBase.Instance.Data.MainCakeDB.Count; i++)
        {
            if (currentUserData.PlayerCakeLevel + addNum > GameDataBase.Instance.Data.MainCakeDB[GameDataBase.Instance.Data.MainCakeDBKeys[i]].UnlockLevel)
            {
                if (i >= GameDataBase.Instance.Data.MainCakeDB.Count - 1)
                {
                    nextCakeUIDCount = i;
                    return GameDataBase.Instance.Data.MainCakeDB[GameDataBase.Instance.Data.MainCakeDBKeys[i]].UID;
                }
            }
            else if (currentUserData.PlayerCakeLevel + addNum < GameDataBase.Instance.Data.MainCakeDB[GameDataBase.Instance.Data.MainCakeDBKeys[i]].UnlockLevel)
            {
                if (i != 0)
                {
                    nextCakeUIDCount = i;
                    return GameDataBase.Instance.Data.MainCakeDB[GameDataBase.Instance.Data.MainCakeDBKeys[i - 1]].UID;
                }
                else
                {
                    nextCakeUIDCount = i;
                    return GameDataBase.Instance.Data.MainCakeDB[GameDataBase.Instance.Data.MainCakeDBKeys[i]].UID;
                }
            }
        }
        return GameDataBase.Instance.Data.MainCakeDB[GameDataBase.Instance.Data.MainCakeDBKeys[GameDataBase.Instance.Data.MainCakeDB.Count - 1]].UID;
    }

    /// <summary>
    /// For each catalogue build of that level, when the player is on another cake only the data and
    /// a skin count are recorded. On the current cake the object is created with its catalogue
    /// transform, recorded and given a skin, one per frame. Afterwards the camera moves to the last
    /// placed object and nav links are reset.
    /// </summary>
    IEnumerator<float> GenerateNewBuild(string mainCakeUID, int level)
    {
        var buildCount = GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level].Count;
        var lastObjPos = Vector3.zero;
        for (int i = 0; i < buildCount; i++)
        {
            if (CurrentUserData.CurrentCakeUID != mainCakeUID)
            {
                int category = GetSkinCategory(ModelData(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i]).CreateCategory, ModelData(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i]).UID);
                PlayerSetBuildData(mainCakeUID, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].UID, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].Id, null, 0, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].CreateType);
                PlayerSetSkin(category, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].UID, 1);
            }
            else
            {
                var genBuild = CreateBuild(ModelData(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i]), GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].UID, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].CreateType, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].Level, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].Id);
                var pos = new Vector3(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].buildPosition.PosX, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].buildPosition.PosY, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].buildPosition.PosZ);
                genBuild.transform.position = pos;
                var rot = new Vector3(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].buildPosition.RotX, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].buildPosition.RotY, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].buildPosition.RotZ);
                genBuild.transform.rotation = Quaternion.Euler(rot);
                Vector3 localscale = new Vector3(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].buildPosition.ScaleX, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].buildPosition.ScaleY, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[level][i].buildPosition.ScaleZ);
                genBuild.transform.localScale = localscale;
                lastObjPos = genBuild.transform.position;
                // The id was assigned inside CreateBuild, so the record is added at the index the
                // object already uses.
                PlayerSetBuildData(mainCakeUID, genBuild.Uid, genBuild.Id, genBuild, 0, genBuild.CreateType);
                PlayerSetSkin(genBuild.BuildSkinCategory, genBuild.Uid, 1);

                yield return 0f;
            }

            yield return 0f;
        }

        if (CurrentUserData.CurrentCakeUID == mainCakeUID)
        {
            CameraHandler.Instance.CameraViewCallback(lastObjPos, 0.3f, false, 3f);
            Timing.RunCoroutine(NavReset());
        }
        yield return 0f;
    }

    /// <summary>
    /// Searches house, flower, furniture and light decoration tables in that order, and returns
    /// null when none holds the uid.
    /// </summary>
    public baseModel ModelData(BuildData buildData)
    {
        if (GameDataBase.Instance.Data.HouseDicDB.ContainsKey(buildData.UID))
        {
            return GameDataBase.Instance.Data.HouseDicDB[buildData.UID];
        }
        else if (GameDataBase.Instance.Data.FlowerDicDB.ContainsKey(buildData.UID))
        {
            return GameDataBase.Instance.Data.FlowerDicDB[buildData.UID];
        }
        else if (GameDataBase.Instance.Data.FurnitureDicDB.ContainsKey(buildData.UID))
        {
            return GameDataBase.Instance.Data.FurnitureDicDB[buildData.UID];
        }
        else if (GameDataBase.Instance.Data.LightDecoDicDB.ContainsKey(buildData.UID))
        {
            return GameDataBase.Instance.Data.LightDecoDicDB[buildData.UID];
        }

        return null;
    }

    /// <summary>
    /// Places the builds of every level from 0 to loadLevel inclusive on the cake, pausing 0.015 s
    /// after each one to spread the work over frames. It ends with a nav link reset.
    /// </summary>
    IEnumerator<float> LoadCakeBuild(string mainCakeUID, int loadLevel)
    {
        for (int j = 0; j <= loadLevel; j++)
        {
            if (GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData.ContainsKey(j))
            {
                for (int i = 0; i < GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j].Count; i++)
                {
                    baseModel modelData = null;

                    if (GameDataBase.Instance.Data.HouseDicDB.ContainsKey(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].UID))
                    {
                        modelData = GameDataBase.Instance.Data.HouseDicDB[GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].UID];
                    }
                    else if (GameDataBase.Instance.Data.FlowerDicDB.ContainsKey(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].UID))
                    {
                        modelData = GameDataBase.Instance.Data.FlowerDicDB[GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].UID];
                    }
                    else if (GameDataBase.Instance.Data.FurnitureDicDB.ContainsKey(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].UID))
                    {
                        modelData = GameDataBase.Instance.Data.FurnitureDicDB[GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].UID];
                    }
                    else if (GameDataBase.Instance.Data.LightDecoDicDB.ContainsKey(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].UID))
                    {
                        modelData = GameDataBase.Instance.Data.LightDecoDicDB[GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].UID];
                    }

                    var genBuild = CreateBuild(modelData, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].UID, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].CreateType, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].Level, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].Id);
                    var pos = new Vector3(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].buildPosition.PosX, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].buildPosition.PosY, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].buildPosition.PosZ);
                    genBuild.transform.position = pos;
                    var rot = new Vector3(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].buildPosition.RotX, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].buildPosition.RotY, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].buildPosition.RotZ);
                    Vector3 localscale = new Vector3(GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].buildPosition.ScaleX, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].buildPosition.ScaleY, GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i].buildPosition.ScaleZ);
                    genBuild.transform.localScale = localscale;
                    genBuild.transform.localRotation = Quaternion.Euler(rot);
                    // The build's data is first pointed at the catalogue entry, then replaced by
                    // the player's record: the loaded one if it exists, else a new one.
                    genBuild.BuildData = GameDataBase.Instance.Data.MainCakeDB[mainCakeUID].BuildData[j][i];
                    // Uses the loaded record when the player already holds an instance at this id.
                    // With 2 records, id 1 uses record 1 and id 2 creates a new one.
                    if (PlayerGetBuildCount(mainCakeUID, genBuild.Uid) > genBuild.Id)
                        genBuild.BuildData = CurrentUserData.playerBuildDic[mainCakeUID][genBuild.Uid][genBuild.Id];
                    else
                        PlayerSetBuildData(mainCakeUID, genBuild.Uid, genBuild.Id, genBuild, genBuild.level, genBuild.CreateType);
                    genBuild.SkinCheck();

                    yield return Timing.WaitForSeconds(0.015f);
                }

                yield return Timing.WaitForOneFrame;
            }
        }

        Timing.RunCoroutine(NavReset());

        yield return 0f;
    }

    public void LoadLevelCakeBuild(string mainCakeUID, int loadLevel)
    {
        if (mainCakeUID == "" || mainCakeUID == null)
        {
            return;
        }
        Timing.RunCoroutine(LoadCakeBuild(mainCakeUID, loadLevel));
    }

    public int GetMainCakeLevel()
    {
        return currentUserData.PlayerCakeLevel;
    }

    public int PlayerGetLevel()
    {
        return CurrentUserData.PlayerLevel;
    }

    /// <summary>
    /// Experience needed at level + AddNum, held at the last table entry. With 50 entries and level
    /// 49, AddNum 1 gives index 50, which is clamped to 49.
    /// </summary>
    public int PlayerGetNextLevel(int AddNum = 0)
    {
        int index = CurrentUserData.PlayerLevel + AddNum;

        if (index >= GameDataBase.Instance.Data.PlayerLevelDB.Count)
        {
            index = GameDataBase.Instance.Data.PlayerLevelDB.Count - 1;
        }

        return GameDataBase.Instance.Data.PlayerLevelDB[index].exp;
    }

    /// <summary>
    /// A balance of "0" always fails, even against a price of "0". Otherwise the result comes from
    /// StringMath.isBiggerHigh.
    /// </summary>
    public bool PlayerMoneyCheck(string price)
    {
        if (CurrentUserData.PlayerMoney != "0")
        {
            if (StringMath.isBiggerHigh(CurrentUserData.PlayerMoney, price))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// 1.5 per cake level once past level 1, so level 4 gives 6. Level 1 or lower gives 0.
    /// </summary>
    public float PlayerLevelHeartBouns()
    {
        if (CurrentUserData.PlayerCakeLevel > 1)
        {
            return CurrentUserData.PlayerCakeLevel * 1.5f;
        }

        return 0;
    }

    public string PlayerGetMoney()
    {
        return CurrentUserData.PlayerMoney;
    }

    /// <summary>
    /// Strips leading zeros from a digit string. For example, "00120" gives "120" and "000" gives
    /// "0". Strings of length 1 are returned unchanged.
    /// </summary>
    public string removeZeroMoney(string money)
    {
        if (money.Length <= 1)
            return money;

        int offset = 0;

        foreach (var digit in money)
        {
            if (digit != '0')
            {
                break;
            }

            offset++;
        }

        // Math.Min keeps the final character, so an all-zero string collapses to "0" instead of
        // "".
        money = money.Substring(Math.Min(offset, money.Length - 1));
        return money;
    }

    /// <summary>
    /// Stores the balance without leading zeros, notifies listeners if any and saves. This is the
    /// only money path here that saves directly; adds and subtracts wait for the next save.
    /// </summary>
    public void PlayerSetMoney(string money)
    {
        money = removeZeroMoney(money);
        CurrentUserData.PlayerMoney = money;

        if (PlayerChangeGold.listenerCount != 0)
            PlayerChangeGold.Dispatch();

        PlayerSaveMoney();
    }

    /// <summary>
    /// Ignores "0" and any amount too small to register next to the balance (see moneyDigitMargin).
    /// It then adds as digit strings and notifies listeners.
    /// </summary>
    public void PlayerAddMoney(string money)
    {
        if (money == "0")
            return;

        if (CurrentUserData.PlayerMoney.Length > money.Length + moneyDigitMargin)
            return;

        CurrentUserData.PlayerMoney = StringMath.AddNumString(CurrentUserData.PlayerMoney, money);

        if (PlayerChangeGold.listenerCount != 0)
            PlayerChangeGold.Dispatch();
    }

    /// <summary>
    /// Subtracts with no size guard.
    /// </summary>
    public void PlayerDecreaseMoney(int money)
    {
        CurrentUserData.PlayerMoney = StringMath.SubNumString(CurrentUserData.PlayerMoney, money.ToString());

        if (PlayerChangeGold.listenerCount != 0)
            PlayerChangeGold.Dispatch();
    }

    /// <summary>
    /// Skips costs more than 15 digits shorter than the balance. For example, a 20-digit balance
    /// ignores a 4-digit cost.
    /// </summary>
    public void PlayerDecreaseMoney(string money)
    {
        if (CurrentUserData.PlayerMoney.Length > money.Length + moneyDigitMargin + 5)
            return;

        CurrentUserData.PlayerMoney = StringMath.SubNumString(CurrentUserData.PlayerMoney, money);

        if (PlayerChangeGold.listenerCount != 0)
            PlayerChangeGold.Dispatch();
    }

    public int PlayerGetGemAmount()
    {
        return CurrentUserData.PlayerGem;
    }

    /// <summary>
    /// A negative amount spends gems. Listeners are notified and the total is saved each time.
    /// </summary>
    public void PlayerAddGem(int amount)
    {
        CurrentUserData.PlayerGem += amount;
        PlayerChangeGem.Dispatch();

        PlayerSaveGem();
    }

    public void PlayerSetGem(int amount)
    {
        CurrentUserData.PlayerGem = amount;
        PlayerChangeGem.Dispatch();

        PlayerSaveGem();
    }

    public bool PlayerSkillKeyCheck(string uid)
    {
        if (CurrentUserData.playerSkill.ContainsKey(uid))
        {
            return true;
        }
        return false;
    }

    public int PlayerGetSkillLevel(string uid)
    {
        if (PlayerSkillKeyCheck(uid))
        {
            return CurrentUserData.playerSkill[uid].Level;
        }

        return 0;
    }

    public int PlayerGetUseSkillLevel(string uid)
    {
        if (PlayerSkillKeyCheck(uid))
        {
            return CurrentUserData.playerSkill[uid].UseSkillLevel;
        }

        return 0;
    }

    public void PlayerSetSkill(string uid, int category)
    {
        if (!PlayerSkillKeyCheck(uid))
        {
            PlayerSkillState instance = new PlayerSkillState(uid, category, 1, 0, 0);
            CurrentUserData.playerSkill.Add(uid, instance);
        }
    }

    /// <summary>
    /// Returns the stored level when already at max. Otherwise `Level++` returns the level before
    /// the raise, so Level 2 becomes 3 and 2 is returned. An unowned skill is created at level 1
    /// and returns 1.
    /// </summary>
    public int PlayerSkillLevelUp(string uid, int category)
    {
        {
            if (PlayerSkillKeyCheck(uid))
            {
                if (CurrentUserData.playerSkill[uid].Level >= GameDataBase.Instance.Data.SkillDicDB[category][uid].MaxLevel)
                {
                    return CurrentUserData.playerSkill[uid].Level;
                }

                return CurrentUserData.playerSkill[uid].Level++;
            }
            else
            {
                PlayerSkillState instance = new PlayerSkillState(uid, category, 1, 0, 0);
                CurrentUserData.playerSkill.Add(uid, instance);

                var skillType = GameDataBase.Instance.Data.SkillDicDB[category][uid].SkillType;

                return CurrentUserData.playerSkill[uid].Level;
            }
        }
    }

    /// <summary>
    /// Sets or replaces the buff under its type and UID, then refreshes candles and the generation
    /// UI so the new rate shows.
    /// </summary>
    public void PlayerBuffUpdate(int skillType, string UID, PlayerBuff value)
    {
        GameManager.Instance.buffList[skillType][UID] = value;
        GameManager.Instance.CandleUpdate();
        GameManager.Instance.RefreshTotalGenUI.Dispatch();
    }

    /// <summary>
    /// Reads the effect value straight from the skill catalogue.
    /// </summary>
    public int PlayerGetCurrentSkillEffect(string UID, int Category, bool isLoad)
    {
        return GameDataBase.Instance.Data.SkillDicDB[Category][UID].EffectValue;
    }

    /// <summary>
    /// Plays the skill sound and motion, waits one frame for the animator to raise "UseSkill", then
    /// waits for it to drop before running the callback.
    /// </summary>
    private IEnumerator<float> SkillEffectAnim(Action callback = null, string motionName = "")
    {
        GlobalAudioManager.Instance.PlaySE(CommonAudioClip.Instance.SkillSound, true);
        GameManager.Instance.playerAnim.Play(motionName);
        yield return Timing.WaitForOneFrame;
        while (GameManager.Instance.playerAnim.GetBool("UseSkill"))
        {
            yield return Timing.WaitForOneFrame;
        }

        if (callback != null) 
        {
            callback.Invoke();
        }
        yield return 0f;
    }

    /// <summary>
    /// Blocks menus, waits for any nav link move to finish and freezes off-mesh movement. It then
    /// turns the camera to the player, stops and turns the character, hides menus and plays the
    /// heart effects. When the animation ends it restores movement, menus and UseSkillEvent.
    /// </summary>
    private IEnumerator<float> GetHeartSkillEffect()
    {
        GameManager.Instance.IsOnMenu = true;
        yield return Timing.WaitForOneFrame;

        do
        {
            yield return Timing.WaitForOneFrame;
        }
        while (GameManager.Instance.playerChar.isNavLinkMove);
        GameManager.Instance.playerChar.OffmeshStop = true;
        CameraHandler.Instance.CameraViewCallback(GameManager.Instance.playerChar.transform.position, 0.3f, false, 8f, 0f, () =>
         {
             GameManager.Instance.playerChar.StopChar(true);
             GameManager.Instance.playerChar.SetRotation(Quaternion.Euler(new Vector3(0, 180, 0)), 0.3f);

             UIManager.Instance.UISetAnimationCallback("DisableMenuAll", false, () =>
             {
                 
                 GameManager.Instance.heartGenEffect.Play();
                 GameManager.Instance.heartGenStartEffect.Play();

                 Timing.RunCoroutine(SkillEffectAnim(() =>
                 {
                     GameManager.Instance.IsOnMenu = false;
                     UseSkillEvent = false;
                     GameManager.Instance.playerChar.OffmeshStop = false;
                     GameManager.Instance.playerChar.StopChar(false);
                     UIManager.Instance.UISetAnimation("EnableMenuAll", false);
                     GameManager.Instance.IsOpenUIAnim = false;
                 }, "Skill_A"));
             });
         });

        yield return 0f;
    }

    /// <summary>
    /// Same sequence as the instant heart skill, with a different motion. When it finishes it swaps
    /// the snow particles for the heart particles that show the buff.
    /// </summary>
    private IEnumerator<float> GenIncreaseHeartEffect()
    {
        GameManager.Instance.IsOnMenu = true;
        yield return Timing.WaitForOneFrame;

        do
        {
            yield return Timing.WaitForOneFrame;
        }
        while (GameManager.Instance.playerChar.isNavLinkMove);
        GameManager.Instance.playerChar.OffmeshStop = true;
        CameraHandler.Instance.CameraViewCallback(GameManager.Instance.playerChar.transform.position, 0.3f, false, 8f, 0f, () =>
         {
             GameManager.Instance.playerChar.StopChar(true);
             GameManager.Instance.playerChar.SetRotation(Quaternion.Euler(new Vector3(0, 180, 0)), 0.3f);
             UIManager.Instance.UISetAnimationCallback("DisableMenuAll", false, () =>
             {
                 GameManager.Instance.heartSpeedEffect.Play();

                 Timing.RunCoroutine(SkillEffectAnim(() =>
                 {
                     GameManager.Instance.snowParticle.Stop();
                     var snowEmission = GameManager.Instance.snowParticle.emission;
                     snowEmission.enabled = false;
                     GameManager.Instance.heartEffectParticle.Play();
                     snowEmission = GameManager.Instance.heartEffectParticle.emission;
                     snowEmission.enabled = true;

                     GameManager.Instance.IsOnMenu = false;
                     UseSkillEvent = false;
                     GameManager.Instance.playerChar.OffmeshStop = false;
                     GameManager.Instance.playerChar.StopChar(false);
                     UIManager.Instance.UISetAnimation("EnableMenuAll", false);
                     GameManager.Instance.IsOpenUIAnim = false;
                 }, "Skill_B"));
             });
         }
        );

        yield return 0f;
    }

    /// <summary>
    /// Same sequence again for the speed skill, playing heartEffectF with the Skill_B motion.
    /// </summary>
    private IEnumerator<float> GenSpeedIncreaseHeart()
    {
        GameManager.Instance.IsOnMenu = true;
        yield return Timing.WaitForOneFrame;

        do
        {
            yield return Timing.WaitForOneFrame;
        }
        while (GameManager.Instance.playerChar.isNavLinkMove);
        GameManager.Instance.playerChar.OffmeshStop = true;
        CameraHandler.Instance.CameraViewCallback(GameManager.Instance.playerChar.transform.position, 0.3f, false, 8f, 0f, () =>
        {
            GameManager.Instance.playerChar.StopChar(true);
            GameManager.Instance.playerChar.SetRotation(Quaternion.Euler(new Vector3(0, 180, 0)), 0.3f);
            UIManager.Instance.UISetAnimationCallback("DisableMenuAll", false, () =>
            {
                
                GameManager.Instance.heartEffectF.Play();
                Timing.RunCoroutine(SkillEffectAnim(() =>
                {
                    GameManager.Instance.IsOnMenu = false;
                    UseSkillEvent = false;
                    GameManager.Instance.playerChar.OffmeshStop = false;
                    GameManager.Instance.playerChar.StopChar(false);
                    UIManager.Instance.UISetAnimation("EnableMenuAll", false);
                    GameManager.Instance.IsOpenUIAnim = false;
                }, "Skill_B"));
            });
        }
        );

        yield return 0f;
    }

    /// <summary>
    /// Skill type 0 pays an instant money bonus of all heart output times effect. Type 1 is a timed
    /// generation buff with a particle swap. Type 2 is a timed speed buff that also auto-collects
    /// items. When isLoad is true (replay after loading), the animation and payout are skipped but
    /// buffs and timers are restored.
    /// </summary>
    public void ActiveSkill(string skillUID, int skillType, int effect, bool isLoad, ActiveSkillButton skillData, int subCoolTime)
    {
        if (skillType == 0)
        {
            if (!isLoad)
            {
                UseSkillEvent = true;
                Timing.RunCoroutine(GetHeartSkillEffect());

                GameManager.Instance.CorutineGetAllHeartGenValue((value) =>
                {
                    string outputValue = StringMath.MulNumString(value, effect, false);
                    PlayerAddMoney(outputValue);
                    FloatingTextManager.Instance.CreatePop(GameManager.Instance.heartImage, outputValue, GameManager.Instance.playerChar.transform, 2.3f);
                });
            }
        }
        else if (skillType == 1)
        {
            if (!isLoad)
            {
                UseSkillEvent = true;
                // The buff duration in seconds is stored as the skill's SubCoolTime, so it can be
                // saved and shortened on load.
                var time = System.TimeSpan.FromSeconds(subCoolTime);
                currentUserData.playerSkill[skillUID].SubCoolTime = (float)time.TotalSeconds;

                Timing.RunCoroutine(GenIncreaseHeartEffect());
            }
            else if (isLoad)
            {
                GameManager.Instance.snowParticle.Stop();
                var snowEmission = GameManager.Instance.snowParticle.emission;
                snowEmission.enabled = false;
                GameManager.Instance.heartEffectParticle.Play();
                snowEmission = GameManager.Instance.heartEffectParticle.emission;
                snowEmission.enabled = true;
            }


            PlayerBuff instance = new PlayerBuff();
            instance.BuffState = effect;

            PlayerBuffUpdate(1, skillUID, instance);

            // The button's sub cooldown is always read from skill category 0.
            skillData.StartSubCoolTime(GameDataBase.Instance.Data.SkillDicDB[0][skillUID].ActiveCoolTime);
            // When the buff ends, its entry is removed from buff type 1 and the snow particles
            // come back.
            currentUserData.playerSkill[skillUID].StartSubCoolTime(() =>
            {
                GameManager.Instance.buffList[1].Remove(skillUID);
                GameManager.Instance.snowParticle.Play();
                var snowEmission = GameManager.Instance.snowParticle.emission;
                snowEmission.enabled = true;
                GameManager.Instance.heartEffectParticle.Stop();
                snowEmission = GameManager.Instance.heartEffectParticle.emission;
                snowEmission.enabled = false;
                GameManager.Instance.CandleUpdate();
            });
        }
        else if (skillType == 2)
        {
            if (!isLoad)
            {
                UseSkillEvent = true;
                var time = System.TimeSpan.FromSeconds(subCoolTime);
                currentUserData.playerSkill[skillUID].SubCoolTime = (float)time.TotalSeconds;
                Timing.RunCoroutine(GenSpeedIncreaseHeart());
            }

            PlayerBuff instance = new PlayerBuff();
            instance.BuffState = effect;

            PlayerBuffUpdate(2, skillUID, instance);

            skillData.StartSubCoolTime(GameDataBase.Instance.Data.SkillDicDB[0][skillUID].ActiveCoolTime);

            IsAutoGetItem = true;
            // When the buff ends, its state is set to 0 but the entry stays in buff type 2. Auto
            // pickup and the speed flag are cleared and broadcast.
            currentUserData.playerSkill[skillUID].StartSubCoolTime(() =>
            {
                IsAutoGetItem = false;
                GameManager.Instance.buffList[2][skillUID].BuffState = 0;
                IsStartHeartBuff = false;
                heartSpeedBuffEvent.Dispatch(IsStartHeartBuff);
                GameManager.Instance.CandleUpdate();
            });

            IsStartHeartBuff = true;
            heartSpeedBuffEvent.Dispatch(IsStartHeartBuff);
        }

        if (!isLoad)
        {
            SkillUseEvent.Dispatch(skillUID);
        }
        // Sent on every activation, load replays included, so generation is recalculated.
        GameManager.Instance.heartGenChangeEvent.Dispatch();
    }

    /// <summary>
    /// True when the skill is unowned or below its catalogue maximum.
    /// </summary>
    public bool PlayerSkillLevelCheck(string uid, int category)
    {
        if (PlayerSkillKeyCheck(uid))
        {
            if (CurrentUserData.playerSkill[uid].Level >= GameDataBase.Instance.Data.SkillDicDB[category][uid].MaxLevel)
            {
                return false;
            }
            return true;
        }
        return true;
    }

    public float PlayerGetSkillCoolTime(string uid)
    {
        if (PlayerSkillKeyCheck(uid))
        {
            return CurrentUserData.playerSkill[uid].CurrentCoolTime;
        }

        return 0f;
    }

    public float PlayerGetSkillSubCoolTime(string uid)
    {
        if (PlayerSkillKeyCheck(uid))
        {
            return CurrentUserData.playerSkill[uid].SubCoolTime;
        }

        return 0f;
    }

    /// <summary>
    /// Lowers the main and sub cooldowns together, as LoadPlayerData does for time spent closed.
    /// </summary>
    public void PlayerSetSkillCoolTimeDecrease(string uid, float decreaseTime)
    {
        if (PlayerSkillKeyCheck(uid))
        {
            CurrentUserData.playerSkill[uid].CurrentCoolTime -= decreaseTime;
            CurrentUserData.playerSkill[uid].SubCoolTime -= decreaseTime;
        }
    }

    /// <summary>
    /// Also records the use time and the level used, then starts the countdown. The skill must be
    /// owned.
    /// </summary>
    public void PlayerSetSkillCoolTime(string uid, float coolTime, int useSkillLevel)
    {
        CurrentUserData.playerSkill[uid].UseSkillLevel = useSkillLevel;

        CurrentUserData.playerSkill[uid].SkillUseTime = System.DateTime.Now.ToString();
        CurrentUserData.playerSkill[uid].CurrentCoolTime = coolTime;
        CurrentUserData.playerSkill[uid].StartCoolTime();
    }

    public void PlayerSetSkillCoolTime(string uid, float coolTime)
    {
        CurrentUserData.playerSkill[uid].CurrentCoolTime = coolTime;
        CurrentUserData.playerSkill[uid].StartCoolTime();
    }

    public void PlayerStartSkillCoolTime(string uid)
    {
        CurrentUserData.playerSkill[uid].StartCoolTime();
    }

    public void PlayerAddViewAdCount()
    {
        CurrentUserData.PlayerAdViewCount += 1;
    }

    public int PlayerGetViewAdCount()
    {
        return CurrentUserData.PlayerAdViewCount;
    }

    public void PlayerSetViewAdCount(int val)
    {
        CurrentUserData.PlayerAdViewCount = val;
    }

    /// <summary>
    /// Adds to both the stored and the in-use counts, since a skin granted with a new build is
    /// already applied. A call with only two arguments binds to the other overload, which adds to
    /// storage only.
    /// </summary>
    public void PlayerSetSkin(int category, int uid, int skinAmount = 1)
    {
        if (CurrentUserData.playerBuildSkin.ContainsKey(category))
        {
            if (!CurrentUserData.playerBuildSkin[category].ContainsKey(uid))
            {
                CurrentUserData.playerBuildSkin[category].Add(uid, new SkinCount());
            }
        }
        else
        {
            CurrentUserData.playerBuildSkin.Add(category, new Better.Dictionary<int, SkinCount>());
            CurrentUserData.playerBuildSkin[category].Add(uid, new SkinCount());
        }
        CurrentUserData.playerBuildSkin[category][uid].StorageCount += skinAmount;
        CurrentUserData.playerBuildSkin[category][uid].UseCount += skinAmount;
    }

    /// <summary>
    /// Sets the saved counts directly instead of adding to them.
    /// </summary>
    public void PlayerLoadSkinData(int category, int uid, int skinAmount, int useCount)
    {
        if (CurrentUserData.playerBuildSkin.ContainsKey(category))
        {
            if (!CurrentUserData.playerBuildSkin[category].ContainsKey(uid))
            {
                CurrentUserData.playerBuildSkin[category].Add(uid, new SkinCount());
            }
        }
        else
        {
            CurrentUserData.playerBuildSkin.Add(category, new Better.Dictionary<int, SkinCount>());
            CurrentUserData.playerBuildSkin[category].Add(uid, new SkinCount());
        }
        CurrentUserData.playerBuildSkin[category][uid].StorageCount = skinAmount;
        CurrentUserData.playerBuildSkin[category][uid].UseCount = useCount;

    }

    public void PlayerSetSkinCount()
    {
        CurrentUserData.PlayerSkinAmount += 1;
    }

    public int PlayerGetskinCount()
    {
        return CurrentUserData.PlayerSkinAmount;
    }

    /// <summary>
    /// True when an owned skin has more stored copies than are in use, so a spare copy is left.
    /// </summary>
    public bool PlayerSkinBuyCheck(int category, int uid)
    {
        if (PlayerHasSkin(category, uid))
        {
            if (CurrentUserData.playerBuildSkin[category][uid].StorageCount <= CurrentUserData.playerBuildSkin[category][uid].UseCount)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    public void PlayerSetSkin(int category, int uid)
    {
        if (CurrentUserData.playerBuildSkin.ContainsKey(category))
        {
            if (!CurrentUserData.playerBuildSkin[category].ContainsKey(uid))
            {
                CurrentUserData.playerBuildSkin[category].Add(uid, new SkinCount());
            }
        }
        else
        {
            CurrentUserData.playerBuildSkin.Add(category, new Better.Dictionary<int, SkinCount>());
            CurrentUserData.playerBuildSkin[category].Add(uid, new SkinCount());
        }
        CurrentUserData.playerBuildSkin[category][uid].StorageCount += 1;
    }

    public int PlayerGetSkinCount(int category, int uid)
    {
        if (!PlayerHasSkin(category, uid))
        {
            return 0;
        }

        return CurrentUserData.playerBuildSkin[category][uid].StorageCount;
    }

    public int PlayerGetSkinUseCount(int category, int uid)
    {
        if (!PlayerHasSkin(category, uid))
        {
            return 0;
        }

        return CurrentUserData.playerBuildSkin[category][uid].UseCount;
    }

    /// <summary>
    /// isUse takes a stored copy into use. Otherwise one is released, never going below zero.
    /// </summary>
    public void PlayerUnUsedSkin(int category, int uid, bool isUse)
    {
        if (!PlayerHasSkin(category, uid))
        {
            return;
        }

        if (isUse)
        {
            CurrentUserData.playerBuildSkin[category][uid].UseCount += 1;
        }
        else
        {
            if (CurrentUserData.playerBuildSkin[category][uid].UseCount <= 0)
            {
                return;
            }

            CurrentUserData.playerBuildSkin[category][uid].UseCount -= 1;
        }
    }

    public bool PlayerHasSkin(int category, int uid)
    {
        if (CurrentUserData.playerBuildSkin.ContainsKey(category))
        {
            if (CurrentUserData.playerBuildSkin[category].ContainsKey(uid))
            {
                return true;
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// If the category has any skins, the answer comes from the skin table only. Otherwise it is
    /// true when the cake holds any build of that uid.
    /// </summary>
    public bool PlayerHasSkin(string cakeUID, int category, int uid)
    {
        if (CurrentUserData.playerBuildSkin.ContainsKey(category))
        {
            if (CurrentUserData.playerBuildSkin[category].ContainsKey(uid))
            {
                return true;
            }
            return false;
        }

        if (CurrentUserData.playerBuildDic.ContainsKey(cakeUID))
        {
            if (CurrentUserData.playerBuildDic[cakeUID].ContainsKey(uid))
            {
                return true;
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Appends without a duplicate check.
    /// </summary>
    public void UnlockRegion(int num)
    {
        CurrentUserData.unlockRegionList.Add(num);
    }

    /// <summary>
    /// Keeps a second offline reward check from starting while one is running.
    /// </summary>
    private bool isOfflineCheck = false;

    public void OfflineRewardCheck()
    {
        if (isOfflineCheck)
            return;

        isOfflineCheck = true;
        Timing.RunCoroutine(OfflineReward(), this.gameObject);
    }

    /// <summary>
    /// Pays for the time the game was closed. Elapsed time runs from the saved timestamp, which is
    /// restamped at once, and is capped at 21600 s (6 hours). Nothing is paid below 180 s. Each
    /// factory with heart level 1 or more pays its SetAmountText times the number of generation
    /// cycles that fit. With 3600 s and a GenTime of 60, that is 60 cycles. The total is shown on
    /// the reward panel and added to money.
    /// </summary>
    IEnumerator<float> OfflineReward()
    {
        yield return Timing.WaitForOneFrame;

        System.TimeSpan timeSpan = System.DateTime.Now - System.Convert.ToDateTime(Savefile.Load<string>(CommonSaveString.SaveTime));

        SaveTime();

        int rewardTime = (int)timeSpan.TotalSeconds;

        if (rewardTime >= 21600)
        {
            rewardTime = 21600;
        }

        if (rewardTime >= 180)
        {
            string factoryAmountResult = "0";

            foreach (var factory in GameManager.Instance.factoryList)
            {
                if (factory.HeartGenLevel >= 1)
                {
                    float factoryNum = (float)rewardTime / SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[factory.Uid][0].GenTime;
                    factoryAmountResult = StringMath.Add(factoryAmountResult, StringMath.MulNumString(factory.SetAmountText.ToString(), factoryNum, true));
                }

                yield return Timing.WaitForOneFrame;
            }

            GameManager.Instance.rewardPanel.gameObject.SetActive(true);
            GameManager.Instance.rewardPanel.FadeEvent(1, 0.35f);
            GameManager.Instance.rewardText.text = GameManager.Instance.MoneyUnit(factoryAmountResult);
            PlayerAddMoney(factoryAmountResult);
        }

        isOfflineCheck = false;
        yield return 0f;
    }

    /// <summary>
    /// The debug helpers go through the normal money and gem paths, so their guards and events
    /// apply.
    /// </summary>
    public void DebugPlayerAddMoney(int money)
    {
        PlayerAddMoney(money.ToString());
    }

    public void DebugPlayerDecreaseMoney(int money)
    {
        PlayerDecreaseMoney(money.ToString());
    }

    public void DebugPlayerAddGem(int gem)
    {
        PlayerAddGem(gem);
    }

    /// <summary>
    /// Sets MissionTime to the starting value and counts it down once a second. At zero it restores
    /// that value and calls PlayerResetMission, which draws new missions and starts a fresh
    /// full-length timer, and this timer ends.
    /// </summary>
    IEnumerator<float> MissionTimer(float startSecond)
    {
        CurrentUserData.MissionTime = startSecond;

        while (true)
        {
            yield return Timing.WaitForSeconds(1f);

            CurrentUserData.MissionTime -= 1f;

            if (CurrentUserData.MissionTime <= 0)
            {
                CurrentUserData.MissionTime = startSecond;
                PlayerResetMission();
                yield break;
            }

            yield return 0f;
        }
    }

    /// <summary>
    /// After 0.15 s ends edit mode if anyone listens, then after another frame and 3 s resets nav
    /// links, unless CakeEdit has gone by then.
    /// </summary>
    private IEnumerator<float> NavReset()
    {
        yield return Timing.WaitForSeconds(0.15f);

        if (CakeEdit.Instance.EndEditMode.listenerCount != 0)
            CakeEdit.Instance.EndEditMode.Dispatch();

        yield return Timing.WaitForOneFrame;
        yield return Timing.WaitForSeconds(3f);

        if (CakeEdit.Instance == null)
        {
            yield break;
        }

        CakeEdit.Instance.ResetNavLink.Dispatch();

        yield return 0f;
    }

}
