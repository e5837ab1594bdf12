/*
 * Describes one main cake for MessagePack and Unity serialization, keyed by property name:
 * identifiers, unlock level, model and background names, per-language names, and lists of build
 * data under integer keys.
 */
using System.Collections.Generic;
using MessagePack;

[System.Serializable]
[MessagePackObject(keyAsPropertyName: true)]
public class MainCakeData
{
    public Dictionary<string, string> MainCakeName = new Dictionary<string, string>();

    public string UID { get; set; }
    public int IndexID { get; set; }
    public int UnlockLevel { get; set; }

    public string CakeModel { get; set; }
    public string CakeBg { get; set; }

    public Dictionary<int, List<BuildData>> BuildData
    {
        get => buildData;
        set => buildData = value;
    }

    private Dictionary<int, List<BuildData>> buildData = new Dictionary<int, List<BuildData>>();
}
