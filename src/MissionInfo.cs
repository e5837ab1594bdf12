/*
 * Mission record that extends MissionAchBase with a level. Its constants name the Type_Mission
 * codes 1 to 13 used by the mission and achievement data.
 */
using System;
using MessagePack;
using UnityEngine;

[Serializable]
[MessagePackObject(true)]
public class MissionInfo : MissionAchBase
{
    // Type_Mission values of the mission and achievement tables (-1 marks mail).
    public const int GetCake_Ea = 1;
    public const int MainCakeLevel = 2;
    public const int AllFactoryLevelMission = 3;
    public const int UseSKill = 4;
    public const int OpenMiniCake = 5;
    public const int NewSkinOpen = 6;
    public const int BuyPet = 7;
    public const int FactoryLevelMission = 8;
    public const int PictureMission = 9;
    public const int PictureMain = 10;
    public const int AdsCount = 11;
    public const int InventoryAchMission = 12;
    public const int PetAchMission = 13;

    /// <summary>
    /// Level adds no behaviour; unlike AchiveInfo, this class keeps both progress hooks at their
    /// base defaults.
    /// </summary>
    int level;

    public int Level
    {
        get
        {
            return level;
        }

        set
        {
            level = value;
        }
    }
}
