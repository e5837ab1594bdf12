/*
 * One storage unlock entry: amount, required level and price, each a plain property over a private
 * field, all defaulting to 0; MessagePack keys them by property name.
 */
using System;

[Serializable]
[MessagePack.MessagePackObject(true)]
public class StorageUnlock {
    private int amount;
    public int Amount {
        get {
            return amount;
        }
        set {
            amount = value;
        }
    }

    private int unlockLevel;
    public int UnlockLevel {
        get {
            return unlockLevel;
        }
        set {
            unlockLevel = value;
        }
    }

    private int unlockPrice;
    public int UnlockPrice {
        get {
            return unlockPrice;
        }
        set {
            unlockPrice = value;
        }
    }
}
