/*
 * Sets up Unity IAP with ten consumable level coin packs and one non-consumable ad-removal item,
 * then turns store callbacks into game effects. InitializePurchasing registers the product ids and
 * starts asynchronous setup. OnInitialized stores the controller and extension provider in static
 * fields, and every later call checks them through IsInitialized. buyWithRealMoney maps a shop
 * index to a product id and BuyProductID starts the purchase. The outcome returns through
 * ProcessPurchase, which credits homeMenuHandler.money or clears Adshandler.adsOn, or through
 * OnPurchaseFailed.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public static string kProductIDConsumable = "test_1";
    public static string kProductIDNonConsumable = "test_2_nc";


    /// <summary>
    /// These ids are used in three places: registered with the store in InitializePurchasing,
    /// rebuilt as "level" + index in buyWithRealMoney, and compared ordinally in ProcessPurchase.
    /// Any rename must keep the store catalogue and the "level" prefix in step.
    /// </summary>
    public static string kProductID_level1 = "level1";
    public static string kProductID_level2 = "level2";
    public static string kProductID_level3 = "level3";
    public static string kProductID_level4 = "level4";
    public static string kProductID_level5 = "level5";
    public static string kProductID_level6 = "level6";
    public static string kProductID_level7 = "level7";
    public static string kProductID_level8 = "level8";
    public static string kProductID_level9 = "level9";
    public static string kProductID_level10 = "level10";
    public static string kProductID_noads = "noads";

    /// <summary>
    /// Static, so the store handles outlive this component and are shared by every Purchaser
    /// instance. Both stay null until OnInitialized runs, and IsInitialized requires both.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    private static System.Action<bool> ie;

    void Start()
    {
        // Skips setup when an earlier instance already received a controller, so reloading the
        // scene does not register the catalogue again.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Level packs are consumable, so they can be bought again each time the shop offers them.
        // The ad-removal item is non-consumable, so the store keeps it owned and it can be
        // restored.
        builder.AddProduct(kProductID_level1, ProductType.Consumable);
        builder.AddProduct(kProductID_level2, ProductType.Consumable);
        builder.AddProduct(kProductID_level3, ProductType.Consumable);
        builder.AddProduct(kProductID_level4, ProductType.Consumable);
        builder.AddProduct(kProductID_level5, ProductType.Consumable);
        builder.AddProduct(kProductID_level6, ProductType.Consumable);
        builder.AddProduct(kProductID_level7, ProductType.Consumable);
        builder.AddProduct(kProductID_level8, ProductType.Consumable);
        builder.AddProduct(kProductID_level9, ProductType.Consumable);
        builder.AddProduct(kProductID_level10, ProductType.Consumable);
        builder.AddProduct(kProductID_noads, ProductType.NonConsumable);

        // Initialization finishes later through OnInitialized or OnInitializeFailed. Until then,
        // BuyProductID and RestorePurchases only log that the store is not initialized.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Index 1 to 10 becomes "level1" to "level10", so 4 gives "level4", and any index of 11 or
    /// more buys "noads". An index below 1 forms an id such as "level0" that is not registered, so
    /// BuyProductID logs its not-found failure.
    /// </summary>
    public void buyWithRealMoney(int index)
    {
        if (index < 11)
        {
            Debug.Log("level" + index);
            BuyProductID("level" + index);
        }
        else
        {
            BuyProductID("noads");
        }
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID yields null for an id absent from the catalogue. Either that or an
            // unavailable product ends in the failure log, with no purchase started.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // The result arrives asynchronously, through ProcessPurchase on success or
                // OnPurchaseFailed otherwise.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is only requested on iOS and macOS players; every other platform logs a
        // failure and does nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // The callback only reports whether the restore request ran. Each restored transaction
            // is delivered separately through ProcessPurchase, where a restored "noads" turns ads
            // off again.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Only logged: the static handles stay null, so every later purchase or restore attempt stops
    /// at its not-initialized check.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Each branch credits half the matching level's requirement using integer division, so a
        // levelRequirement[1] of 1001 adds 500. The shop's slot 3 displays the same halved value,
        // so the coins credited equal the amount shown.
        if (String.Equals(args.purchasedProduct.definition.id, kProductID_level1, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[1] / 2;
            Debug.Log("bought level 1");

        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_level2, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[2] / 2;
            Debug.Log("bought level 2");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_level3, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[3] / 2;
            Debug.Log("bought level 3");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_level4, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[4] / 2;
            Debug.Log("bought level 4");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_level5, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[5] / 2;
            Debug.Log("bought level 5");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_level6, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[6] / 2;
            Debug.Log("bought level 6");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_level7, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[7] / 2;
            Debug.Log("bought level 7");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_level8, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[8] / 2;
            Debug.Log("bought level 8");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_level9, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[9] / 2;
            Debug.Log("bought level 9");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_level10, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            homeMenuHandler.money += adjustments.levelRequirement[10] / 2;
            Debug.Log("bought level 10");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_noads, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // Clears the static flag that shophandler reads when deciding whether slot 3 may offer
            // ad removal.
            Adshandler.adsOn = false;

            Debug.Log("bought noads");
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete is returned for every id, recognized or not, telling the store the transaction
        // is finished so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id rather than the catalogue id, and grants nothing.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
