/*
 * Offers a one-time paid bundle of a pet plus gems. After player data loads, ActiveCheck shows the
 * offer only while the pet is unowned, the camera is still, and the pet's cake matches the main
 * cake. It rechecks whenever the main cake changes. BuyOK validates and starts an in-app purchase.
 * buyResult receives the outcome, and on success GetReward grants the pet and gems and raises
 * BuyPetEvent, which BuyPet mission rows count. GameManager.isUseInApp blocks a second purchase
 * while one is pending.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class PackageItem : MonoBehaviour
{

    public CanvasGropuFadeEvent fadeUI;

    /// <summary>
    /// Product ID passed to BuyConsumeItem.
    /// </summary>
    [SerializeField] string itemID;
    /// <summary>
    /// Key into CharDicDB for the pet's name, effect text, uid and cake.
    /// </summary>
    [SerializeField] int petUID;
    /// <summary>
    /// Gems granted on purchase, also shown in gemText.
    /// </summary>
    [SerializeField] int addGem;
    [Header("UI Set")]
    public Text petNameText;
    public Text petDesText;
    public Text gemText;

    void Start () 
    {
        Timing.RunCoroutine(InitPackage());
        Assets.SimpleLocalization.LocalizationManager.changeEvent.AddListener(ChangeLan, false);
        SingletonGeneric<PlayerDataManager>.Instance.MainCakeChangeEvent.AddListener(ActiveCheck, false);
    }

    void OnDestroy()
    {
        Assets.SimpleLocalization.LocalizationManager.changeEvent.RemoveListener(ChangeLan);
        if (SingletonGeneric<PlayerDataManager>.Instance != null)
            SingletonGeneric<PlayerDataManager>.Instance.MainCakeChangeEvent.RemoveListener(ActiveCheck);
    }

    void ChangeLan()
    {
        SetText();
    }

    /// <summary>
    /// Fills the texts at once, then waits frame by frame until player data has loaded before the
    /// first visibility check.
    /// </summary>
    IEnumerator<float> InitPackage()
    {
        SetText();

        gemText.text = addGem.ToString();

        do
        {
            yield return 0f;
        }
        while (!SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd);

        ActiveCheck(SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID);

        yield return 0f;
    }

    void SetText()
    {
        petNameText.text = SingletonGeneric<GameDataBase>.Instance.GetCharName(petUID);
        petDesText.text =
            Assets.SimpleLocalization.LocalizationManager.
            Localize("Package_PetDes", SingletonGeneric<GameDataBase>.
            Instance.Data.CharDicDB[petUID].pet_effect_amount);
    }

    /// <summary>
    /// Hides the offer when the pet is owned or the camera is moving. Otherwise, for a non-empty
    /// uid, the offer is shown only if the pet's cakeNum equals it. An empty uid leaves visibility
    /// unchanged.
    /// </summary>
    void ActiveCheck(string uid)
    {
        if(SingletonGeneric<PlayerDataManager>.Instance.
            PlayerCharacterContainKey(SingletonGeneric<GameDataBase>.
                    Instance.Data.CharDicDB[petUID].uid) ||
                    SingletonGeneric<CameraHandler>.Instance.targetMove)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            if(uid != string.Empty)
            {
                if(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].cakeNum != uid)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {
                    this.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Opens the purchase panel when UIOpenConditionCheck allows it. IsOnMenu stays true until
    /// BuyQuit clears it.
    /// </summary>
    public void OpenPackageItem()
    {
        if(SingletonGeneric<GameManager>.Instance.UIOpenConditionCheck == false)
        {
            return;
        }


        SingletonGeneric<GameManager>.Instance.IsOnMenu = true;

        fadeUI.gameObject.SetActive(true);

        fadeUI.FadeEvent(1, 0.35f, 0);
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL,true);
    }

    public void BuyOK()
    {

        // The checks run in order: network, pending purchase, already owned or camera moving, then
        // cake match. Only the network and cake failures show a popup.
        if(!SingletonGeneric<GlobalManager>.Instance.NetworkCheck())
        {
            SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_Network"));
            return;
        }


        if(SingletonGeneric<GameManager>.Instance.isUseInApp == true)
        {
            return;
        }

        //이미 구매확인  카메라 이동 중인지

        if(SingletonGeneric<PlayerDataManager>.Instance.PlayerCharacterContainKey
            (SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid) 
            ||
            SingletonGeneric<CameraHandler>.Instance.targetMove)
        {
            return;
        }

        //메인 케이크와 UID가 다를경우

        if(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].cakeNum !=
                SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID)
        {
            SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_01"));
            return;
        }



        // Removing before adding keeps a single registration if BuyOK runs again.
        SingletonGeneric<IapManager>.Instance.resultCallback.RemoveListener(buyResult);
        SingletonGeneric<IapManager>.Instance.resultCallback.AddListener(buyResult, false);
        
        SingletonGeneric<IapManager>.Instance.BuyConsumeItem(itemID);

        SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(true);

        // Set once the purchase starts. buyResult clears it and the indicator whatever the
        // outcome.
        SingletonGeneric<GameManager>.Instance.isUseInApp = true;

    }

    public void BuyQuit()
    {
        fadeUI.FadeEvent(0, 0.35f, 0, delegate
        {
            fadeUI.gameObject.SetActive(false);
            SingletonGeneric<GameManager>.Instance.IsOnMenu = false;
        });


    }

    public void buyResult(bool result)
    {
        // The listener removes itself so it handles only the purchase this item started.
        SingletonGeneric<IapManager>.Instance.resultCallback.RemoveListener(buyResult);


        if (result)
        {

            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
            GetReward();
            SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_BuyCheck"));
        }
        else
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
            SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_BuyFail"));
            BuyQuit();
        }

        SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(false);

        SingletonGeneric<GameManager>.Instance.isUseInApp = false;
    }


    /// <summary>
    /// Adds and activates the pet, announces it, hides the offer, grants addGem and raises
    /// BuyPetEvent, then closes the panel.
    /// </summary>
    void GetReward()
    {
        SingletonGeneric<PlayerDataManager>.Instance.PlayerAddCharacter(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid, 0, 1);
        SingletonGeneric<PlayerDataManager>.Instance.PlayerCharSetActiveState(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid, 1);

        SingletonGeneric<GameManager>.Instance.buyPetRely.Dispatch(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid);
        this.gameObject.SetActive(false);
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
        SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_03"));

        SingletonGeneric<PlayerDataManager>.Instance.PlayerAddGem(addGem);
        SingletonGeneric<PlayerDataManager>.Instance.BuyPetEvent.Dispatch(SingletonGeneric<GameDataBase>.Instance.Data.CharDicDB[petUID].uid);

        BuyQuit();
    }


}
