/*
 * Skill option record: an id, a type number and a string-to-string description map that starts
 * empty rather than null.
 */
using System.Collections.Generic;

[System.Serializable]
[MessagePack.MessagePackObject(true)]
public class SkillOptionBase {
    public string UID { get; set; }
    public int Type { get; set; }
    public Dictionary<string, string> Des {
        get {
            return des;
        }
        set {
            des = value;
        }
    }

    private Dictionary<string, string> des = new Dictionary<string, string>();
}
