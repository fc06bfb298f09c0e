/*
 * Manages the game's in-app purchases: it registers each purchasable skin with Unity IAP, starts
 * purchases, and records completed ones in a JSON file so they survive restarts. Awake loads the
 * stored record and then starts store initialization; purchases work only after OnInitialized has
 * handed over the controller and extensions. Each completed purchase is added to iapData, saved at
 * once and announced through PurchaseCompleted. RestorePurchasesFromIAPData replays every stored
 * id through the same event, so listeners can unlock items without contacting the store.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using Newtonsoft.Json;

public class MyIAPManager : ISSingleton<MyIAPManager>, IStoreListener {
    IStoreController storeController; // The Unity Purchasing system.
    IExtensionProvider storeExtensionProvider;

    /// <summary>
    /// Starts with an empty handler, so raising the event never fails for lack of subscribers.
    /// </summary>
    public event Action<string> PurchaseCompleted = productId => { };

    public IAPData iapData;

    const string iapDataPath = "iapdata.bin";
    
    public IStoreController GetStoreController() {
        return storeController;
    }

    void Awake() {
        // Loading comes first so purchase records are in place before the store can deliver any
        // purchase through ProcessPurchase.
        Load();

        if(storeController == null) {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() {
        if(IsInitialized()) {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Every skin with a non-empty purchase id becomes a non-consumable product; skins without
        // one are left out of the catalog.
        var skinData = ISSingleton<GameManager>.Instance.skins;
        foreach(var data in skinData) {
            if(!string.IsNullOrEmpty(data.parchaseId)) {
                builder.AddProduct(data.parchaseId, ProductType.NonConsumable);
            }
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized() {
        // Both references arrive together in OnInitialized; until then the store calls below are
        // refused with a log message.
        return storeController != null && storeExtensionProvider != null;
    }

    public void BuyProduct(string productId) {
        // If Purchasing has been initialized ...
        if(IsInitialized()) {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = storeController.products.WithID(productId);
            
            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if(product != null && product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                storeController.InitiatePurchase(product);
            } else {                
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else {            
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
    
    public void RestorePurchases() {
        if(!IsInitialized()) {            
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Transaction restore is offered only on Apple platforms; restored transactions come back
        // through ProcessPurchase like new purchases.
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {            
            Debug.Log("RestorePurchases started ...");

            var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
            
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else {            
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {        
        Debug.Log("OnInitialized: PASS");
        
        this.storeController = controller;
        this.storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {        
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {        
        // The id is recorded and written to disk before listeners are told, so the record exists
        // even if a handler throws.
        iapData.AddPurchase(args.purchasedProduct.definition.id);
        Save();
        PurchaseCompleted(args.purchasedProduct.definition.id);

        Debug.Log("OnProcessPurchase Completed: " + args.purchasedProduct.definition.id);
        
        // Complete tells Unity IAP the transaction is finished, so the store does not deliver it
        // again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {        
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
    
    [ContextMenu("Save")]
    public void Save() {
        var json = JsonConvert.SerializeObject(iapData);
        SaveUtils.SaveJSON(iapDataPath, json);
    }
    
    public void RestorePurchasesFromIAPData() {
        foreach(var purchase in iapData.purchases) {
            PurchaseCompleted(purchase);
        }
    }

    [ContextMenu("Load")]
    public void Load() {
        // The current iapData is serialized and passed along with the path, and whatever JSON
        // SaveUtils returns is deserialized to replace iapData.
        var json = JsonConvert.SerializeObject(iapData);
        var data = SaveUtils.LoadJSON(iapDataPath, json);
        iapData = JsonConvert.DeserializeObject<IAPData>(data);
    }
}
