/*
 * Fills one recycled cell of the skin picker. ScrollCellIndex maps a scroll index, which may be
 * negative or past the end, onto skinUI.ItemIndexID. It then shows that skin's icon, price,
 * equipped state and use count for the object selected in CakeEdit. The buy and select buttons
 * both go through ClickItemEvent, which stores the cell's details on skinUI and applies the skin
 * to the selected 3D object. In the tutorial, the cell bound at index 1 also answers
 * TutorialSkinEvent.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class CakeSkinItemUI : MonoBehaviour {
	public int skinItemUID;
	public int skinCategory;


	[Space]
	public Image itemIcon;
	public Image priceIcon;
	[Space]
	public GameObject selectImage;
	public GameObject equImage;
	[Space]
	public Text priceText;
	public Text amountText;

	[Space]
	public Button buyButton;
	public Button selectButton;

    baseModel itemData;
    public baseModel ItemData { get => itemData; set => itemData = value; }
    FastString amountStr = new FastString();

    /// <summary>
    /// Scroll index after wrapping into the range of skinUI.ItemIndexID.
    /// </summary>
    int itemIndex;

    void Awake()
	{
		buyButton.onClick.AddListener(BuyItem);
		selectButton.onClick.AddListener(SelectItem);
	}

	/// <summary>
	/// Drops the tutorial subscription that ScrollCellIndex may have added.
	/// </summary>
	void OnDestroy()
	{
		if (SingletonGeneric<GameManager>.Instance != null)
			SingletonGeneric<GameManager>.Instance.TutorialSkinEvent.RemoveListener(SelectItem);
	}

    void SelectItem()
    {
        ClickItemEvent();
    }

	/// <summary>
	/// Updates skinUI's selection display and BuySelectUI on every tap. If the same UID is already
	/// selected, it returns before re-applying the skin and playing the sound.
	/// </summary>
	void ClickItemEvent()
	{
		SingletonGeneric<GameManager>.Instance.skinUI.SetSelectUI(this);
		SingletonGeneric<GameManager>.Instance.skinUI.BuySelectUI = new SelectItemInfo
		{
			buildIcon = this.itemIcon.sprite,
			itemIcon = this.priceIcon.sprite,
			priceNum = this.priceText.text,
			skinCategory = this.skinCategory,
			skinItemUID = this.skinItemUID
		};

		//현재 선택중인 파일 이면 적용 하지 않음.
		if (SingletonGeneric<GameManager>.Instance.skinUI.CurrentSelectItemUID == skinItemUID)
			return;

		//현재 선택 상태 변경.
		SingletonGeneric<GameManager>.Instance.skinUI.CurrentSelectItemUID = skinItemUID;

		//3d스킨 바꾸기.
		if (SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj != null)
		{
			SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.SetChangeSkin(skinItemUID);
		}

        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);
    }


	void BuyItem()
    {
		ClickItemEvent();
    }

	/// <summary>
	/// Does nothing while no object is selected in CakeEdit, since the equipped check reads that
	/// object.
	/// </summary>
	void ScrollCellIndex(int index)
	{
		if (SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj != null)
		{ 
			itemIndex = index;

			if(SingletonGeneric<GameManager>.Instance.isTutorial)
			{
			    // In the tutorial, the cell at index 1 is tied to TutorialSkinEvent. A rebind at another
			    // index unties it, and a cell is tied once however often it is rebound there.
			    if(itemIndex == 1)
				    SingletonGeneric<GameManager>.Instance.TutorialSkinEvent.AddListener(SelectItem);
			    else
				    SingletonGeneric<GameManager>.Instance.TutorialSkinEvent.RemoveListener(SelectItem);
			}

			// Negative indexes wrap from the end: with 5 items, -7 gives remainder 2 and index 3,
			// and -5 gives 0. Indexes at or past the count wrap by modulo, so 12 gives 2.
			// ItemIndexID must be non-empty or the modulo throws.
			if (itemIndex < 0)
			{
				itemIndex = Mathf.Abs(itemIndex);
				int remainder = itemIndex % SingletonGeneric<GameManager>.Instance.skinUI.ItemIndexID.Count;

				int totalCount = SingletonGeneric<GameManager>.Instance.skinUI.ItemIndexID.Count;

				if (remainder == 0)
					itemIndex = 0;
				else
					itemIndex = totalCount - remainder;
			}
			else if (itemIndex >= SingletonGeneric<GameManager>.Instance.skinUI.ItemIndexID.Count)
			{
				itemIndex = itemIndex % SingletonGeneric<GameManager>.Instance.skinUI.ItemIndexID.Count;
			}

			ItemData = SingletonGeneric<GameManager>.Instance.skinUI.ItemIndexID[itemIndex];

			itemIcon.sprite = null;

			// Categories 0 to 4 all load from iconPath; any other CreateCategory leaves the icon
			// null.
			if (itemData.CreateCategory == 0)
			{
				itemIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.iconPath + itemData.IconImage);
			}
			else if (itemData.CreateCategory == 2)
			{
				itemIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.iconPath + itemData.IconImage);
			}
			else if (itemData.CreateCategory == 4)
			{
				itemIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.iconPath + itemData.IconImage);
			}
			else if (itemData.CreateCategory == 1)
			{
				itemIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.iconPath + itemData.IconImage);
			}
			else if (itemData.CreateCategory == 3)
			{
				itemIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.iconPath + itemData.IconImage);
			}

			skinItemUID = itemData.UID;
			skinCategory = itemData.SkinCategory;

			if (skinItemUID == SingletonGeneric<GameManager>.Instance.skinUI.CurrentSelectItemUID)
			{
				SingletonGeneric<GameManager>.Instance.skinUI.SetSelectUI(this);
				selectImage.SetActive(true);
			}
			else
			{
				selectImage.SetActive(false);
			}

			priceIcon.sprite = SingletonGeneric<GameManager>.Instance.gemImage;

            // A mission cake hides the use-count row and shows FREE instead of MakePrice.
            if(SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
            {
                amountText.gameObject.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                amountText.gameObject.transform.parent.gameObject.SetActive(true);
            }

            if(SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
            {
                priceText.text = "FREE";
            }
            else
            {
                priceText.text = itemData.MakePrice.ToString();
            }

			BaseBuild selectObj = SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj;
			int currentSkinUID = 0;

			// The equipped skin is read from the mission cake's or the main cake's data, keyed by
			// the selected object's Uid and Id.
			if (SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
			{
				currentSkinUID = SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildGetSkinUIDMini(SingletonGeneric<GameManager>.Instance.CurrentMissionCake.uid, selectObj.Uid, selectObj.Id);
			}
			else
			{
				currentSkinUID = SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildGetSkinUID(SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID, selectObj.Uid, selectObj.Id);
			}
			
			buyButton.gameObject.SetActive(true);
			equImage.gameObject.SetActive(false);

			// When the stored skin UID is 0, the cell counts as equipped only if its UID equals
			// the object's own Uid.
			if (currentSkinUID != 0)
			{
				if (currentSkinUID == skinItemUID)
				{
					buyButton.gameObject.SetActive(false);
					equImage.gameObject.SetActive(true);
				}
			}
			else
			{
				if (skinItemUID == selectObj.Uid)
				{
					buyButton.gameObject.SetActive(false);
					equImage.gameObject.SetActive(true);
				}
			}

			// Shows use count over owned count, e.g. "2 / 5".
			amountStr.Clear();
			amountStr.Append(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkinUseCount(skinCategory, skinItemUID))
			.Append(" / ").Append(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkinCount(skinCategory, skinItemUID));

			amountText.text = amountStr.ToString();
		}
	}


}
