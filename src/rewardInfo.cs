// The game's reward entry (type and amount), kept in the tables, the mail and the JSON save by field name.
using System;
using MessagePack;

[Serializable]
[MessagePackObject(true)]
public struct rewardInfo
{
    public int reward_Type;
    public string reward_Amount;
}
