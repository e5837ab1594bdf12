// The game's reward_Type values of rewardInfo (the payouts in MissionCakeNodeUI and PlayerDataManager use the same numbers).
public static class MissionRewardType
{
    public const int Type_Heart = 6;
    public const int Type_Gem = 7;
    public const int Type_Buff = 8;
}
