/*
 * A skin picker popup for the build object held in CakeEdit.CurrentSelectObj. GenSkinUIObj fills
 * ItemIndexID from one game database dictionary, filtered by skin category, and sizes the CakeEdit
 * skin scroll to match. OkSkinEdit applies the chosen skin; if an unowned skin is chosen outside a
 * mission, it opens the buy popup instead. BuySkinEvent spends gems and then calls OkSkinEdit
 * again to apply the skin. SelectUI, BuySelectUI and pressCancel are shared across these steps,
 * and OnDisable clears them for the next opening.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Class <c>SkinUIManager</c> Cake Skin Select Popup UI Manager Class
/// </summary>
public class SkinUIManager : MonoBehaviour
{
    /// <summary>
    /// Buy Item Icon
    /// </summary>
    [Space] 
    public Sprite buyIconSprite;

    /// <summary>
    /// Cancel Button
    /// </summary>
    [Space]
    public Button cancelSkinEdit;

    /// <summary>
    /// Confirm Button
    /// </summary>
    public Button okSkinEdit;

    /// <summary>
    /// Target HorizontalLayout
    /// </summary>
    [Space]
    public HorizontalLayoutGroup layoutSet;

    /// <summary>
    /// Popup Image
    /// </summary>
    [Space]
    public CanvasGropuFadeEvent skinBuyPopUp;

    /// <summary>
    /// ShowBuyPopUp sets this to BuySelectUI.buildIcon.
    /// </summary>
    [Header("PopUpInfo")] public Image popIcon;

    /// <summary>
    /// ShowBuyPopUp fills this with BuySelectUI.priceNum, written through the reused popPrice
    /// buffer.
    /// </summary>
    public Text popPriceText;

    /// <summary>
    /// ShowBuyPopUp sets this to BuySelectUI.itemIcon, the currency icon shown beside the price.
    /// </summary>
    public Image popPriceIcon;

    /// <summary>
    /// Buy Button In Popup
    /// </summary>
    [Space]
    public Button buySkin;

    /// <summary>
    /// Cancel Button In Popup
    /// </summary>
    public Button closeBuySkin;

    /// <summary>
    /// button press Cancel
    /// </summary>
    private bool pressCancel;

    /// <summary>
    /// Target Item
    /// </summary>
    private CakeSkinItemUI selectUI;

    /// <summary>
    /// Buy Confirm Item
    /// </summary>
    private SelectItemInfo buySelectUI = null;

    /// <summary>
    /// Current Select Item Uid
    /// </summary>
    private int currentSelectItemUID;

    /// <summary>
    /// Skin Index Upper Value
    /// </summary>
    [Space]
    public int limitIndex=8;
    
    /// <summary>
    /// Left padding for a list of one item when the list has no more than limitIndex items. Each
    /// further item takes layoutSpaceDecrease off it, so 3 items give 616 - 80*2 = 456.
    /// </summary>
    public int layoutSmallAmountSpace = 616;
    
    /// <summary>
    /// Subtracted once for every item after the first. With the defaults, 8 items leave 616 - 560 =
    /// 56.
    /// </summary>
    public int layoutSpaceDecrease=80;

    /// <summary>
    /// Item Skin Index List
    /// </summary>
    private List<baseModel> itemIndexID = new List<baseModel>();

    /// <summary>
    /// GC Data
    /// </summary>
    private FastString popPrice = new FastString(16);

    #region Properties

    /// <summary>
    /// GenSkinUIObj clears and refills this list. Only this class can replace the list itself.
    /// </summary>
    public List<baseModel> ItemIndexID
    {
        get => itemIndexID;
        private set => itemIndexID = value;
    }

    /// <summary>
    /// OnDisable resets this to 0.
    /// </summary>
    public int CurrentSelectItemUID
    {
        get => currentSelectItemUID;
        set => currentSelectItemUID = value;
    }

    /// <summary>
    /// Assigning through this property skips the selectImage highlight. SetSelectUI is the method
    /// that keeps the highlight in step with the selection.
    /// </summary>
    public CakeSkinItemUI SelectUI
    {
        get => selectUI;
        set => selectUI = value;
    }


    /// <summary>
    /// OkSkinEdit, ShowBuyPopUp and BuySkinEvent read fields from this without a null check. It
    /// must therefore hold the item's info whenever SelectUI is set. Only SetSelectUI(null) clears
    /// it.
    /// </summary>
    public SelectItemInfo BuySelectUI
    {
        get => buySelectUI;
        set => buySelectUI = value;
    }

    #endregion

    /// <summary>
    /// Set Target SelectUI
    /// </summary>
    /// <param name="value"></param>
    public void SetSelectUI(CakeSkinItemUI value)
    {
        // Null deselects: it hides the old highlight, if any, and drops both the item and its buy
        // info.
        if (value == null)
        {
            if (SelectUI != null)
            {
                SelectUI.selectImage.SetActive(false);
            }

            BuySelectUI=null;
            SelectUI = null;
            return;
        }

        // Picking the item that is already selected changes nothing. Otherwise the highlight moves
        // from the old item to the new one.
        if (SelectUI != null)
        {
            if (SelectUI == value)
            {
                return;
            }

            SelectUI.selectImage.SetActive(false);
            SelectUI = value;
            SelectUI.selectImage.SetActive(true);
        }
        else
        {
            if (SelectUI == null)
            {
                // First selection since clearing: only the new highlight is turned on.
                SelectUI = value;
                SelectUI.selectImage.SetActive(true);
            }
        }
    }

    #region MonoBehaviour

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Button listeners are added once, for the life of the component.
        cancelSkinEdit.onClick.AddListener(CloseSkinEdit);
        okSkinEdit.onClick.AddListener(OkSkinEdit);
        buySkin.onClick.AddListener(BuySkinEvent);
        closeBuySkin.onClick.AddListener(CloseBuySkinClickEvent);
    }

    /// <summary>
    /// Popup close button: fades the buy popup out and plays the close sound.
    /// </summary>
    private void CloseBuySkinClickEvent()
    {
        CloseBuyPopUp();
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
    }

    private void OnEnable()
    {
        // Rebuilds the visible scroll cells each time the window opens. The buy popup is hidden so
        // it never reappears from an earlier opening.
        SingletonGeneric<CakeEdit>.Instance.skinScroll.RefillCells();
        skinBuyPopUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// OnDisable
    /// </summary>
    private void OnDisable()
    {
        // Resetting pressCancel lets the next opening accept OK and Cancel again. The padding goes
        // back to 0 because GenSkinUIObj only sets it for short lists.
        pressCancel = false;
        layoutSet.padding.left = 0;
        CurrentSelectItemUID = 0;
        SetSelectUI(null);
    }

    #endregion

    #region Skin UI 

    /// <summary>
    /// Confirm Button 
    /// </summary>
    public void OkSkinEdit()
    {
        if (SelectUI == null)
        {
            // Nothing selected: a localized prompt is shown and nothing is applied.
            SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_SkinSelect"));
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
            return;
        }
            
        if (SelectUI != null)
        {
            // Once the window has started closing, further OK presses do nothing until OnDisable
            // runs.
            if (pressCancel == false)
            {
                // Holds the skin now on the object. It is looked up only when the player owns the
                // chosen skin; otherwise it stays 0.
                int currentSkinUID = 0;

                #region Mission

                // A mission cake is looked up by its own uid through the Mini getter. Outside a
                // mission, the main cake uid is used.
                if (SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
                {
                    if (SingletonGeneric<PlayerDataManager>.Instance.PlayerHasSkin(
                        SingletonGeneric<GameManager>.Instance.CurrentMissionCake.uid, BuySelectUI.skinCategory,
                        BuySelectUI.skinItemUID))
                    {
                        currentSkinUID = SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildGetSkinUIDMini(
                            SingletonGeneric<GameManager>.Instance.CurrentMissionCake.uid,
                            SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Uid,
                            SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Id);
                    }
                }

                #endregion

                #region Normal

                else
                {
                    if (SingletonGeneric<PlayerDataManager>.Instance.PlayerHasSkin(
                        SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID, BuySelectUI.skinCategory,
                        BuySelectUI.skinItemUID))
                    {
                        currentSkinUID = SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildGetSkinUID(
                            SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID,
                            SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Uid,
                            SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Id);
                    }
                }

                #endregion

                // With no skin found, the object's own Uid stands in as its current skin.
                if (currentSkinUID <= 0)
                {
                    currentSkinUID = SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Uid;
                }

                #region Mission

                if (SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
                {
                    // Mission path: the chosen skin is stored for the mission cake without a
                    // purchase check and without the used-skin calls.
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(
                        SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
                    
                    SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.LastSkinUID = BuySelectUI.skinItemUID;

                    SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildSetSkinMission(
                        SingletonGeneric<GameManager>.Instance.CurrentMissionCake.uid,
                        SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Uid,
                        SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Id,
                        BuySelectUI.skinItemUID);
                }

                #endregion

                #region Normal

                else
                {
                    // Normal path: choosing a different skin that PlayerSkinBuyCheck reports as
                    // not bought opens the buy popup. The method returns with pressCancel still
                    // false, so BuySkinEvent can call OkSkinEdit again after paying.
                    if (currentSkinUID != BuySelectUI.skinItemUID &&
                        SingletonGeneric<PlayerDataManager>.Instance.PlayerSkinBuyCheck(BuySelectUI.skinCategory,BuySelectUI.skinItemUID) == false)
                    {
                        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL, true);
                        ShowBuyPopUp(SelectUI);
                        return;
                    }
                    
                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
                    // PlayerUnUsedSkin is called with false for the current skin, then with true
                    // for the new one. The current skin uses the object's BuildSkinCategory; the
                    // new one uses the chosen item's category.
                    SingletonGeneric<PlayerDataManager>.Instance
                        .PlayerUnUsedSkin(SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.BuildSkinCategory,
                            currentSkinUID, false);
                        
                    SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.LastSkinUID = BuySelectUI.skinItemUID;

                    SingletonGeneric<PlayerDataManager>.Instance.PlayerUnUsedSkin(BuySelectUI.skinCategory,
                        BuySelectUI.skinItemUID, true);

                    if (SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
                    {
                        SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildSetSkinMission(
                            SingletonGeneric<GameManager>.Instance.CurrentMissionCake.uid,
                            SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Uid,
                            SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Id,
                            BuySelectUI.skinItemUID);
                    }
                    else
                    {
                        SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildSetSkin(
                            SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID,
                            SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Uid,
                            SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.Id,
                            BuySelectUI.skinItemUID);
                    }

                    // Writes the build skin data once every change above is made.
                    SingletonGeneric<PlayerDataManager>.Instance.SaveBuildSkin();
                }
                
                #endregion
                
                // Cleared before any close so that CloseWindow finds no object and skips
                // ResetSkin, which keeps the skin just applied.
                SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj = null;

                if (SingletonGeneric<GameManager>.Instance.isTutorial)
                {
                    // Tutorial: closes with no sound and without reopening the main menu.
                    // ResetNavLink is dispatched now, and again in CloseWindow's callback.
                    CloseWindow(false, true);
                    SingletonGeneric<CakeEdit>.Instance.ResetNavLink.Dispatch();
                }
                else
                {
                   
                    // Runs once the close animation has finished playing. It clears the menu
                    // flags, restarts the open-menu animation outside missions, and dispatches
                    // ResetNavLink.
                    SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("CloseSkinMenu", false, () =>
                    {
                        SingletonGeneric<GameManager>.Instance.IsOnMenu = false;
                        SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode = false;
                        SingletonGeneric<GameManager>.Instance.IsUseViewMode = false;

                        if (SingletonGeneric<GameManager>.Instance.CurrentMissionCake == null)
                        {
                            SingletonGeneric<UIManager>.Instance.UISetAnimation(
                                SingletonGeneric<GameManager>.Instance.aniOpenMenu);
                        }
                        
                        SingletonGeneric<CakeEdit>.Instance.ResetNavLink.Dispatch();
                    });
                }

                // Set after the close has started, so both OK and Cancel are now ignored.
                pressCancel = true;
            }
        }
        else
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL, true);
            ShowBuyPopUp(SelectUI);
        }
    }

    /// <summary>
    /// Show Buy Popup 
    /// </summary>
    /// <param name="item"></param>
    public void ShowBuyPopUp(CakeSkinItemUI item)
    {
        // Selecting first makes BuySelectUI describe this item before the popup reads from it.
        SetSelectUI(item);
        
        popIcon.sprite = BuySelectUI.buildIcon;
        popPriceIcon.sprite = BuySelectUI.itemIcon;
        // popPrice is cleared before reuse; without this, Append would add the new price to the
        // old text.
        popPrice.Clear();
        popPrice.Append(BuySelectUI.priceNum);
        popPriceText.text = popPrice.ToString();
        skinBuyPopUp.gameObject.SetActive(true);
        // Fades the popup in to full opacity over 0.35 seconds.
        skinBuyPopUp.FadeEvent(1.0f, 0.35f);
        // Stops the back button from closing the whole skin window while the popup is open;
        // CloseBuyPopUp gives it back.
        cancelSkinEdit.GetComponent<BackButton>().IsStop = true;
    }

    /// <summary>
    /// Buy Skin Button
    /// </summary>
    public void BuySkinEvent()
    {
        // No selection: the buy button does nothing.
        if (SelectUI == null) return;
        
        var price = BuySelectUI.priceNum;

        // The gem amount is turned into a string and compared with the price by
        // StringMath.isBiggerHigh.
        if (StringMath.isBiggerHigh(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetGemAmount().ToString(),
            price))
        {
            CloseBuyPopUp();
            // Purchase steps: NewSkinBuyEvent is sent with the main cake uid, then the skin count
            // is updated, the skin is recorded, and the price is taken from gems. The closing
            // OkSkinEdit call then runs the normal apply path.
            SingletonGeneric<PlayerDataManager>.Instance.NewSkinBuyEvent.Dispatch(
                SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID, BuySelectUI.skinCategory,
                BuySelectUI.skinItemUID);

            SingletonGeneric<PlayerDataManager>.Instance.PlayerSetSkinCount();
            SingletonGeneric<PlayerDataManager>.Instance.PlayerSetSkin(BuySelectUI.skinCategory,
                BuySelectUI.skinItemUID);
            SingletonGeneric<PlayerDataManager>.Instance.PlayerDecreaseResource(
                SingletonGeneric<PlayerDataManager>.Instance.PlayerGemUID, price);

            SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_SkinBuy"));
            OkSkinEdit();
        }
        else
        {
            // Too few gems: an explanatory popup is shown and nothing is spent.
            SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_GemCheck"));
            CloseBuyPopUp();
        }
    }

    /// <summary>
    /// Close Buy PopUp Event
    /// </summary>
    public void CloseBuyPopUp()
    {
        // The popup object is deactivated only when the 0.35 second fade-out finishes. The back
        // button works again at once.
        skinBuyPopUp.FadeEvent(0.0f, 0.35f,0f, () => {    skinBuyPopUp.gameObject.SetActive(false);  });
        cancelSkinEdit.GetComponent<BackButton>().IsStop = false;
    }

    #endregion

    /// <summary>
    /// Cancel Button
    /// </summary>
    private void CloseSkinEdit()
    {
        // The cancel button is ignored during the tutorial.
        if (SingletonGeneric<GameManager>.Instance.isTutorial)
        {
            return;
        }
        CloseWindow();
    }

    /// <summary>
    /// Close Skin Edit Window
    /// </summary>
    /// <param name="closeSound">Close SFX</param>
    /// <param name="isTutorial"></param>
    public void CloseWindow(bool closeSound = true, bool isTutorial = false)
    {
        // pressCancel allows a single close; it is cleared only in OnDisable.
        if (pressCancel) return;
        
        if (closeSound)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
        }

        if (SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj != null)
        {
            // Cancel calls ResetSkin on the object that is still being edited.
            SingletonGeneric<CakeEdit>.Instance.CurrentSelectObj.ResetSkin();
        }
            
        SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("CloseSkinMenu", false, () =>
        {
            SingletonGeneric<GameManager>.Instance.IsOnMenu = false;
            SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode = false;
            SingletonGeneric<GameManager>.Instance.IsUseViewMode = false;

            // isTutorial stops the main menu animation from playing after a close made during the
            // tutorial.
            if (SingletonGeneric<GameManager>.Instance.CurrentMissionCake == null && isTutorial == false)
            {
                SingletonGeneric<UIManager>.Instance.UISetAnimation(
                    SingletonGeneric<GameManager>.Instance.aniOpenMenu);
            }

            SingletonGeneric<CakeEdit>.Instance.ResetNavLink.Dispatch();
        });
        
        pressCancel = true;
    }

    /// <summary>
    /// Generate Skin Item UI 
    /// </summary>
    /// <param name="createType"></param>
    /// <param name="skinCategory"></param>
    public void GenSkinUIObj(int createType, int skinCategory)
    {
        // createType 0 reads houses, 2 flowers, 3 light decorations and 4 furniture. Any other
        // value, such as 1, leaves the list empty, so the scroll shows no cells.
        ItemIndexID.Clear();
        switch (createType)
        {
            // House Skin Gen
            case 0:
            {
                foreach (var entry in SingletonGeneric<GameDataBase>.Instance.Data.HouseDicDB)
                {
                    if (entry.Value.SkinCategory == skinCategory)
                    {
                        ItemIndexID.Add(entry.Value);
                    }
                }

                break;
            }

            // Flower Skin Gen
            case 2:
            {
                foreach (var entry in SingletonGeneric<GameDataBase>.Instance.Data.FlowerDicDB)
                {
                    if (entry.Value.SkinCategory == skinCategory)
                    {
                        ItemIndexID.Add(entry.Value);
                    }
                }

                break;
            }
            
            // Furniture Skin Gen
            case 4:
            {
                foreach (var entry in SingletonGeneric<GameDataBase>.Instance.Data.FurnitureDicDB)
                {
                    if (entry.Value.SkinCategory == skinCategory)
                    {
                        ItemIndexID.Add(entry.Value);
                    }
                }
                break;
            }
            
            // LightDeco Skin Gen
            case 3:
            {
                foreach (var entry in SingletonGeneric<GameDataBase>.Instance.Data.LightDecoDicDB)
                {
                    if (entry.Value.SkinCategory == skinCategory)
                    {
                        ItemIndexID.Add(entry.Value);
                    }
                }
                break;
            }
        }

        SingletonGeneric<CakeEdit>.Instance.skinScroll.ClearCells();
        // Lists longer than limitIndex (default 8) only set the scroll count. The padding keeps
        // its current value, which OnDisable resets to 0.
        if (ItemIndexID.Count > limitIndex)
        {
            SingletonGeneric<CakeEdit>.Instance.skinScroll.totalCount = ItemIndexID.Count;
            SingletonGeneric<CakeEdit>.Instance.skinScroll.movementType = UnityEngine.UI.LoopScrollRect.MovementType.Elastic;
        }
        else
        {
            SingletonGeneric<CakeEdit>.Instance.skinScroll.totalCount = ItemIndexID.Count;
            SingletonGeneric<CakeEdit>.Instance.skinScroll.movementType = LoopScrollRect.MovementType.Elastic;
            // Short lists are pushed right by this padding. For example, 1 item gets 616 and 8
            // items get 56. An empty list gets 616 + 80 = 696.
            layoutSet.padding.left = layoutSmallAmountSpace-(layoutSpaceDecrease*(ItemIndexID.Count-1));
        }
    }
}
