/*
 * Holds one character's data record, serialized by MessagePack with member names as keys; name and
 * description are string-keyed dictionaries.
 */
using MessagePack;
using System;
using System.Collections.Generic;

[Serializable, MessagePackObject(true)]
public class CharDataNode
{
    public Dictionary<string, string> charName = new Dictionary<string, string>();
    public Dictionary<string, string> description = new Dictionary<string, string>();
    public int uid;
    public int unlockLevel;
    public string cakeNum;
    public int sell;
    public string iconImage;
    public string modelObj;
    public int price_type;
    public string shopPrice;
    public int pet_effect_type;
    public float pet_effect_amount;
}
