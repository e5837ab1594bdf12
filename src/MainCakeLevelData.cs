/*
 * Serializable per-level cake record: level, price kept as text, and a trigger type and number.
 */
using System;
using MessagePack;
using UnityEngine;

[Serializable]
[MessagePackObject(true)]
public class MainCakeLevelData
{
    public int level;
    public string price;

    public int triggerType;
    public int triggerNum;
}
