/*
 * Holds one stored item's ids, type, creation category and amount, and notifies a listener through
 * changeAmountCallBack when the amount is assigned.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerStorageData {
    /// <summary>
    /// Callback and UI link are excluded from serialization and are null after deserializing.
    /// </summary>
    [NonSerialized]
    public Action changeAmountCallBack;
    [NonSerialized]
    public StorageItemUI attachObj;
    private int uid;
    public int Uid { get { return uid; } set { uid = value; } }
    private int id;
    public int Id { get { return id; } set { id = value; } }
    private int amount;
    /// <summary>
    /// Fires on every assignment, even of an unchanged value; StrAmount does the same.
    /// </summary>
    public int Amount { get { return amount; } set { amount = value; changeAmountCallBack?.Invoke(); } }

    private string strAmount;
    public string StrAmount { get { return strAmount; } set { strAmount = value; changeAmountCallBack?.Invoke(); } }

    private int type;
    public int Type { get { return type; } set { type = value; } }
    private int createCategory;
    public int CreateCategory { get { return createCategory; } set { createCategory = value; } }
}
