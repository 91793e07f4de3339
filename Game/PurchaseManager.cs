/*
 * Keeps one persistent Unity IAP store listener across scenes and sells six consumable credit
 * packs. Awake destroys any duplicate instance and starts initialization. OnInitialized stores the
 * controller and extensions, and Purchase works only after both are set. Store results are passed
 * on to subscribers through OnPurchaseSuccess and OnPurchaseFail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    private static PurchaseManager instance;
    private IStoreController storeController;
    private IExtensionProvider storeExtensionProvider;
	
	public event Action<PurchaseEventArgs> OnPurchaseSuccess;
	public event Action<Product, PurchaseFailureReason> OnPurchaseFail;
    public static PurchaseManager Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed object as false, so a destroyed instance
            // is also looked up again.
            if (!instance) {
                instance = FindObjectOfType<PurchaseManager>();
            }
            return instance;
        }    
    }

    private bool IsInitialized
    {
        get
        {
            return storeController != null && storeExtensionProvider != null;
        }
    }

    private void Awake()
    {
        // A second copy found in a later scene removes its own GameObject, so only the first
        // stays.
        if (Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        // Keeps the listener alive across scene loads so store callbacks still have a receiver.
        DontDestroyOnLoad(this.gameObject);

        if (storeController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // Both store references are set together in OnInitialized, so a repeat call after success
        // does nothing.
        if (this.IsInitialized)
        {
            return;
        }

        // https://docs.unity3d.com/Packages/com.unity.purchasing@2.0/manual/doc/IAPOnPlatforms.html#unity-iap-googleplay
        // If present, must set your Base64-encoded public key property at run-time. This is the same public key from your Android Developer Console's Edit Profile page.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>()
                .SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        // The IDs here must match the products defined in the store, because WithID looks them up
        // by these strings.
        HashSet<ProductDefinition> products = new HashSet<ProductDefinition>
        {
            new ProductDefinition("creditos_2000", ProductType.Consumable),
            new ProductDefinition("creditos_5000", ProductType.Consumable),
            new ProductDefinition("creditos_10000", ProductType.Consumable),
            new ProductDefinition("creditos_50000", ProductType.Consumable),
            new ProductDefinition("creditos_100000", ProductType.Consumable),
            new ProductDefinition("creditos_200000", ProductType.Consumable)
        };
        builder.AddProducts(products);
        // Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        this.storeController = controller;
        this.storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // On failure the references stay null, so every later Purchase call logs and returns.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public void Purchase(string productId)
    {
        if(!this.IsInitialized)
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return;
        }

        Product product = this.storeController.products.WithID(productId);

        // WithID can return null for an unknown ID, so both null and unavailable products stop
        // here.
        if(product != null && product.availableToPurchase)
        {
            Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
            // The result arrives later through ProcessPurchase or OnPurchaseFailed.
            this.storeController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (this.OnPurchaseSuccess != null)
        {
            // Subscribers run synchronously, before the purchase is reported as done.
            this.OnPurchaseSuccess(args);
        }

        // Complete tells Unity IAP the transaction is finished, so it is not delivered again. This
        // happens whether or not a handler is subscribed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (this.OnPurchaseFail != null)
        {
            this.OnPurchaseFail(product, failureReason);
        }
    }
}
