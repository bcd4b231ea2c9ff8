/*
 * Sets up in-app purchases through Unity IAP, validates receipts and credits rewards. Awake keeps
 * one instance alive across scene loads, and Start calls Init, which registers each product
 * identifier with its type and hands this object to UnityPurchasing as the listener. The store
 * controller and extension provider arrive in OnInitialized and are kept in static fields. Once
 * both are set, the static Buy, ConsumedProduct and RestorePurchases work from any caller. A
 * purchase started by Buy comes back through ProcessPurchase, which checks the receipt and calls
 * BuySuccess to add coins, diamonds, items or hero unlocks.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.Purchasing.Security;
public class InappController : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The first instance to wake is kept here; later duplicates destroy their own GameObject.
    /// </summary>
    static InappController singleton;
    private static bool created = false;
    /// <summary>
    /// These are static so they outlive scene changes; both stay null until OnInitialized runs,
    /// which is what IsInitialized checks.
    /// </summary>
    public static IStoreController m_StoreController;
    public static IExtensionProvider m_StoreExtensionProvider;


    /// <summary>
    /// The same strings register products in Init and select the reward in BuySuccess, so each one
    /// needs a matching entry in both places.
    /// </summary>
    public const string coin_5000 = "com.mirorex.gem.blitz.match3.rpg.5000coin";
    public const string coin_30000 = "com.mirorex.gem.blitz.match3.rpg.30000coin";
    public const string coin_70000 = "com.mirorex.gem.blitz.match3.rpg.70000coin";
    public const string coin_150000 = "com.mirorex.gem.blitz.match3.rpg.150000coin";

    public const string diamond_150 = "com.mirorex.gem.blitz.match3.rpg.150diamond";
    public const string diamond_1000 = "com.mirorex.gem.blitz.match3.rpg.1000diamond";
    public const string diamond_2500 = "com.mirorex.gem.blitz.match3.rpg.2500diamond";
    public const string diamond_6000 = "com.mirorex.gem.blitz.match3.rpg.6000diamond";

    public const string star3Pack = "com.mirorex.gem.blitz.match3.rpg.3starpack";
    public const string star4Pack = "com.mirorex.gem.blitz.match3.rpg.4starpack";
    public const string star5Pack = "com.mirorex.gem.blitz.match3.rpg.5starpack";
    public const string star6Pack = "com.mirorex.gem.blitz.match3.rpg.6starpack";

    public const string starterPack = "com.mirorex.gem.blitz.match3.rpg.starterpack";
    public const string growPack = "com.mirorex.gem.blitz.match3.rpg.growpack";
    public const string heroPack = "com.mirorex.gem.blitz.match3.rpg.heropack";
    public const string supportPack = "com.mirorex.gem.blitz.match3.rpg.supportpack";
    
    public const string leaderboardID = "YOUR_LEADERBOARD_ID";

    public static bool _isInit = false;

    public delegate void BuyIAPSuccess(int type);
    public static event BuyIAPSuccess BuySuccessfully;
    private void Awake()
    {
        if (singleton != null)
        {
            // Destroys the whole GameObject, not just this component, and returns so the duplicate
            // never claims the singleton or survives scene loads.
            Destroy(gameObject);
            return;
        }
        singleton = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start() {
        // Init has its own guard; this check only skips the call when an earlier instance already
        // finished setup.
        if (m_StoreController == null) {
            Init();
        }
    }

    public void Init()
    {
        if (IsInitialized())
        {
            return;
        }
        // StandardPurchasingModule selects the store for the platform the game runs on.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(coin_5000, ProductType.Consumable);
        builder.AddProduct(coin_30000, ProductType.Consumable);
        builder.AddProduct(coin_70000, ProductType.Consumable);
        builder.AddProduct(coin_150000, ProductType.Consumable);

        builder.AddProduct(diamond_150, ProductType.Consumable);
        builder.AddProduct(diamond_1000, ProductType.Consumable);
        builder.AddProduct(diamond_2500, ProductType.Consumable);
        builder.AddProduct(diamond_6000, ProductType.Consumable);

        builder.AddProduct(star3Pack, ProductType.Consumable);
        builder.AddProduct(star4Pack, ProductType.Consumable);
        builder.AddProduct(star5Pack, ProductType.Consumable);
        builder.AddProduct(star6Pack, ProductType.Consumable);

        // These three packs are non-consumable, so the store treats each as bought once.
        // supportPack below is consumable, like the currency and star packs, and can be bought
        // again.
        builder.AddProduct(starterPack, ProductType.NonConsumable);
        builder.AddProduct(growPack, ProductType.NonConsumable);
        builder.AddProduct(heroPack, ProductType.NonConsumable);

        builder.AddProduct(supportPack, ProductType.Consumable);

        // Initialization is asynchronous: the result comes later through OnInitialized or
        // OnInitializeFailed, and IsInitialized stays false until then.
        UnityPurchasing.Initialize(this, builder);
    }

    public static bool IsInitialized()
    {
        // Both values are assigned together in OnInitialized, so this amounts to asking whether
        // that callback has run.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    // --- IStoreListener 
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Nothing is retried here. The static fields stay null, so Buy and RestorePurchases only
        // log a failure.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // --- Restore purchases 
    public static void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is attempted only on iPhone and macOS players, where the Apple extension offers
        // RestoreTransactions; other platforms only log.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Restored items are granted through ProcessPurchase like new purchases; this callback
            // only shows a popup.
            apple.RestoreTransactions((result) =>
            {
                MNPopup popup = new MNPopup("Success", "Restore Successful");
                popup.AddAction("Ok", () => {
                });
                popup.AddDismissListener(() => {
                });
                popup.Show();
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var validPurchase = true; // Presume valid for platforms with no R.V.

        // The validator checks receipts against the generated Google Play and Apple key data and
        // against this app's identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),AppleTangle.Data(), Application.identifier);

        try
        {
            // Validate throws IAPSecurityException for a receipt that fails the check. Any other
            // exception is not caught here and leaves ProcessPurchase.
            var result = validator.Validate(e.purchasedProduct.receipt);

            Debug.Log("Receipt is valid. Contents:");
            // Each validated receipt entry is only logged; the loop does not change validPurchase.
            foreach(IPurchaseReceipt productReceipt in result)
            { 
                
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        // The reward is applied synchronously, before Complete is returned to the store.
        if (validPurchase)
        {
            BuySuccess(e.purchasedProduct.definition.id);
        }
        else {
            MNPopup popup = new MNPopup("Error", "Purchase Failed");
            popup.AddAction("Ok", () => {
            });
            popup.AddDismissListener(() => {
            });
            popup.Show();
        }
        // Complete is returned on both the valid and the invalid path, marking the transaction as
        // finished either way.
        return PurchaseProcessingResult.Complete;


    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        // Only logs: no popup and no reward. The store-specific id is logged instead of the shared
        // product id.
        Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    public static void Buy(string productId)
    {
        // Products become known only after OnInitialized, so initialization is checked first.
        if (IsInitialized())
        {
            // Fetch the Product reference to this item from Unity Purchasing's own inventory collection.
            var product = m_StoreController.products.WithID(productId);

            // Perform the purchase only if Unity IAP has retrieved the Product information AND the Product is available for purchase.
            if (product != null && product.availableToPurchase)
            {
                // This only starts the purchase. The reward comes later in ProcessPurchase, or
                // OnPurchaseFailed reports the failure.
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // asynchronously purchase the product
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Follows the same steps as Buy, so calling it starts a new purchase of the given product.
    /// </summary>
    public static void ConsumedProduct(string productId)
    {
        if (IsInitialized())
        {
            // Fetch the Product reference to this item from Unity Purchasing's own inventory collection.
            var product = m_StoreController.products.WithID(productId);

            // Perform the purchase only if Unity IAP has retrieved the Product information AND the Product is available for purchase.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // asynchronously purchase the product
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Maps a purchased id to its reward; an id not listed falls to default and grants nothing.
    /// Example: coin_30000 adds 30000 to the coin value.
    /// </summary>
    public static void BuySuccess(string inAppID)
    {
        switch (inAppID)
        {
            case coin_5000:
                GamePlayerPrefs.coin.Value += 5000;
                break;
            case coin_30000:
                GamePlayerPrefs.coin.Value += 30000;
                break;
            case coin_70000:
                GamePlayerPrefs.coin.Value += 70000;
                break;
            case coin_150000:
                GamePlayerPrefs.coin.Value += 150000;
                break;
            case diamond_150:
                GamePlayerPrefs.diamond.Value += 150;
                break;
            case diamond_1000:
                GamePlayerPrefs.diamond.Value += 1000;
                break;
            case diamond_2500:
                GamePlayerPrefs.diamond.Value += 2500;
                break;
            case diamond_6000:
                GamePlayerPrefs.diamond.Value += 6000;
                break;
            case star3Pack:
                // A hero is unlocked at level 1 only while still locked, so a hero the player
                // already owns keeps its level and the pack adds nothing for it.
                if (GameData.instance.GetHeroPrefsById("m35").unlock == 0)
                {
                    GameData.instance.GetHeroPrefsById("m35").unlock = 1;
                    GameData.instance.GetHeroPrefsById("m35").level = 1;
                }

                if (GameData.instance.GetHeroPrefsById("m5").unlock == 0)
                {
                    GameData.instance.GetHeroPrefsById("m5").unlock = 1;
                    GameData.instance.GetHeroPrefsById("m5").level = 1;
                }
                break;
            case star4Pack:
                if (GameData.instance.GetHeroPrefsById("m37").unlock == 0)
                {
                    GameData.instance.GetHeroPrefsById("m37").unlock = 1;
                    GameData.instance.GetHeroPrefsById("m37").level = 1;
                }

                if (GameData.instance.GetHeroPrefsById("n26").unlock == 0)
                {
                    GameData.instance.GetHeroPrefsById("n26").unlock = 1;
                    GameData.instance.GetHeroPrefsById("n26").level = 1;
                }
                break;
            case star5Pack:
                if (GameData.instance.GetHeroPrefsById("m23").unlock == 0)
                {
                    GameData.instance.GetHeroPrefsById("m23").unlock = 1;
                    GameData.instance.GetHeroPrefsById("m23").level = 1;
                }
                break;
            case star6Pack:
                if (GameData.instance.GetHeroPrefsById("m33").unlock == 0)
                {
                    GameData.instance.GetHeroPrefsById("m33").unlock = 1;
                    GameData.instance.GetHeroPrefsById("m33").level = 1;
                }
                break;
            case starterPack:
                GamePlayerPrefs.coin.Value += 3000;
                GamePlayerPrefs.diamond.Value += 100;
                GamePlayerPrefs.bombItem.Value += 3;
                GamePlayerPrefs.energyItem.Value += 3;
                // packPurchase slots 0, 1 and 2 record the starter, grow and hero packs as bought;
                // supportPack sets no slot.
                GamePlayerPrefs.packPurchase[0] = 1;
                break;
            case growPack:
                GamePlayerPrefs.coin.Value += 2000;
                GamePlayerPrefs.diamond.Value += 100;
                GamePlayerPrefs.refreshItem.Value += 6;
                GamePlayerPrefs.energyItem.Value += 6;
                GamePlayerPrefs.packPurchase[1] = 1;
                break;
            case heroPack:
                GamePlayerPrefs.coin.Value += 4000;
                GamePlayerPrefs.bombItem.Value += 10;
                GamePlayerPrefs.searchItem.Value += 10;
                // heroPack grants items plus a hero unlock under the same locked-only rule as the
                // star packs.
                if (GameData.instance.GetHeroPrefsById("m34").unlock == 0)
                {
                    GameData.instance.GetHeroPrefsById("m34").unlock = 1;
                    GameData.instance.GetHeroPrefsById("m34").level = 1;
                }

                GamePlayerPrefs.packPurchase[2] = 1;
                break;
            case supportPack:
                GamePlayerPrefs.coin.Value += 1000;
                GamePlayerPrefs.diamond.Value += 100;
                GamePlayerPrefs.bombItem.Value += 10;
                GamePlayerPrefs.energyItem.Value += 10;
                break;
            default:
                break;
        }
    }

}
