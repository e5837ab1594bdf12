/*
 * Holds the game's static tables in one DataClass and fills them from MessagePack byte files that
 * ES3 reads out of Resources. GenerateByteData, run as a MEC coroutine, retries LoadData every
 * frame until every table and each cake's per-level build data deserialize, and only then sets
 * loadDataState. Code that reads Data before that flag is set can see empty or partly replaced
 * tables. The localized getters turn the current LocalizationManager language into a table key,
 * and the cake build methods append BuildData to MainCakeDB entries at run time. Start registers
 * the MessagePack resolvers, which the Deserialize calls in LoadData depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;
using Assets.SimpleLocalization;
using Firebase.Database;
using MessagePack;
using MessagePack.Resolvers;
using MEC;

/// <summary>
/// MessagePackObject(true) serializes members by name rather than by index. Each property wraps a
/// private field that starts as an empty collection, so a fresh DataClass has no null tables;
/// LoadData replaces whole tables rather than filling them.
/// </summary>
[MessagePackObject(true)]
[Serializable]
public sealed class DataClass
{
    /// <summary>
    /// Outer key is a factory uid and inner key an id; the name getters in GameDataBase always read
    /// inner id 0.
    /// </summary>
    public Dictionary<int, Dictionary<int, ResourceFactory>> ResourceFactoryDicDB
    {
        get { return resourceFactoryDicDB; }
        set { resourceFactoryDicDB = value; }
    }
    private Dictionary<int, Dictionary<int, ResourceFactory>>
        resourceFactoryDicDB = new Dictionary<int, Dictionary<int, ResourceFactory>>();

    public Dictionary<int, baseModel> HouseDicDB
    {
        get { return houseDicDB; }
        set { houseDicDB = value; }
    }
    private Dictionary<int, baseModel> houseDicDB = new Dictionary<int, baseModel>();

    public Dictionary<int, Dictionary<int, CreateFactory>> CreateFactoryDicDB
    {
        get { return createFactoryDicDB; }
        set { createFactoryDicDB = value; }
    }
    private Dictionary<int, Dictionary<int, CreateFactory>>
        createFactoryDicDB = new Dictionary<int, Dictionary<int, CreateFactory>>();

    public List<StorageUnlock> StorageUnlockDB
    {
        get { return storageUnlockDB; }
        set { storageUnlockDB = value; }
    }
    private List<StorageUnlock> storageUnlockDB = new List<StorageUnlock>();

    public Dictionary<int, CharDataNode> CharDicDB
    {
        get { return charDicDB; }
        set { charDicDB = value; }
    }
    private Dictionary<int, CharDataNode> charDicDB = new Dictionary<int, CharDataNode>();

    public Dictionary<int, baseModel> FlowerDicDB
    {
        get { return flowerDicDB; }
        set { flowerDicDB = value; }
    }
    private Dictionary<int, baseModel> flowerDicDB = new Dictionary<int, baseModel>();

    public Dictionary<int, baseModel> LightDecoDicDB
    {
        get { return lightDecoDicDB; }
        set { lightDecoDicDB = value; }
    }
    private Dictionary<int, baseModel> lightDecoDicDB = new Dictionary<int, baseModel>();


    public Dictionary<int, baseModel> FurnitureDicDB
    {
        get { return furnitureDicDB; }
        set { furnitureDicDB = value; }
    }
    private Dictionary<int, baseModel> furnitureDicDB = new Dictionary<int, baseModel>();


    public List<PlayerLevelInfo> PlayerLevelDB
    {
        get { return playerLevelDB; }
        set { playerLevelDB = value; }
    }
    private List<PlayerLevelInfo> playerLevelDB = new List<PlayerLevelInfo>();

    public Dictionary<string, MissionInfo> MissionDB
    {
        get { return missionDB; }
        set { missionDB = value; }
    }
    private Dictionary<string, MissionInfo> missionDB = new Dictionary<string, MissionInfo>();

    public Dictionary<string, List<AchiveInfo>> AchiveDB
    {
        get { return achiveDB; }
        set { achiveDB = value; }
    }
    private Dictionary<string, List<AchiveInfo>> achiveDB = new Dictionary<string, List<AchiveInfo>>();

    public Dictionary<string, QuestNode> QuestDB
    {
        get { return questDB; }
        set { questDB = value; }
    }
    private Dictionary<string, QuestNode> questDB = new Dictionary<string, QuestNode>();

    public List<DailyRewardInfo> DaliyRewardDB
    {
        get { return daliyRewardDB; }
        set { daliyRewardDB = value; }
    }
    private List<DailyRewardInfo> daliyRewardDB = new List<DailyRewardInfo>();

    /// <summary>
    /// Maps a per-language dialogue key to its lines; DialogueCharacter draws a random index into
    /// the list.
    /// </summary>
    public Dictionary<string, List<string>> DialogueDB
    {
        get { return dialogueDB; }
        set { dialogueDB = value; }
    }
    private Dictionary<string, List<string>> dialogueDB = new Dictionary<string, List<string>>();

    /// <summary>
    /// Each entry's BuildData is filled by LoadData from a separate file named after the entry's
    /// CakeModel.
    /// </summary>
    public Dictionary<string, MissionCakeNode> MissionCakeDB
    {
        get { return missionCakeDB; }
        set { missionCakeDB = value; }
    }
    private Dictionary<string, MissionCakeNode> missionCakeDB
        = new Dictionary<string, MissionCakeNode>();

    /// <summary>
    /// Each entry's BuildData is filled by LoadData from a SaveLevel file, and CakeBuildAdd appends
    /// to it later.
    /// </summary>
    public Dictionary<string, MainCakeData> MainCakeDB
    {
        get { return mainCakeDB; }
        set { mainCakeDB = value; }
    }
    private Dictionary<string, MainCakeData> mainCakeDB
        = new Dictionary<string, MainCakeData>();

    /// <summary>
    /// A copy of the MainCakeDB keys taken at the end of LoadData; it does not follow later changes
    /// to MainCakeDB.
    /// </summary>
    public List<string> MainCakeDBKeys
    {
        get { return mainCakeDBKeys; }
        set { mainCakeDBKeys = value; }
    }
    private List<string> mainCakeDBKeys = new List<string>();

    public List<MainCakeLevelData> MainCakeLevelDB
    {
        get
        {
            return mainCakeLevelDB;
        }
        set
        {
            mainCakeLevelDB = value;
        }
    }
    private List<MainCakeLevelData> mainCakeLevelDB
        = new List<MainCakeLevelData>();

    /// <summary>
    /// Outer key is a skill category and inner key a skill uid; a skill's SkillType is the key into
    /// SkillOptionDicDB.
    /// </summary>
    public Dictionary<int, Dictionary<string, SkillDataBase>> SkillDicDB
    {
        get { return skillDicDB; }
        set { skillDicDB = value; }
    }
    private Dictionary<int, Dictionary<string, SkillDataBase>> skillDicDB
        = new Dictionary<int, Dictionary<string, SkillDataBase>>();

    public Dictionary<string, SkillOptionBase> SkillOptionDicDB
    {
        get { return skillOptionDicDB; }
        set { skillOptionDicDB = value; }
    }
    private Dictionary<string, SkillOptionBase> skillOptionDicDB
        = new Dictionary<string, SkillOptionBase>();

    public Dictionary<string, ShopItemData> CashShopItemDBDic
    {
        get
        {
            return cashShopItemDBDic;
        }
        set
        {
            cashShopItemDBDic = value;
        }
    }
    private Dictionary<string, ShopItemData> cashShopItemDBDic
        = new Dictionary<string, ShopItemData>();
}

public sealed class GameDataBase : SingletonGeneric<GameDataBase>
{
    /// <summary>
    /// Set to false when GenerateByteData starts and to true only after LoadData has succeeded.
    /// </summary>
    [HideInInspector]
    public bool loadDataState;
    [HideInInspector]
    public int localDatabaseVersion;
    [HideInInspector]
    public bool isResetGame;

    /// <summary>
    /// Lazily builds settings that point ES3 at Resources; assigning null makes the next get build
    /// a fresh instance.
    /// </summary>
    public ES3Settings ResourceSetting
    {
        get
        {
            if (resourceSetting == null)
            {
                resourceSetting = new ES3Settings();
                resourceSetting.location = ES3.Location.Resources;
            }

            return resourceSetting;
        }
        set
        {
            resourceSetting = value;
        }
    }
    private ES3Settings resourceSetting;

    public DataClass Data
    {
        get { return data; }
        set { data = value; }
    }
    private DataClass data = new DataClass();

    public readonly string housePath = "House/";
    public readonly string factoryPath = "Factory/";
    public readonly string petIconPath = "PetIcon/";
    public readonly string itemiconPath = "Icon/";
    public readonly string iconPath = "ItemIcons/";
    public readonly string factoryiconPath = "BuildIcons/";
    public readonly string skilliconPath = "skill/";
    public readonly string missionBgPath = "Mission/Bg/";
    public readonly string missionObjPath = "Mission/Model/";
    public readonly string mainBgPath = "Main/Bg/";

    private readonly int missionRewardAmount = 3;
    private readonly int dialogueCount = 10;

    private void Awake()
    {
        // Setting Instance in Awake makes the singleton reachable from the Start methods of
        // objects loaded with it.
        Instance = this;
    }

    void Start()
    {
        // The resolvers become the default for all later Deserialize calls, and they are tried in
        // the order listed here, with generated formatters first and primitive objects last.
        CompositeResolver.RegisterAndSetAsDefault(
                GeneratedResolver.Instance,
                MessagePack.Unity.UnityResolver.Instance,
                BuiltinResolver.Instance,
                PrimitiveObjectResolver.Instance);
    }

    protected override void OnDestroy()
    {
        // Stops the MEC coroutines tagged with this GameObject before the base singleton cleanup
        // runs.
        Timing.KillCoroutines(gameObject);
        base.OnDestroy();
    }

    private string GetDBString(string name)
    {
        return ES3.Load<string>(name, "db/db.bytes", ResourceSetting);
    }

    /// <summary>
    /// Coroutine that repeats LoadData once per frame until it succeeds, and only then sets
    /// loadDataState to true. If a file is permanently missing or corrupt, this loop never ends and
    /// logs an error every frame.
    /// </summary>
    public IEnumerator<float> GenerateByteData()
    {
        yield return Timing.WaitForOneFrame;

        // Clears the flag before any attempt is made, so a reload reports not ready until LoadData
        // succeeds again.
        loadDataState = false;

        while (true)
        {
            yield return Timing.WaitForOneFrame;

            if (LoadData())
            {
                loadDataState = true;
                break;
            }
            else
            {
                loadDataState = false;
            }
        }

        yield return 0f;
    }

    /// <summary>
    /// Any exception, such as a missing file or bad bytes, is logged and turns into false. Tables
    /// assigned before the failing call stay replaced, so a failed attempt can leave Data partly
    /// new until a later retry succeeds.
    /// </summary>
    private bool LoadData()
    {        
        try
        {
            Data.ResourceFactoryDicDB = MessagePackSerializer.Deserialize<Dictionary<int, Dictionary<int, ResourceFactory>>>(ES3.LoadRawBytes("db/00001.bytes", ResourceSetting));
            Data.HouseDicDB = MessagePackSerializer.Deserialize<Dictionary<int, baseModel>>(ES3.LoadRawBytes("db/00004.bytes", ResourceSetting));
            Data.FlowerDicDB = MessagePackSerializer.Deserialize<Dictionary<int, baseModel>>(ES3.LoadRawBytes("db/00005.bytes", ResourceSetting));
            Data.LightDecoDicDB = MessagePackSerializer.Deserialize<Dictionary<int, baseModel>>(ES3.LoadRawBytes("db/00006.bytes", ResourceSetting));
            Data.FurnitureDicDB = MessagePackSerializer.Deserialize<Dictionary<int, baseModel>>(ES3.LoadRawBytes("db/00007.bytes", ResourceSetting));
            Data.PlayerLevelDB = MessagePackSerializer.Deserialize<List<PlayerLevelInfo>>(ES3.LoadRawBytes("db/00010.bytes", ResourceSetting));
            Data.CharDicDB = MessagePackSerializer.Deserialize<Dictionary<int, CharDataNode>>(ES3.LoadRawBytes("db/00011.bytes", ResourceSetting));
            Data.MissionDB = MessagePackSerializer.Deserialize<Dictionary<string, MissionInfo>>(ES3.LoadRawBytes("db/00012.bytes", ResourceSetting));
            Data.AchiveDB = MessagePackSerializer.Deserialize<Dictionary<string, List<AchiveInfo>>>(ES3.LoadRawBytes("db/00013.bytes", ResourceSetting));
            Data.DialogueDB = MessagePackSerializer.Deserialize<Dictionary<string, List<string>>>(ES3.LoadRawBytes("db/00015.bytes", ResourceSetting));
            Data.DaliyRewardDB = MessagePackSerializer.Deserialize<List<DailyRewardInfo>>(ES3.LoadRawBytes("db/00016.bytes", ResourceSetting));
            Data.MissionCakeDB = MessagePackSerializer.Deserialize<Dictionary<string, MissionCakeNode>>(ES3.LoadRawBytes("db/00017.bytes", ResourceSetting));

            // Runs only after MissionCakeDB is assigned, because it iterates the freshly loaded
            // entries; a cake whose CakeModel is "M1" reads "db/M1.bytes".
            foreach (KeyValuePair<string, MissionCakeNode> missionCake in Data.MissionCakeDB)
            {
                Dictionary<int, List<BuildData>> tempBuildData
                = MessagePackSerializer.Deserialize<Dictionary<int, List<BuildData>>>(ES3.LoadRawBytes("db/" + missionCake.Value.CakeModel + ".bytes", ResourceSetting));

                missionCake.Value.BuildData = tempBuildData;
            }

            Data.MainCakeLevelDB = MessagePackSerializer.Deserialize<List<MainCakeLevelData>>(ES3.LoadRawBytes("db/00018.bytes", ResourceSetting));
            Data.SkillDicDB = MessagePackSerializer.Deserialize<Dictionary<int, Dictionary<string, SkillDataBase>>>(ES3.LoadRawBytes("db/00020.bytes", ResourceSetting));
            Data.SkillOptionDicDB = MessagePackSerializer.Deserialize<Dictionary<string, SkillOptionBase>>(ES3.LoadRawBytes("db/00021.bytes", ResourceSetting));
            Data.CashShopItemDBDic = MessagePackSerializer.Deserialize<Dictionary<string, ShopItemData>>(ES3.LoadRawBytes("db/00023.bytes", ResourceSetting));
            Data.MainCakeDB = MessagePackSerializer.Deserialize<Dictionary<string, MainCakeData>>(ES3.LoadRawBytes("db/00024.bytes", ResourceSetting));

            // Each main cake needs its own build file; for a UID of "A1" the path is
            // "db/SaveLevel_A1.bytes", and a missing one fails the whole load.
            foreach (KeyValuePair<string, MainCakeData> mainCake in Data.MainCakeDB)
            {
                Dictionary<int, List<BuildData>> tempBuildData
                = MessagePackSerializer.Deserialize<Dictionary<int, List<BuildData>>>(ES3.LoadRawBytes("db/SaveLevel_" + mainCake.Value.UID + ".bytes", ResourceSetting));

                mainCake.Value.BuildData = tempBuildData;
            }

            // Writes through the field, which is the same object the Data property returns.
            data.MainCakeDBKeys = Data.MainCakeDB.Keys.ToList();

            return true;

            }
            catch (Exception e)
            {
                Debug.LogError("Data Load Error " + e.ToString());
                return false;
            }
    }

    public void ClearData()
    {
        // Swaps in a new empty DataClass and leaves loadDataState unchanged.
        Data = null;
        Data = new DataClass();
    }

    #region ====== call firebase method ======

    /// <summary>
    /// Passes the snapshot's raw JSON to the callback, or an empty string when no snapshot comes
    /// back; a null callback is simply not called.
    /// </summary>
    public void GetDB(string path, Action<string> callBack)
    {
        Timing.RunCoroutine(FirebaseManager.Instance.GetGameData(false,
            path, (data) =>
            {
                if (data != null)
                {
                    if (callBack != null)
                    {
                        callBack(data.GetRawJsonValue());
                    }
                }
                else if (callBack != null)
                {
                    callBack("");
                }
            }));
    }

    #endregion

    /// <summary>
    /// Reads the DataLength field of the Count node; when no data comes back, the callback is never
    /// called.
    /// </summary>
    public void GetStorageUnlockCount(Action<int> callback)
    {
        FirebaseManager.Instance.GetGameData("System/StorageUnlock", "Count", (data =>
        {
            if (data != null)
            {
                int count = JSON.Parse(data.GetRawJsonValue())["DataLength"].AsInt;

                if (callback != null)
                {
                    callback(count);
                }
            }
        }));
    }

    /// <summary>
    /// The count is the number of children in the parsed JSON. Turning off the indicator is queued
    /// onto the Unity main thread, while the callback runs directly inside this lambda; with no
    /// data, neither happens.
    /// </summary>
    public void GetResourceBuildCount(string uid, Action<int> callback)
    {
        FirebaseManager.Instance.GetGameData("Build/SourceFactory", uid, (data =>
        {
            if (data != null)
            {
                int count = JSON.Parse(data.GetRawJsonValue()).Count;

                UnityMainThreadDispatcher.Instance.Enqueue(() =>
                {
                    FirebaseManager.Instance.EnableIndicator(false);
                });

                if (callback != null)
                {
                    callback(count);
                }
            }
        }));
    }

    /// <summary>
    /// English, Korean, Japanese and Chinese map to EN, KR, JP and CN, and any other language
    /// returns an empty string. An unknown category or uid throws KeyNotFoundException.
    /// </summary>
    public string GetActiveSkillName(int skillCategory, string uid)
    {
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            return Data.SkillDicDB[skillCategory][uid].Name["EN"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            return Data.SkillDicDB[skillCategory][uid].Name["KR"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            return Data.SkillDicDB[skillCategory][uid].Name["JP"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            return Data.SkillDicDB[skillCategory][uid].Name["CN"];
        }

        return "";
    }

    /// <summary>
    /// Takes two lookups: the skill's SkillType selects the SkillOptionDicDB entry whose Des holds
    /// the localized text.
    /// </summary>
    public string GetActiveSkillDes(int skillCategory, string uid)
    {
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            return Data.SkillOptionDicDB[Data.SkillDicDB[skillCategory][uid].SkillType].Des["EN"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            return Data.SkillOptionDicDB[Data.SkillDicDB[skillCategory][uid].SkillType].Des["KR"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            return Data.SkillOptionDicDB[Data.SkillDicDB[skillCategory][uid].SkillType].Des["JP"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            return Data.SkillOptionDicDB[Data.SkillDicDB[skillCategory][uid].SkillType].Des["CN"];
        }

        return "";
    }

    public string GetCashShopName(string uid)
    {
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            return Data.CashShopItemDBDic[uid].ItemName["EN"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            return Data.CashShopItemDBDic[uid].ItemName["KR"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            return Data.CashShopItemDBDic[uid].ItemName["JP"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            return Data.CashShopItemDBDic[uid].ItemName["CN"];

        }

        return "";
    }

    /// <summary>
    /// Main cake names use the keys MissionName_E, MissionName_K, MissionName_JP and MissionName_CN
    /// rather than the short codes.
    /// </summary>
    public string GetMainCakeName(string uid)
    {
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            return Data.MainCakeDB[uid].MainCakeName["MissionName_E"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            return Data.MainCakeDB[uid].MainCakeName["MissionName_K"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            return Data.MainCakeDB[uid].MainCakeName["MissionName_JP"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            return Data.MainCakeDB[uid].MainCakeName["MissionName_CN"];

        }

        return "";
    }

    public string GetMissionCakeName(string uid)
    {
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            return Data.MissionCakeDB[uid].MissionName["EN"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            return Data.MissionCakeDB[uid].MissionName["KR"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            return Data.MissionCakeDB[uid].MissionName["JP"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            return Data.MissionCakeDB[uid].MissionName["CN"];

        }

        return "";
    }

    /// <summary>
    /// Reads the name from inner id 0, so the factory must have an id 0 entry.
    /// </summary>
    public string GetResourceFactoryName(int uid)
    {
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            return Data.ResourceFactoryDicDB[uid][0].Name["EN"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            return Data.ResourceFactoryDicDB[uid][0].Name["KR"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            return Data.ResourceFactoryDicDB[uid][0].Name["JP"];

        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            return Data.ResourceFactoryDicDB[uid][0].Name["CN"];

        }

        return "";
    }

    public string GetCreateFactoryName(int uid)
    {
        return "";
    }
    public string GetCharName(int uid)
    {
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            return Data.CharDicDB[uid].charName["EN"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            return Data.CharDicDB[uid].charName["KR"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            return Data.CharDicDB[uid].charName["JP"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            return Data.CharDicDB[uid].charName["CN"];
        }

        return "";
    }
    /// <summary>
    /// The Korean description is stored under the unsuffixed key Description; the other languages
    /// use suffixed keys.
    /// </summary>
    public string GetCharDes(int uid)
    {
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            return Data.CharDicDB[uid].description["Description_EN"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            return Data.CharDicDB[uid].description["Description"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            return Data.CharDicDB[uid].description["Description_JP"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            return Data.CharDicDB[uid].description["Description_CN"];
        }

        return "";
    }
    public string GetHouseName(int uid)
    {
        return GetBuildName(Data.HouseDicDB[uid].Name);
    }

    public string GetFlowerName(int uid)
    {
        return GetBuildName(Data.FlowerDicDB[uid].Name);
    }

    public string GetLightName(int uid)
    {
        return GetBuildName(Data.LightDecoDicDB[uid].Name);
    }

    public string GetFurnitureName(int uid)
    {
        return GetBuildName(Data.FurnitureDicDB[uid].Name);
    }

    /// <summary>
    /// Shared by the house, flower, light and furniture getters, which differ only in which table
    /// supplies the name dictionary.
    /// </summary>
    private string GetBuildName(Dictionary<string, string> name)
    {
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            return name["EN"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            return name["KR"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            return name["JP"];
        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            return name["CN"];
        }

        return "";
    }

    #region ====== get factorytype ======
    /// <summary>
    /// 0 resource factory type 
    /// 1 buildcreate type
    /// -1 null
    /// </summary>
    public int GetCreateFactoryType(int uid)
    {
        if (!Data.CreateFactoryDicDB.ContainsKey(uid))
        {
            return -1;
        }
        else
        {
            // The key check covers only the outer uid; an entry that has no inner id 0 throws
            // KeyNotFoundException.
            return Data.CreateFactoryDicDB[uid][0].CreateType;
        }
    }
    #endregion
    #region ====== res factory upgrade data ======
    /// <summary>
    /// Every getter in this region defaults to inner id 0 and returns the table value as stored;
    /// LevelUpPrice and GenMul are strings.
    /// </summary>
    public string GetResourceFactoryLevelUpPrice(int uid, int id = 0)
    {
        return Data.ResourceFactoryDicDB[uid][id].LevelUpPrice;
    }
    public int GetResourceFactoryEvoLevel(int uid, int id = 0)
    {
        return Data.ResourceFactoryDicDB[uid][id].Evolution;
    }

    public string GetResourceFactoryGenHeartMul(int uid, int id = 0)
    {
        return Data.ResourceFactoryDicDB[uid][id].GenMul;
    }

    public float GetResourceFactoryProMul(int uid, int id = 0)
    {
        return Data.ResourceFactoryDicDB[uid][id].ProMul;
    }

    public float GetResourceFactoryPriceRatio(int uid, int id = 0)
    {
        return Data.ResourceFactoryDicDB[uid][id].LevelUpPriceRatio;
    }

    public Sprite GetResourceFactoryIcon(int uid, int id = 0)
    {
        return null;
    }
    #endregion
    #region =========== BUILD VOLUM ===========

    public int GetBuildVolum(int uid, int type)
    {
        return 0;
    }

    #endregion

    #region =========== Cake Build DB SET ===========

    /// <summary>
    /// Builds the record, attaches it to the build when one is given, then files it under its cake
    /// and level. For example, cakeUID "C1" with level 3 appends to the level 3 list of cake C1.
    /// </summary>
    public void CakeBuildSetBuildData(string cakeUID, int uid, int id, int type, BaseBuild build, BuildObject pos, int level)
    {
        BuildData tempBuildData = new BuildData
        {
            UID = uid,
            Id = id,
            Level = level,
            CreateType = type
        };

        if (build != null)
        {
            build.BuildData = tempBuildData;
        }

        CakeBuildAdd(cakeUID, uid, type, tempBuildData, level, pos);
    }

    /// <summary>
    /// An unknown cakeUID returns without doing anything. The cake's BuildData must already exist,
    /// as LoadData leaves it, and the list for a level is created on its first use.
    /// </summary>
    public void CakeBuildAdd(string cakeUID, int uid, int type, BuildData buildData, int levelData, BuildObject posData)
    {
        if (!Data.MainCakeDB.ContainsKey(cakeUID))
        {
            return;
        }

        if (!Data.MainCakeDB[cakeUID].BuildData.ContainsKey(levelData))
        {
            Data.MainCakeDB[cakeUID].BuildData.Add(levelData, new List<BuildData>());
        }
        // Overwrites CreateType and position on the record being added, so these parameters win
        // over any values already set on it.
        buildData.CreateType = type;
        buildData.buildPosition = posData;
        Data.MainCakeDB[cakeUID].BuildData[levelData].Add(buildData);

    }

    #endregion
}
