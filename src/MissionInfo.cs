using System;
using MessagePack;
using UnityEngine;

/// <summary>
/// Keys are stored by member name, so renaming level changes saved data.
/// </summary>
[Serializable]
[MessagePackObject(true)]
public class MissionInfo : MissionAchBase
{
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
