/*
 * Wraps Unity IAP for seven consumable gem packs. Start calls InitializePurchasing, which
 * registers each product id for the Apple and Google stores and passes this object to
 * UnityPurchasing.Initialize as the listener. When the store answers, OnInitialized keeps the
 * controller and extension provider in static fields, and BuyProductID and RestorePurchase act
 * only once IsInitialized sees both. A finished purchase arrives in ProcessPurchase, which adds
 * that pack's gem amount to Singleton.Instance.cntJem and then calls SetState.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever InAppPurchaser woke last.
    /// </summary>
    public static InAppPurchaser instance;

    /// <summary>
    /// Static and null until OnInitialized runs, so every instance shares one store connection once
    /// it succeeds.
    /// </summary>
    private static IStoreController storeController;          // The Unity Purchasing system.
    private static IExtensionProvider extensionProvider;      // The store-specific Purchasing subsystems.

    //Your products IDs. They should match the ids of your products in your store.
    public const string productId1 = "atgems_100";
    public const string productId2 = "atgems_250";
    public const string productId3 = "atgems_700";
    public const string productId4 = "atgems_1800";
    public const string productId5 = "atgems_4000";
    public const string productId6 = "atgems_10000";
    public const string productId7 = "atgems_22000";

    private static Action<bool> onRestoreInvoke;
    private static Dictionary<string, int> mapDictIndex;

    private InAppPurchaser()
    {
    }
        
    void Awake()
    {
        instance = this;
    }
    
    // Use this for initialization
    void Start()
    {
        InitializePurchasing();
    }

    private bool IsInitialized()
    {
        // Both fields are assigned together in OnInitialized, so checking both is the same as
        // asking whether that callback has run.
        return (storeController != null && extensionProvider != null);
    }

    public void InitializePurchasing()
    {
        // Once OnInitialized has run, later calls return here and the products are not registered
        // again.
        if (IsInitialized()) return;

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        // Each pack uses the same id on both stores, and Consumable lets it be bought again and
        // again.
        builder.AddProduct(productId1, ProductType.Consumable, new IDs() { { productId1, AppleAppStore.Name }, { productId1, GooglePlay.Name }, });
        builder.AddProduct(productId2, ProductType.Consumable, new IDs() { { productId2, AppleAppStore.Name }, { productId2, GooglePlay.Name }, });
        builder.AddProduct(productId3, ProductType.Consumable, new IDs() { { productId3, AppleAppStore.Name }, { productId3, GooglePlay.Name }, });
        builder.AddProduct(productId4, ProductType.Consumable, new IDs() { { productId4, AppleAppStore.Name }, { productId4, GooglePlay.Name }, });
        builder.AddProduct(productId5, ProductType.Consumable, new IDs() { { productId5, AppleAppStore.Name }, { productId5, GooglePlay.Name }, });
        builder.AddProduct(productId6, ProductType.Consumable, new IDs() { { productId6, AppleAppStore.Name }, { productId6, GooglePlay.Name }, });
        builder.AddProduct(productId7, ProductType.Consumable, new IDs() { { productId7, AppleAppStore.Name }, { productId7, GooglePlay.Name }, });
                
        // Initialization is asynchronous, and the result comes back through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                // WithID looks up an id registered in InitializePurchasing; an unknown id gives
                // null and takes the failure branch below.
                Product product = storeController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing  product asychronously: '{0}'",
                        product.definition.id));

                    // Returns before the purchase ends, and the outcome comes later through
                    // ProcessPurchase or OnPurchaseFailed.
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log(
                        "BuyProductID: FAIL. Not  purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        catch (Exception e)
        {
            // The exception is logged and not rethrown, so the caller gets no sign that the
            // purchase failed.
            Debug.Log("BuyProductID: FAIL. Exception during purchase.  " + e);
        }
    }

    public void RestorePurchase()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is attempted only on iPhone and macOS players; every other platform logs and
        // stops.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            IAppleExtensions apple = extensionProvider.GetExtension<IAppleExtensions>();

            // The callback's bool only reports how the restore request ended, and any restored
            // purchase would arrive through ProcessPurchase.
            apple.RestoreTransactions
            (
                (bool result) =>
                {
                    Debug.Log("RestorePurchases  continuing: " + result +
                        ". If no further messages, no purchases available to  restore.");
                }
            );
        }

        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this  platform. Current = " +
                Application.platform);
        }
    }

    //
    // --- IStoreListener
    //
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");
        // From here on IsInitialized returns true, and buying and restoring are enabled.
        storeController = sc;
        extensionProvider = ep;
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        // The gem amount is chosen by product id, e.g. "atgems_700" adds 700; an id that matches
        // no case adds nothing.
        switch (args.purchasedProduct.definition.id)
        {
            case productId1:
                Singleton.Instance.cntJem += 100;
                break;
            case productId2:
                Singleton.Instance.cntJem += 250;
                break;
            case productId3:
                Singleton.Instance.cntJem += 700;
                break;
            case productId4:
                Singleton.Instance.cntJem += 1800;
                break;
            case productId5:
                Singleton.Instance.cntJem += 4000;
                break;
            case productId6:
                Singleton.Instance.cntJem += 10000;
                break;
            case productId7:
                Singleton.Instance.cntJem += 22000;
                break;
        }

        // Runs after every purchase, including ids that matched no case.
        Singleton.Instance.SetState();

        // Complete tells Unity IAP that the purchase is fully handled, so it is not delivered to
        // this listener again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // storeSpecificId is the same as the product id here, because InitializePurchasing maps
        // each id to itself on both stores.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}',  PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
