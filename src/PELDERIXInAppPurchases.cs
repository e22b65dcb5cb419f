using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

[Serializable]
public class SKU
{
    public string ID;
    public ProductType productType;
}

/// <summary>
/// Keeps one store listener across scenes. It forwards purchase results to the last object passed
/// to PurchaseItem or restorePurchases.
/// </summary>
public class PELDERIXInAppPurchases : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    public List<SKU> SKUS;
    public static PELDERIXInAppPurchases instance;
    /// <summary>
    /// A single static slot, so each new purchase or restore request replaces the previous
    /// receiver. Results reach only the most recent caller.
    /// </summary>
    private static IGSSInAppPurchases callbackObj;

    private static Action<bool> hp;

    public static void log(string msg)
    {
        Debug.Log(msg);
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            // Later copies are destroyed so only the first instance handles store callbacks.
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // Keeps the screen from dimming for the whole run of the app, not only during purchases.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //Check if not initialized already
        if (m_StoreController == null)
        {
            // The controller is static, so a reloaded scene does not initialize the store again.
            log("Initin IAP");
            InitializePurchasing();

            log("Init IAP Done");
        }
    }



    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Only Consumable and NonConsumable SKUs are registered. Other types in the list are
        // skipped and cannot be bought.
        foreach (var sku in SKUS)
        {
            if (sku.productType == ProductType.Consumable)
            {
                builder.AddProduct(sku.ID, UnityEngine.Purchasing.ProductType.Consumable);
            }
            else if (sku.productType == ProductType.NonConsumable)
            {
                builder.AddProduct(sku.ID, UnityEngine.Purchasing.ProductType.NonConsumable);
            }
        }

        // Initialization is asynchronous. Until OnInitialized sets both statics, BuyProductID and
        // restorePurchases only log a failure.
        UnityPurchasing.Initialize(this, builder);
        Debug.Log("SKU List Size::" + SKUS.Count);
    }


    static bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public static void BuyProductID(string productId)
    {


        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.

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

    public static void PurchaseItem(string sku, MonoBehaviour context)
    {

        if (context != null)
        {
            // If context does not implement IGSSInAppPurchases, this sets the slot to null. The
            // purchase still starts, and no one is told the result.
            callbackObj = context as IGSSInAppPurchases;
            BuyProductID(sku);
        }
    }


    public static void restorePurchases(MonoBehaviour context)
    {
        if (context != null)
        {
            callbackObj = context as IGSSInAppPurchases;

            // The receiver is replaced even when the store is not ready yet.
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

    }


    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        if (callbackObj != null)
        {
            callbackObj.PurchaseSuccessful(args.purchasedProduct.definition.id);
            print("InAppPurchases::callbackObj.PurchaseSuccessful");
        }
        else
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        // Always Complete, so the store finishes the transaction even when no receiver was told
        // about it.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// The receiver gets definition.id, while the log shows the store-specific ID.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {

        if (callbackObj != null)
            callbackObj.PurchaseFailed(product.definition.id);
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Reports "restored" in place of a product ID, so receivers must handle that value.
    /// </summary>
    public void onRestoreTransactionsFinished(bool success)
    {

        if (callbackObj != null)
        {
            callbackObj.PurchaseSuccessful("restored");

            print("InAppPurchases::callbackObj.PurchaseSuccessful");
        }
    }
}
