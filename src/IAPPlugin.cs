/*
 * Sells two non-consumable products through Unity IAP. Start registers both ids and begins
 * initialization with this object as listener. OnInitialized stores the controller that
 * BuyProductID needs, and ProcessPurchase records each delivered product in PlayerPrefs and tells
 * the UI.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store purchases: unlock all cars, and remove ads (its id is set in the scene).
/// </summary>
public class IAPPlugin : MonoBehaviour, IStoreListener
{
    public static IAPPlugin instance;

    public string unlockAllProductId = "com.ralmedex_unlock_all_cars";
    public string removeAdsProductId;

    IStoreController storeController;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(unlockAllProductId, ProductType.NonConsumable);
        // Registered from the scene-set field, so that field must be filled before Start runs.
        builder.AddProduct(removeAdsProductId, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        // Null until OnInitialized, so a buy before initialization, or after it fails, only logs.
        if (storeController == null)
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return;
        }
        Debug.Log("Purchasing product: " + productId);
        storeController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        // Unlock-all is saved under "unlock all", then reported to UIController and to any
        // OnUnlockAllCarsSuccess subscriber.
        if (id == unlockAllProductId)
        {
            PlayerPrefs.SetString("unlock all", "true");
            UIController.instance.allVehiclesUnlocked();
            if (InAppResults.OnUnlockAllCarsSuccess != null)
            {
                InAppResults.OnUnlockAllCarsSuccess();
            }
        }
        else if (id == removeAdsProductId)
        {
            // Remove-ads is recorded under AdsPlugin's key and "ads removed" before the banner is
            // destroyed.
            PlayerPrefs.SetInt(AdsPlugin._RemoveAdPrefs, 1);
            PlayerPrefs.SetString("ads removed", "true");
            AdsPlugin.Instance.destroyBannerAd();
            UIController.instance.adsRemoved();
        }
        PlayerPrefs.Save();
        Debug.Log("ProcessPurchase: PASS. Product: " + id);
        // Complete is returned for every id, unmatched ones included, once the prefs are saved.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("OnPurchaseFailed: Product: " + product.definition.id + ", PurchaseFailureReason: " + failureReason);
    }
}
