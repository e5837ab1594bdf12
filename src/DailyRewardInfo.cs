/*
 * Reward data for one day, pairing a day number with its rewardInfo list, serialized by
 * MessagePack with member names as keys.
 */
using System;
using System.Collections.Generic;
using MessagePack;

[Serializable]
[MessagePackObject(true)]
public class DailyRewardInfo
{
    private int day;

    public int Day
    {
        get
        {
            return day;
        }
        set
        {
            day = value;
        }
    }

    public List<rewardInfo> RewardList
    {
        get
        {
            return rewardList;
        }
        set
        {
            rewardList = value;
        }
    }

    /// <summary>
    /// Starts as an empty list so a new instance never begins with null, though the setter can
    /// still assign null.
    /// </summary>
    private List<rewardInfo> rewardList = new List<rewardInfo>();
}
