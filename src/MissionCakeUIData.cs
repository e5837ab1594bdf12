/*
 * Row data handed to each mission cake cell by the scroll view.
 */
using UnityEngine;
using UnityEngine.Events;

public class MissionCakeUIData
{
    public string missionUID;
    public bool   isGetRewardMission;
}
