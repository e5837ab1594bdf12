/*
 * Data-only record for a mission cake, serialized by MessagePack with property names as keys. It
 * carries a uid, unlock level, per-language names, a vote end time, rewards, model and background
 * names, and BuildData lists grouped under int keys. Every property is a plain get and set over
 * its field.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using MessagePack;

[MessagePackObject(true)]
[Serializable]
public class MissionCakeNode
{
    string uid;
    // 미션 케이크 고유 번호

    int unlockLevel;
    // 레벨

    Dictionary<string, string> missionName = new Dictionary<string, string>();
    // 이름

    string voteEndTime;
    // 투표 종료 시간

    List<rewardInfo> rewardList = new List<rewardInfo>();
    // 보상

    string cakeModel;
    // 케이크 모델

    string cakeBg;
    // 배경


    Dictionary<int, List<BuildData>> buildData = new Dictionary<int, List<BuildData>>();

    public string Uid
    {
        get
        {
            return uid;
        }

        set
        {
            uid = value;
        }
    }

    /// <summary>
    /// Keyed by language, like MissionAchBase.TitleDic, but this class has no lookup helper, so
    /// callers read the keys directly.
    /// </summary>
    public Dictionary<string, string> MissionName
    {
        get
        {
            return missionName;
        }

        set
        {
            missionName = value;
        }
    }

    public string CakeModel
    {
        get
        {
            return cakeModel;
        }

        set
        {
            cakeModel = value;
        }
    }

    public string CakeBg
    {
        get
        {
            return cakeBg;
        }

        set
        {
            cakeBg = value;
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
    /// Stored as an unparsed string.
    /// </summary>
    public string VoteEndTime
    {
        get
        {
            return voteEndTime;
        }

        set
        {
            voteEndTime = value;
        }
    }

    public int UnlockLevel
    {
        get
        {
            return unlockLevel;
        }

        set
        {
            unlockLevel = value;
        }
    }

    /// <summary>
    /// Each collection starts empty, yet assigning through any collection property replaces the
    /// whole instance and accepts null.
    /// </summary>
    public Dictionary<int, List<BuildData>> BuildData
    {
        get
        {
            return buildData;
        }

        set
        {
            buildData = value;
        }
    }
}
