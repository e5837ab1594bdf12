/*
 * A BaseButton that only adds a storage category field.
 */
using UnityEngine.UI;
using UnityEngine;

public class StorageButtonToggle : BaseButton
{
    public StorageCategory ownCategory;
}
