/*
 * Represents one pet's entry in a shop list. Refresh fills the name, description, icon, effect
 * text and price from the CharDicDB row for petUID, and shows a lock overlay until the main cake
 * reaches the row's unlock level. It then either marks the pet as owned or starts tracking gold
 * changes to tint the buy button by affordability. The buy button buys an unowned pet with gold
 * (price_type 0) or gems (price_type matching the gem UID), or toggles the active state of an
 * owned one. Language changes re-run the text parts.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PetShopButton : MonoBehaviour
{
    /// <summary>
    /// Key into CharDicDB; every lookup here indexes by it, so it must be present in that table
    /// before Refresh, ChangeLan, a click or OnEnable's money check runs.
    /// </summary>
    [SerializeField] private int petUID;
    public int PetUID { get => petUID; set => petUID = value;
    }

    [Space]
    public Text petNameText;
    public Text petPriceText;
    public Text petDesText;
    public Text petOptionText;

    [Space]
    public Image petIcon;
    public Image priceIcon;
    public Image petOptionIcon;

    [Space]
    public GameObject unlockUI;
    public Text unlockUILevelText;

    [Space]
    public Button buyButton;

    bool isInit = false;
    
    /// <summary>
    /// Set by SetHaveText once the pet is owned; after that, affordability checks return at once
    /// and OnEnable no longer subscribes to gold changes.
    /// </summary>
    bool isHave = false;

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the texts follow language changes even
        // while the entry is disabled.
        LocalizationManager.changeEvent.AddListener(ChangeLan);
    }

    void OnDestroy()
    {
        LocalizationManager.changeEvent.RemoveListener(ChangeLan);
    }

    void Start()
    {
        buyButton.onClick.AddListener(BuyPet);
    }

    public void OnEnable()
    {
        // With petUID 0 the immediate check is skipped, but the gold subscription below still
        // happens while the pet is not owned.
        if (!isHave && petUID != 0)
        {
            MoneyCheckMul();
        }
                
        if (!isHave)
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.AddListener(MoneyCheckMul);
        }
    }
        

    void OnDisable()
    {
        // The singleton may already be gone during teardown, and removal is attempted only when
        // the gold signal has listeners.
        if(SingletonGeneric<PlayerDataManager>.Instance != null && SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.listenerCount != 0)
            SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.RemoveListener(MoneyCheckMul);
    }


    /// <summary>
    /// Receives the new main cake level. Example: with unlockLevel 5, level 4 keeps the overlay and
    /// its text, while level 5 hides it and stops listening for further level-ups.
    /// </summary>
    public void UnlockCheck(int level)
    {
        if (level >= SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].unlockLevel)
        {
            unlockUI.SetActive(false);
            SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.RemoveListener(UnlockCheck);
        }
        else
        {
            unlockUI.SetActive(true);
            unlockUILevelText.text = string.Format("Unlock Level {0}", SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].unlockLevel);
        }
    }

    /// <summary>
    /// Compares the player's balance in the pet's currency with shopPrice as numeric strings and
    /// picks the button sprite and price colour.
    /// </summary>
    void MoneyCheckMul()
    {
        if (isHave == true)
        {
            return;
        }

        string money = string.Empty;

        // price_type 0 means gold; any other value is turned into a string and compared with the
        // player's gem UID, so a price_type of 3 matches only a gem UID of exactly "3". If neither
        // matches, money stays empty.
        if (SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].price_type == 0)
        {
            money = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney();
        }
        else if (SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].price_type.ToString() ==
            SingletonGeneric<PlayerDataManager>.Instance.PlayerGemUID)
        {

            money = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetGemAmount().ToString();
        }

        if (StringMath.isBiggerHigh(money, SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].shopPrice))
        {
            buyButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalButtonImageType2;
            petPriceText.color = SingletonGeneric<UIManager>.Instance.textHoverColor;
        }
        else
        {
            buyButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalEmptyButtonImage;
            petPriceText.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
        }
    }

    public void Refresh()
    {
        // unlock
        if(SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() >= SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].unlockLevel)
        {
            unlockUI.SetActive(false);
        }
        else
        {
            // 이벤트 등록하고 그 이벤트에서 대상의 gameObj를 비활성화
            SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.AddListener(UnlockCheck);
            unlockUI.SetActive(true);
            unlockUILevelText.text = string.Format("Unlock Level {0}", SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].unlockLevel);
        }

        petNameText.text = SingletonGeneric<GameDataBase>.Instance.GetCharName(petUID);
        petDesText.text = SingletonGeneric<GameDataBase>.Instance.GetCharDes(petUID);
        petIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.petIconPath + SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].iconImage);
        
        if (petOptionText != null)
        {
            // pet_effect_amount is scaled by 0.01 before it is passed to the "PetOption" format,
            // so a stored 150 is formatted as 1.5.
            petOptionText.text = LocalizationManager.Localize(
                   "PetOption",
                   SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].pet_effect_amount * 0.01f);
        }


        if (SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].price_type == 0)
        {
            // Gold prices go through MoneyUnit formatting and get the gold icon; gem prices show
            // the raw shopPrice string with the gem icon.
            petPriceText.text = SingletonGeneric<GameManager>.Instance.MoneyUnit(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].shopPrice);
            priceIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.itemiconPath + "icon_material_8");
        }
        else if (SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].price_type.ToString() == 
            SingletonGeneric<PlayerDataManager>.Instance.PlayerGemUID)
        {
            petPriceText.text = SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].shopPrice;
            priceIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.itemiconPath + "goods_01");
        }
        

        // Ownership is looked up by the row's uid, not by petUID itself.
        if (SingletonGeneric<PlayerDataManager>.Instance.PlayerCharacterContainKey(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid))
        {
            SetHaveText();
        }
        else
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.AddOnce(MoneyCheckMul);
            // The immediate check sets the button for the current balance; later gold changes
            // update it through the listener.
            MoneyCheckMul();
        }
    }

    /// <summary>
    /// For an owned pet the price label becomes a toggle caption. Active state 1 shows
    /// "System_InActive", which a click in BuyPet switches to 0, and any other state shows
    /// "System_Active". Setting isHave stops the affordability tinting.
    /// </summary>
    void SetHaveText()
    {
        if(SingletonGeneric<PlayerDataManager>.Instance.PlayerCharGetActiveState(PetUID) == 1)
        {
            petPriceText.text = " " + LocalizationManager.Localize("System_InActive");
        }
        else
        {
            petPriceText.text = " " + LocalizationManager.Localize("System_Active");
        }
        petPriceText.color = SingletonGeneric<UIManager>.Instance.textHoverColor;
        buyButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalButtonImageType2;
        isHave = true;
    }

    /// <summary>
    /// Re-applies only the language-dependent texts: name, description, owned caption and effect
    /// text. The price and lock texts are left as they are.
    /// </summary>
    void ChangeLan()
    {
        petNameText.text = SingletonGeneric<GameDataBase>.Instance.GetCharName(petUID);
        petDesText.text = SingletonGeneric<GameDataBase>.Instance.GetCharDes(petUID);

        if (SingletonGeneric<PlayerDataManager>.Instance.PlayerCharacterContainKey(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid))
        {
            SetHaveText();
        }

        if (petOptionText != null)
        {
            petOptionText.text = LocalizationManager.Localize(
                   "PetOption",
                   SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].pet_effect_amount * 0.01f);
        }

    }

    /// <summary>
    /// For an owned pet a click flips the active state between 1 and 0, dispatching petActiveEvent
    /// with the new state before saving it. For an unowned pet, clicks are ignored while the camera
    /// is moving, and a pet belonging to another cake shows Pop_04. Otherwise the balance check
    /// decides between buying and a not-enough popup.
    /// </summary>
    void BuyPet()
    {
        if (SingletonGeneric<PlayerDataManager>.Instance.PlayerCharacterContainKey(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid))
        {
            if (SingletonGeneric<PlayerDataManager>.Instance.PlayerCharGetActiveState(PetUID) == 1)
            {
                SingletonGeneric<GameManager>.Instance.petActiveEvent.Dispatch(PetUID, false);
                SingletonGeneric<PlayerDataManager>.Instance.PlayerCharSetActiveState(PetUID,0);
            }
            else
            {
                SingletonGeneric<GameManager>.Instance.petActiveEvent.Dispatch(PetUID, true);
                SingletonGeneric<PlayerDataManager>.Instance.PlayerCharSetActiveState(PetUID, 1);
            }
            SetHaveText();
        }
        else
        {
            if(SingletonGeneric<CameraHandler>.Instance.targetMove == true)
            {
                return;
            }
            else if(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[PetUID].cakeNum != SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID)
            {
                SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_04",
                    SingletonGeneric<GameDataBase>.Instance.GetCharDes(PetUID)));
                return;
            }

            string money = string.Empty;

            if(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].price_type == 0)
            {
                money = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney();
            }
            else if(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].price_type.ToString() == 
                SingletonGeneric<PlayerDataManager>.Instance.PlayerGemUID)
            {

                money = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetGemAmount().ToString();
            }  

            if (StringMath.isBiggerHigh(money, SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].shopPrice))
            {
                
                // A purchase adds the character, marks it active and dispatches buyPetRely. It
                // then deducts the price, plays the completion sound, shows Pop_03, switches the
                // entry to owned and finally dispatches BuyPetEvent.
                SingletonGeneric<PlayerDataManager>.Instance.PlayerAddCharacter(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid, 0, 1);
                SingletonGeneric<PlayerDataManager>.Instance.PlayerCharSetActiveState(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid,1);
                SingletonGeneric<GameManager>.Instance.buyPetRely.Dispatch(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid);

                // The price is deducted in the same currency that was checked above; a price_type
                // matching neither gold nor gems deducts nothing.
                if(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].price_type == 0)
                {
                    SingletonGeneric<PlayerDataManager>.Instance.PlayerDecreaseResource(SingletonGeneric<PlayerDataManager>.Instance.PlayerMoneyUID,SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].shopPrice);
                }
                else if(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].price_type.ToString() == 
                    SingletonGeneric<PlayerDataManager>.Instance.PlayerGemUID)
                {
                    SingletonGeneric<PlayerDataManager>.Instance.PlayerDecreaseResource(SingletonGeneric<PlayerDataManager>.Instance.PlayerGemUID,SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].shopPrice);
                }

                SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);
                SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_03"));
                SetHaveText();

                SingletonGeneric<PlayerDataManager>.Instance.BuyPetEvent.Dispatch(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid);
            }
            else
            {
                SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE);

                // A gold shortfall shows Pop_02; every other price_type shows Pop_GemCheck.
                if(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].price_type == 0)
                {
                    SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_02"));
                }
                else
                {
                    SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_GemCheck"));
                }
                
            }
            
        }

    }


}
