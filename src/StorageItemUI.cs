/*
 * Represents one slot in a storage list and, together with LaboButtonToggle, shares the BaseButton
 * click handling. A StorageItemUI is bound to a PlayerStorageData entry; the entry calls
 * ChangeAmount back whenever its amount changes, so the displayed count stays in step with it. The
 * item's localized name is looked up from GameDataBase by DBType, or by storage category when
 * DBType is 0, and again whenever the language changes. Batch creates a build object from the
 * database model for the item's category and passes it to CakeEdit and the camera; SelectOK later
 * records that same object against the main cake. StorageItem groups storage entries and their
 * game objects under one category.
 */
using Firebase.Database;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static PlayerDataManager;
using Assets.SimpleLocalization;


#region StorageUI

[System.Serializable]
public class StorageItemUI : BaseButton
{
    [SerializeField]
    private StorageItemType storageType;

    public Image iconImage;
    public Text itemAmount;

    public CanvasGropuFadeEvent batchButtonFade;  // 일괄 배치 버튼  
    public Button missionBatchButton; // 미션 일괄 배치 버튼
    private bool isSelect;

    private int uid;
    public int UID { get { return uid; } set { uid = value; } }

    private int id;
    public int ID { get { return id; } set { id = value; } }

    private int dbType;
    public int DBType { get { return dbType; } set { dbType = value; } }

    private int amount;
    public int Amount
    {
        get { return amount; }
        set
        {
            amount = value;
            // Clamps to the range 1 to the game's maximum item amount, so 0 or a negative value
            // shows 1, and the label is always updated.
            if (amount <= 0)
            {
                amount = 1;
            }
            else if (amount > SingletonGeneric<GameManager>.Instance.GetMaxItemAmount())
            {
                amount = SingletonGeneric<GameManager>.Instance.GetMaxItemAmount();
            }
            itemAmount.text = amount.ToString();
        }
    }
    private string itemName;
    public string ItemName
    {
        get { return itemName; }
        set { itemName = value; }
    }

    private int categoryNum;
    public int CategoryNum
    {
        get { return categoryNum; }
        set { categoryNum = value; }
    }
    private int sellPrice;
    private BaseBuild buildObj;
    private StorageItem storageCategoryInfo;
    public StorageItem StorageCategoryInfo
    {
        get { return storageCategoryInfo; }
        set { storageCategoryInfo = value; }
    }
    public int SellPrice
    {
        get { return sellPrice; }
        set { sellPrice = value; }
    }
    /// <summary>
    /// Setting this links both ways: the data entry keeps a reference to this slot and calls
    /// ChangeAmount when its amount changes.
    /// </summary>
    private PlayerStorageData storageData;
    public PlayerStorageData StorageData
    {
        get { return storageData; }
        set
        {
            storageData = value;
            storageData.attachObj = this;
            storageData.changeAmountCallBack = ChangeAmount;
        }
    }

    private int totalCurrentSellAmount;
    private int totalCurrentSellPrice;

    public StorageItemType StorageType
    {
        get
        {
            return storageType;
        }
        set
        {
            storageType = value;
            // A slot that becomes a Cake item while selected is deselected and its batch button is
            // hidden.
            if (isSelect && storageType == StorageItemType.Cake)
            {
                isSelect = false;
                batchButtonFade.gameObject.SetActive(false);
            }
        }
    }

    private int volumepoint;
    public int VolumePoint
    {
        get { return volumepoint; }
        set { volumepoint = value; }
    }

    /// <summary>
    /// Set by Batch; while it is true, SellMenu returns without doing anything.
    /// </summary>
    private bool isBatchMode;  // 버튼 누를 시 바로 배치로 넘어가는 모드
    private bool isSell;

    protected override void Awake()
    {
        base.Awake();
        batchButtonFade.gameObject.SetActive(false);
        // Subscribes so names are re-fetched on a language change; OnDestroy removes the same
        // listener.
        LocalizationManager.changeEvent.AddListener(ChangeLanguage);
    }
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        LocalizationManager.changeEvent.RemoveListener(ChangeLanguage);
    }

    // 언어 바꿀 시
    public void ChangeLanguage()
    {
        // A UID of 0 leaves the name untouched; DBType values other than 0, 1, 3 and 4 also change
        // nothing.
        if (UID == 0) return;

        if (DBType == 1)
        {
            ItemName = SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryName(UID);
        }
        else if (DBType == 3)
        {
            ItemName = SingletonGeneric<GameDataBase>.Instance.GetCreateFactoryName(UID);
        }
        else if (DBType == 4)
        {
            ItemName = SingletonGeneric<GameDataBase>.Instance.GetCharName(UID);
        }
        else if (DBType == 0)
        {
            // DBType 0 chooses the name table by storage category, which requires
            // StorageCategoryInfo to be set first.
            if (storageCategoryInfo.category == StorageCategory.House)
            {
                ItemName = SingletonGeneric<GameDataBase>.Instance.GetHouseName(UID);
            }
            else if (storageCategoryInfo.category == StorageCategory.Furniture)
            {
                ItemName = SingletonGeneric<GameDataBase>.Instance.GetFurnitureName(UID);
            }
            else if (storageCategoryInfo.category == StorageCategory.LandScape)
            {
                ItemName = SingletonGeneric<GameDataBase>.Instance.GetFlowerName(UID);
            }
            else if (storageCategoryInfo.category == StorageCategory.LightDeco)
            {
                ItemName = SingletonGeneric<GameDataBase>.Instance.GetLightName(UID);
            }
        }
    }
    // Amount 보고 있는 데이터의 계정 (수량이 변하면 호출)
    private void ChangeAmount()
    {
        // Copies the amount through the Amount setter, so the clamping and label update apply here
        // too.
        if (StorageData != null) Amount = StorageData.Amount;
    }

    private void Batch()
    {
        isBatchMode = true;
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);

        // Puts CakeEdit in Storage mode for Cake items or MissionCake mode for Mission items;
        // other types keep the current mode.
        if (StorageType == StorageItemType.Cake)
        {
            SingletonGeneric<CakeEdit>.Instance.CurrentMode = EditMode.Storage;
        }
        else if (StorageType == StorageItemType.Mission)
        {
            SingletonGeneric<CakeEdit>.Instance.CurrentMode = EditMode.MissionCake;
        }

        // Stays an empty baseModel when the category matches none of the branches below, or when
        // the furniture UID is missing from its table.
        var model = new baseModel();
        if (storageCategoryInfo.category == StorageCategory.House)
        {
            model = SingletonGeneric<GameDataBase>.Instance.Data.HouseDicDB[UID];
        }
        else if (storageCategoryInfo.category == StorageCategory.Furniture)
        {
            // Only the furniture lookup checks for the key first; the other tables are read
            // directly by UID.
            if (SingletonGeneric<GameDataBase>.Instance.Data.FurnitureDicDB.ContainsKey(UID))
                model = SingletonGeneric<GameDataBase>.Instance.Data.FurnitureDicDB[UID];
        }
        else if (storageCategoryInfo.category == StorageCategory.LandScape)
        {
            model = SingletonGeneric<GameDataBase>.Instance.Data.FlowerDicDB[UID];
        }
        else if (storageCategoryInfo.category == StorageCategory.LightDeco)
        {
            model = SingletonGeneric<GameDataBase>.Instance.Data.LightDecoDicDB[UID];
        }

        // Creates the build in the NOW state with -1 as the last argument; the result is kept in
        // buildObj for SelectOK.
        buildObj = SingletonGeneric<PlayerDataManager>.Instance.CreateBuild(model, UID, DBType, (int)BuildState.NOW, -1);

        if (buildObj != null)
        {
            // Uses the localized name from ChangeLanguage, so ItemName should already be filled
            // in.
            buildObj.BuildName = ItemName;
        }
        SingletonGeneric<CakeEdit>.Instance.ControlModeEditStorage(ItemName, buildObj, StorageType);
        // Moves the camera to the new object's position with 0.3f, false and 3 as the remaining
        // arguments.
        SingletonGeneric<CameraHandler>.Instance.CameraViewCallback(buildObj.transform.position, 0.3f, false, 3);
    }

    private void Exit()
    {
        RemoveCallback();
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);
    }

    private void RemoveCallback()
    {
        
    }

    private void SellMenu()
    {
        if (isBatchMode) return;

        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);
    }

    private void SelectOK()
    {
        // Ignores the confirmation while a UI open animation is running.
        if (SingletonGeneric<GameManager>.Instance.IsOpenUIAnim) return;

        if (StorageType == StorageItemType.Cake)
        {
            // Saves the object created by Batch under the main cake UID, so Batch has to run
            // before this for buildObj to be set.
            SingletonGeneric<PlayerDataManager>.Instance.PlayerSetBuildData(SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID, UID, ID, buildObj, (int)BuildState.NOW, buildObj.CreateType);
        }
    }

    private void SellPlusButton()
    {
    }
    private void SellMinusButton()
    {
    }
    private void SellChangeSlider(float value)
    {
        // Treats the slider value as a count; for example, a SellPrice of 50 with value 3 gives a
        // total price of 150 and an amount of 3.
        totalCurrentSellPrice = (int)(SellPrice * value);
        totalCurrentSellAmount = (int)value;
    }
    public override void ClickButton()
    {
        // Only a slot with a non-zero UID plays the click sound.
        if (UID != 0)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);
        }

    }
    /// <summary>
    /// Leaves edit mode and returns CakeEdit to Normal mode.
    /// </summary>
    private void resetEdit()
    {
        SingletonGeneric<CakeEdit>.Instance.IsEditMode = false;
        SingletonGeneric<CakeEdit>.Instance.CurrentMode = EditMode.Normal;
    }
}

/// <summary>
/// Groups the storage entries of one category with a list of related game objects.
/// </summary>
[System.Serializable]
public class StorageItem
{
    public StorageCategory category;
    public List<PlayerStorageData> ItemList = new List<PlayerStorageData>();
    public List<GameObject> gameObj = new List<GameObject>();
}
#endregion

/// <summary>
/// Category tab button for the labo screen, highlighted when its own category is the selected one.
/// </summary>
public class LaboButtonToggle : BaseButton
{
    public LaboCategory ownCategory;
    protected override void OnEnable()
    {
        base.OnEnable();
        // Each time it is enabled it shows the inactive colour until ChangeCategory is called.
        button.image.color = SingletonGeneric<UIManager>.Instance.menuDeActiveColor;

    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Uses the active colour only when the given category equals ownCategory and the inactive
    /// colour otherwise, so calling this on every tab highlights exactly the matching ones.
    /// </summary>
    public void ChangeCategory(LaboCategory category)
    {
        if (ownCategory == category)
        {
            button.image.color = SingletonGeneric<UIManager>.Instance.menuActiveColor;
        }
        else
        {
            button.image.color = SingletonGeneric<UIManager>.Instance.menuDeActiveColor;
        }
    }

    public override void ClickButton()
    {
        // A click only plays the button sound; changing the category happens through
        // ChangeCategory.
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);
    }
}
