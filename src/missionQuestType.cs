using System;
using MessagePack;
using UnityEngine;

// 미션 카운트를 위한 요소 현재는 이것만 사용
[Serializable]
[MessagePackObject(true)]
public class missionQuestType
{
    /// <summary>
    /// Read through GetMissionType and GetMissionCount; serialized by member name.
    /// </summary>
    public int missionType;
    public int missionAmount;

    public int GetMissionType()
    {
        return missionType;
    }

    public int GetMissionCount()
    {
        return missionAmount;
    }
}
