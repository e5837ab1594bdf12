/*
 * Holds one player's saved state: currency, level, experience, timers, season identifiers, and
 * many keyed collections (characters, buildings, missions, achievements, shop and skill data,
 * unlocked regions). Scalar values sit in private fields behind public properties, and the
 * experience, gem and mission-time setters clamp negatives to zero. Every collection starts empty
 * on construction, so a fresh player can add entries without null checks.
 */
using System.Collections.Generic;
using UnityEngine;
using MessagePack;

/// <summary>
/// With MessagePackObject(true), each public member is stored under its own name as the key, so
/// renaming a property or public field changes the stored key and older saves no longer fill it.
/// </summary>
[System.Serializable]
[MessagePackObject(true)]
public sealed class PlayerData
{
  /// <summary>
  /// Starting values for a new player: money 100 (kept as text), 200 gems, level 1. Name, save time
  /// and current cake UID are not set here, so they stay null until assigned.
  /// </summary>
  public PlayerData()
    {
        // Money is a string, so unlike gems it has no clamp and takes any text.
        PlayerMoney = "100";
        PlayerGem = 200;
        PlayerLevel = 1;
        PlayerCakeLevel = 0;
        PlayerExp = 0;
        StorageUnlockLevel = 0;
    }

    /// <summary>
    /// The value is stored first and then raised to zero if negative; assigning -5 leaves PlayerExp
    /// at 0.
    /// </summary>
    public int PlayerExp
    {
        get { return playerExp; }
        set
        {
            playerExp = value;
            if (playerExp < 0)
                playerExp = 0;
        }
    }
    public string PlayerMoney
    {
        get { return playerMoney; }
        set { playerMoney = value; }
    }
    /// <summary>
    /// Uses the same clamp as experience, so spending more gems than the player holds results in 0,
    /// not a negative balance.
    /// </summary>
    public int PlayerGem
    {
        get { return playerGem; }
        set { playerGem = value;
            if (playerGem < 0)
                playerGem = 0;
        }
    }

    public int PlayerLevel
    {
        get { return playerLevel; }
        set { playerLevel = value; }
    }
    public string PlayerName
    {
        get { return playerName; }
        set { playerName = value; }
    }

    public int PlayerUID
    {
        get { return playerUID; }
        set { playerUID = value; }
    }


    public int StorageUnlockLevel
    {
        get { return storageUnlockLevel; }
        set { storageUnlockLevel = value; }
    }

    public string SaveTime
    {
        get { return playerSaveTime; }
        set { playerSaveTime = value; }
    }

    /// <summary>
    /// Negative float times are stored as 0; positive fractions are kept unchanged.
    /// </summary>
    public float MissionTime
    {
        get { return missionTime; }
        set { missionTime = value;
            if (missionTime < 0)
                missionTime = 0;
        }
    }
    

    public int PlayerCakeLevel
    {
        get { return playerCakeLevel; }
        set { playerCakeLevel = value; }
    }

    public int PlayerAdViewCount
    {
        get { return playerAdViewCount; }
        set { playerAdViewCount = value; }
    }

    public string CurrentCakeUID
    {
        get { return currentCakeUID; }
        set { currentCakeUID = value; }
    }
    public int PlayerSkinAmount
    {
        get { return playerSkinAmount; }
        set { playerSkinAmount = value; }
    }
    
    //캐릭터 데이터/ 스킨관련 고유 번호
    public Better.Dictionary<int, CharactersData> playerCharacterDic = new Better.Dictionary<int, CharactersData>();
    
    //단순 카운트 수량과 해당되는  UID, Level로 나누어서 갯수 확인가능
    public Better.Dictionary<string, Better.Dictionary<int, List<BuildData>>> playerBuildDic = 
        new Better.Dictionary<string, Better.Dictionary<int, List<BuildData>>>();
   

    //미션 데이터 고유 번호/
    public Better.Dictionary<string, MissionInfo> playerMission = new Better.Dictionary<string, MissionInfo>();

    //업적 데이터 고유 번호
    public Better.Dictionary<string, AchiveInfo> playerAchive = new Better.Dictionary<string, AchiveInfo>();

    //시즌별 메인 케이크 데이터
    public Better.Dictionary<string, CakeMainData> playerMainCakeData = new Better.Dictionary<string, CakeMainData>();

    // 시즌 미션 데이터
    public Better.Dictionary<string, CakeMissionData> playerCakeMission = new Better.Dictionary<string, CakeMissionData>();
    // 문구 및 우편 
    public Better.Dictionary<string, MissionAchBase> playerMessage = new Better.Dictionary<string, MissionAchBase>();
    
    //플레이어 스킬 효과 리스트
    public Better.Dictionary<string, PlayerSkillState> playerSkill = new Better.Dictionary<string, PlayerSkillState>();
    
    //플레이어 건물 스킨 관련
    public Better.Dictionary<string, string> playerResources = new Better.Dictionary<string, string>();
    /// <summary>
    /// Two levels of integer keys lead to a SkinCount entry.
    /// </summary>
    public Better.Dictionary<int, Better.Dictionary<int, SkinCount>> playerBuildSkin = new Better.Dictionary<int, Better.Dictionary<int, SkinCount>>();

    //상점 구매 관련 데이터
    public Better.Dictionary<string, PlayerShopItem> playerShopItem = new Better.Dictionary<string, PlayerShopItem>();
    /// <summary>
    /// Keyed by string, this holds one bool flag per package.
    /// </summary>
    public Better.Dictionary<string, bool> playerPackageItem = new Better.Dictionary<string, bool>();

    //주머니 효과 데이터
    public Better.Dictionary<int, List<PlayerStorageData>> playerStorageDic = new Better.Dictionary<int, List<PlayerStorageData>>();
    
    //지역 잠금해제 관련
    public List<int> unlockRegionList = new List<int>();




    /// <summary>
    /// These backing fields are private, so MessagePack reaches their values only through the
    /// public properties above, which means the setter clamps also run when a save is loaded.
    /// </summary>
    private int playerExp;
    private string playerMoney;
    private int playerGem;
    private int playerLevel;
   

    private int playerUID;

    private int playerCakeLevel;

    private string playerName;

    private int storageUnlockLevel;

    private string playerSaveTime;

    private float missionTime;

    private int playerAdViewCount;

    //현재 시즌 정보(시즌 초기화 및 데이터 저장용)
    private string currentCakeUID;

    //현재 시즌 보유 스킨 갯수

    private int playerSkinAmount;

}
