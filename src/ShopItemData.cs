/*
 * Shop item definition record with ids, product and shop type values, a string-to-string name map,
 * icon, amount, cooldown and a price kept as text.
 */
using System.Collections.Generic;

[System.Serializable]
[MessagePack.MessagePackObject(true)]
public class ShopItemData {
    public string UID { get; set; }
    public string InAPPID { get; set; }
    public int ProductType { get; set; }
    public int Ad { get; set; }
    public int ShopType { get; set; }
    public Dictionary<string, string> ItemName {
        get {
            return itemName;
        }
        set {
            itemName = value;
        }
    }
    /// <summary>
    /// Starts empty, so ItemName is non-null until null is assigned.
    /// </summary>
    private Dictionary<string, string> itemName = new Dictionary<string, string>();
    public string Icon { get; set; }
    public int Amount { get; set; }
    public int CoolTime { get; set; }
    public string Price { get; set; }
}
