/*
 * Serializable record of a player's experience, volume, pending reward and pet amount; every field
 * starts at zero.
 */
using Firebase.Database;
using MEC;
using System;
using UnityEngine;

[System.Serializable]
[MessagePack.MessagePackObject(true)]
public class PlayerLevelInfo {
    public int exp = 0;
    public int volume = 0;

    public int rewardUID = 0;
    public int rewardType = 0;
    public int rewardAmount = 0;

    public int petAmount = 0;
}
