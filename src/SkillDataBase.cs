/*
 * Skill definition record holding cooldowns, unlock and level-up requirements, effect values and
 * display data; MessagePack keys each public member by its name. Prices are kept as strings and
 * cooldowns as floats.
 */
using System.Collections.Generic;

[System.Serializable]
[MessagePack.MessagePackObject(true)]
public class SkillDataBase {
    public int Category { get; set; }
    public string UID { get; set; }
    public int Ad { get; set; }
    public int UseType { get; set; }
    public float CoolTime { get; set; }
    public float ActiveCoolTime { get; set; }
    public int UnlockLevel { get; set; }
    public string Skill_Icon { get; set; }
    public int EffectValue { get; set; }
    public int LevelUpEffectUp { get; set; }
    public int MaxLevel { get; set; }
    public int NeedItemUID { get; set; }
    public int NeedItemType { get; set; }
    public int NeedItemAmount { get; set; }
    public string UnlockPrice { get; set; }
    public string LevelPriceUp { get; set; }
    public Dictionary<string, string> Name {
        get {
            return name;
        }
        set {
            name = value;
        }
    }

    /// <summary>
    /// Starts empty, so Name is non-null until null is assigned.
    /// </summary>
    private Dictionary<string, string> name = new Dictionary<string, string>();
    public string SkillType { get; set; }
}
