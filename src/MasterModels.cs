/*
 * Defines master-data rows as MessagePack objects keyed by property name, so the serialized keys
 * follow the property names. baseModel carries the shared fields, and ResourceFactory and
 * CreateFactory extend it with their own pricing and production values. CreateSource stands alone
 * and holds only a type, a count and an id.
 */
using System.Collections.Generic;
using MessagePack;

[System.Serializable]
[MessagePackObject(true)]
public class baseModel
{
    public int ID { get; set; }

    public int UID { get; set; }

    public int CreateCategory { get; set; }

    public int SkinCategory { get; set; }

    public int UnlockLevel { get; set; }

    public string IconImage { get; set; }

    public string ModelObj { get; set; }

    public int MakePrice { get; set; }

    public Dictionary<string, string> Name
    {
        get { return name; }
        set { name = value; }
    }

    /// <summary>
    /// Starts as an empty dictionary, so Name is non-null until a null is assigned to it.
    /// </summary>
    private Dictionary<string, string> name = new Dictionary<string, string>();
}

[System.Serializable]
[MessagePackObject(true)]
public class ResourceFactory : baseModel
{
    public int GenTime { get; set; }

    public string CakeUID { get; set; }

    public string Produce { get; set; }

    /// <summary>
    /// A string here, while CreateFactory's LevelUpPrice is an int; the two classes declare it
    /// separately rather than sharing it through baseModel.
    /// </summary>
    public string LevelUpPrice { get; set; }

    public float LevelUpPriceRatio { get; set; }

    public string GenMul { get; set; }

    public int Evolution { get; set; }

    public float ProMul { get; set; }
}

[System.Serializable]
[MessagePackObject(true)]
public class CreateSource
{
    public int Source_Type { get; set; }

    public int Source_Count { get; set; }

    public int Source_ID { get; set; }
}

[System.Serializable]
[MessagePackObject(true)]
public class CreateFactory : baseModel
{
    public int ShopPrice { get; set; }
    public int LevelUpPrice { get; set; }
    public int CreateType { get; set; }
}
