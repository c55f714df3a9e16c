/*
 * Wraps Unity IAP for the game store and keeps one manager alive across scenes. Start registers
 * the consumable and non-consumable ids; when the store is ready, OnInitialized stores its
 * controller and extension provider in static fields that IsInitialized checks. Buying, restoring
 * and price lookup all need that step. ProcessPurchase raises _OnPurchaseSuccessed, saves the
 * premium flag, unlocks the hero tied to an unlock id and logs to Firebase. OnPurchaseFailed
 * raises _OnPurchaseFailed and logs.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class IAPManager : MonoBehaviour, IStoreListener {
    private static IAPManager instance = null;
    public static IAPManager Instance {
        get {
            // Lazily finds an existing IAPManager or creates one, then marks it to survive scene
            // loads.
            if (instance == null) {
                instance = (IAPManager)FindObjectOfType(typeof(IAPManager));
                if (instance == null) {
                    instance = new GameObject ("IapManager").AddComponent<IAPManager>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        // Because the controller field is static, a later instance skips reinitializing once the
        // store is ready.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        // isPremium is restored from the saved pref.
        isPremium = Constant.GetBoolPref("premium", false);
	}

    void Update()
    {

    }

    /// <summary>
    /// Registered as Consumable, so each can be bought repeatedly.
    /// </summary>
    private string[] productIDsComsubable = {
        "hero_box", 
        "small_gem", "normal_gem", "big_gem", "huge_gem", "giant_gem"
    };

    /// <summary>
    /// Registered as NonConsumable; ProcessPurchase maps each of these ids to a hero unlock.
    /// </summary>
    private string[] productIDsNonComsubable = {
        "honner_unlock", "miner_unlock", "tin_unlock", "ada_unlock"
    };

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for(int i = 0; i < productIDsComsubable.Length; i++)
        {
            builder.AddProduct(productIDsComsubable[i], ProductType.Consumable);
        }

        for (int i = 0; i < productIDsNonComsubable.Length; i++)
        {
            builder.AddProduct(productIDsNonComsubable[i], ProductType.NonConsumable);
        }

        // Initialization is asynchronous, and the store answers through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProduct(string id)
    {
        BuyProductID(id);
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            // An unknown or unavailable id is only logged; no failure event is raised.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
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
        // Restore runs only on iPhone and macOS players through the Apple extension, and its
        // callback only logs the result.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
             Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public static bool isPremium = false;
    public static event PurchaseEvent _OnPurchaseSuccessed;
    public static event PurchaseEvent _OnPurchaseFailed;
    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (_OnPurchaseSuccessed != null)
        {
            _OnPurchaseSuccessed(args.purchasedProduct);

            Constant.SetBoolPref("premium", true);
            isPremium = true;

            // Ids are compared ordinally, and consumable ids unlock nothing here.
            if (String.Equals(args.purchasedProduct.definition.id, "honner_unlock", StringComparison.Ordinal))
            {
                Constant.UnlockHero(HeroData.HERO_TYPE.HONNER);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "miner_unlock", StringComparison.Ordinal))
            {
                Constant.UnlockHero(HeroData.HERO_TYPE.MINER);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "tin_unlock", StringComparison.Ordinal))
            {
                Constant.UnlockHero(HeroData.HERO_TYPE.TIN);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "ada_unlock", StringComparison.Ordinal))
            {
                Constant.UnlockHero(HeroData.HERO_TYPE.ADA);
            }
        }
        Constant.LogFirebaseEvent("IAP", new Firebase.Analytics.Parameter("Package name", args.purchasedProduct.definition.id), new Firebase.Analytics.Parameter("First purchase", "level_" + Constant.GetCurrentLevel()));
        Constant.LogFirebaseEvent("IAP", new Firebase.Analytics.Parameter("Status", "success"));
        // Complete tells Unity IAP that the purchase is finished and need not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (_OnPurchaseFailed != null)
        {
            _OnPurchaseFailed(product);
        }
        Constant.LogFirebaseEvent("IAP", new Firebase.Analytics.Parameter("Status", "fail"));
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public delegate void PurchaseEvent(Product productID);

    public string GetProductLocalizePrice(string productID)
    {
        // Stays empty when the store is not yet initialized.
        string pricestring = string.Empty;
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productID);
            pricestring = product.metadata.localizedPriceString;
        }
        return pricestring;
    }
}
