// The game's own enums, missing from the scripts, written from their users.

// Cast to int as the key of GameManager.buffList and PlayerDataManager.ActiveSkill's skillType.
public enum SkillOption
{
    GetHeart,
    GenIncreaseHeart,
    GenSpeedIncreaseHeart
}

public enum MissionState
{
    Empty,
    Play,
    Clear,
    RewardGet
}

public enum StorageCategory
{
    House,
    Furniture,
    LandScape,
    LightDeco
}

public enum StorageItemType
{
    Cake,
    Mission
}

public enum NavMoveType
{
    Move,
    Anim
}

public enum UIType
{
    None,
    UISetActive,
    Fade,
    AnimationName
}

public enum AudioSE
{
    Normal,
    Complete,
    Close
}

// Any value other than Gold and Gem shows the resource named by PlayerResourceText.resourcesUID.
public enum ResourceType
{
    Gold,
    Gem,
    Other
}

// The base menu's tabs (GameManager's menu options).
public enum MenuCategory
{
    CakeLevel,
    Resource,
    Skill,
    Shop,
    Pet
}

public enum Dir
{
}

public enum LaboCategory
{
}

public enum Language
{
}

public enum HelpBoxType
{
    None,
    Warning
}

public enum FacebookLoginState
{
}

public enum CreateStack
{
}
