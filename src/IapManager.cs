/*
 * Runs in-app purchases through Unity IAP for Google Play. InitAppManager builds the catalogue
 * from the cash-shop table plus one fixed package and starts Unity IAP, which calls back into
 * OnInitialized to store the controller. BuyConsumeItem records the requested id and starts a
 * purchase; ProcessPurchase then validates the receipt locally, matches it against that id and
 * reports through resultCallback. consumePurchase decides whether each processed purchase is
 * completed or left pending.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Lean.Pool;
using Sigtrap.Relays;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public sealed class IapManager : SingletonGeneric<IapManager>, IStoreListener
{
    public bool consumePurchase = true;
    public Relay<bool> resultCallback = new Relay<bool>();

    /// <summary>
    /// Static so the store handles outlive any one instance; isInitStore is true only after
    /// OnInitialized has set both.
    /// </summary>
    private static IStoreController storeController;
    // Activate when platform init is OK
    private static IExtensionProvider storeExtensionProvider;
    /// <summary>
    /// Holds the product id of the purchase in progress; ProcessPurchase compares against it and
    /// then clears it to empty.
    /// </summary>
    private ObscuredString lastBuyItemID;
    /// <summary>
    /// Guards against starting Unity IAP twice while the first initialization is pending, since
    /// storeController stays null until the callback arrives.
    /// </summary>
    private bool initState;

    private void Awake()
    {
        Instance = this;
    }

    private bool isInitStore => storeController != null && storeExtensionProvider != null;

    /// <summary>
    ///     IapManager Init
    /// </summary>
    public void InitAppManager()
    {
        if (storeController == null) InitStorage();
    }

    private void InitStorage()
    {
        if (initState) return;

        var builder =
            ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

       

        // Entries with Ad equal to 1 are skipped; every other entry is registered with its
        // ItemName under "KR" as the product id and InAPPID as the Google Play store id.
        foreach (var item in SingletonGeneric<GameDataBase>.Instance.Data.CashShopItemDBDic)
            if (item.Value.Ad != 1)
                builder.AddProduct(item.Value.ItemName["KR"], (ProductType)item.Value.ProductType,
                    new IDs
                    {
                        { item.Value.InAPPID, GooglePlay.Name }
                    });

        builder.AddProduct("초심자 패키지", ProductType.Consumable,
            new IDs
            {
                { "package_01", GooglePlay.Name }
            });
       

        UnityPurchasing.Initialize(this, builder);

        initState = true;
    }


    public void BuyConsumeItem(string itemID)
    {
        // The id is cleared first and set only after InitiatePurchase is called, so a purchase
        // that cannot start leaves no id to match.
        lastBuyItemID = null;
        consumePurchase = true;

        BuyItemID(itemID);
    }

    private void BuyItemID(string itemID)
    {
        if (isInitStore)
        {
            var product = storeController.products.WithID(itemID);

            // An unknown or unavailable product only logs when debug is enabled; no result is
            // dispatched.
            if (product != null && product.availableToPurchase)
            {
                storeController.InitiatePurchase(product);
                lastBuyItemID = itemID;
            }
            else
            {
                if (SingletonGeneric<GlobalManager>.Instance.isDebugEnable)
                    Debug.LogError("Product ID Fall, Item Not Found");

               
            }
        }
        else
        {
            if (SingletonGeneric<GlobalManager>.Instance.isDebugEnable) Debug.LogError("ID FALL, Not Init");
          
        }
    }

    public void RestoreItem()
    {
        var activationAvailable = isInitStore;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        if (SingletonGeneric<GlobalManager>.Instance.isDebugEnable) Debug.LogError("InitFall");

        resultCallback.Dispatch(false);
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (SingletonGeneric<GlobalManager>.Instance.isDebugEnable) Debug.LogError("PurchaseFailed");

        resultCallback.Dispatch(false);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var _islive = true;

        // The validator checks the receipt signature locally against the Google Play and Apple
        // tangle data for this app's identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);

            var receiptMatched = false;
            // The purchase counts as valid only if some validated receipt's product id equals the
            // product's store-specific id; a null or empty result leaves it invalid.
            if (result != null)
                foreach (var receipt in result)
                    if (receipt != null && string.Equals(receipt.productID,
                        e.purchasedProduct.definition.storeSpecificId, StringComparison.Ordinal))
                    {
                        receiptMatched = true;
                        break;
                    }

            if (!receiptMatched) _islive = false;
        }
        catch (IAPSecurityException)
        {
          

            resultCallback.Dispatch(false);
            _islive = false;

            lastBuyItemID = string.Empty;

            resultCallback.Dispatch(false);

            // A receipt that fails validation is still completed or left pending by
            // consumePurchase, just like a valid one.
            return consumePurchase
                ? PurchaseProcessingResult.Complete
                : PurchaseProcessingResult.Pending;
        }


        if (_islive == true)
        {
            // A valid receipt still reports false unless it is for the product requested through
            // BuyConsumeItem, for example a purchase arriving after lastBuyItemID was cleared.
            if (string.Equals(e.purchasedProduct.definition.id, lastBuyItemID,
                StringComparison.Ordinal))
            {
                resultCallback.Dispatch(true);
               
            }
            else
            {
                resultCallback.Dispatch(false);
                
            }
        }
        else
        {
            resultCallback.Dispatch(false);
        }

        lastBuyItemID = string.Empty;

        // Pending leaves the transaction open in Unity IAP so it can be delivered again; Complete
        // finishes it.
        if (!consumePurchase)
        {
            return PurchaseProcessingResult.Pending;
        }
        else
        {
            return PurchaseProcessingResult.Complete;
        }
    }
}
