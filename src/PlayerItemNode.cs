/*
 * MessagePack-serialized inventory item record keyed by property name, holding the game code ID,
 * inventory UID, display names, icon, storage category, item type, sell price and GetExp.
 */
using MessagePack;

 [System.Serializable]
[MessagePackObject(keyAsPropertyName: true)]
public class PlayerItemNode
{
    //GameCode
    public int ID { get; set; }

    //UserInventoryUID
    public int UID { get; set; }

    //ItemName
    public string ItemName { get; set; }

    //ItemName
    public string ItemName_EN { get;  set; }

    //ItemIcon
    public string ItemIcon { get; set; }

    //StorageCategory
    public int StorageCategory { get; set; }

    //ItemType
    public int ItemType { get; set; }

    //Price
    public int SellPrice { get; set; }

    public int GetExp { get; set; }
}
