/*
 * Quest definition record: id, level range, type fields, amount, rewards and clear state, each a
 * property over a private field. MessagePack keys public members by name, so the property names
 * form the serialized keys.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
[MessagePack.MessagePackObject(true)]
public class QuestNode {
    private string uID;
    private int minLevel;
    private int maxLevel;
    private int type_DB;
    private int type_UID;
    private int type_quest;
    private int type_amount;

    public string UID { get { return uID; } set { uID = value; } }
    public int MinLevel { get { return minLevel; } set { minLevel = value; } }
    public int MaxLevel { get { return maxLevel; } set { maxLevel = value; } }
    public int Type_DB { get { return type_DB; } set { type_DB = value; } }
    public int Type_UID { get { return type_UID; } set { type_UID = value; } }
    public int Type_quest { get { return type_quest; } set { type_quest = value; } }
    public int Type_amount { get { return type_amount; } set { type_amount = value; } }
    /// <summary>
    /// Starts as an empty list, so a new node's RewardList is never null unless null is assigned.
    /// </summary>
    private List<rewardInfo> rewardList = new List<rewardInfo>();
    public List<rewardInfo> RewardList { get { return rewardList; } set { rewardList = value; } }
    private int isClear;
    public int IsClear { get { return isClear; } set { isClear = value; } }
}
