/*
 * Wraps Unity IAP as a single store listener. Init registers each entry of iaps as a product under
 * its iapName, sets its iapid to its list index, creates a local receipt validator and starts
 * UnityPurchasing. OnInitialized stores the controller, replays existing receipts through
 * CheckBuyedProducts and only then marks the controller ready. InitiatePurchase shows a blocking
 * overlay and starts a store purchase, which ProcessPurchase or OnPurchaseFailed later settles by
 * clearing the in-progress flag and hiding the overlay. On Android, iPhone and macOS players,
 * receipts are validated and matching IAPs get Buyed called. Log writes to the console and to an
 * optional on-screen Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

public class IAPController : MonoBehaviour, IStoreListener
{
    public GameObject iapPrefab;
    /// <summary>
    /// Set by the first Awake or by Instance(). Awake removes any later duplicate component.
    /// </summary>
    static IAPController instance;
    public List<IAP> iaps;
    /// <summary>
    /// The IAP most recently matched. InitiatePurchase sets it, and receipt matching overwrites it.
    /// </summary>
    private IAP purchasedItem;
    private IStoreController m_Controller;             // The Unity Purchasing system.
    private IAppleExtensions m_AppleExtensions;        // The store-specific Purchasing subsystems.
    private bool m_PurchaseInProgress;                 // Indicates whether a purchase is in progress.
    /// <summary>
    /// True while an Apple restore is running. InitiatePurchase ignores calls during that time.
    /// </summary>
    private bool restoring = false;
    private Selectable m_InteractableSelectable;
    public GameObject block;
    private CrossPlatformValidator validator;
    public Text log;
    private ConfigurationBuilder builder;

    /// <summary>
    /// Makes Init run its body only once, even if it fails afterwards.
    /// </summary>
    private bool inited = false;

    /// <summary>
    /// Set only in OnInitialized, after CheckBuyedProducts has run.
    /// </summary>
    private bool ready = false;

    /// <summary>
    /// Passed to the Google Play configuration as the public key in Init.
    /// </summary>
    public string googleKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    [Header("Автоматическая инициализация")]
    public bool initializeAutomatic = true;

    /// <summary>
    /// Finds an existing component or creates one on a new GameObject. Init is then called, and it
    /// returns early if Awake already ran it.
    /// </summary>
    public static IAPController Instance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<IAPController>();
            if (instance == null)
            {
                GameObject spare = new GameObject("IAPController");
                instance = spare.AddComponent<IAPController>();
            }
            instance.Init();
        }

        return instance;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred purchases are only logged. The in-progress flag stays set until ProcessPurchase
        // or OnPurchaseFailed clears it.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        Log("Available items:");
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
                Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString
                    }));
        }
        CheckBuyedProducts();
        ready = true;
    }

    /// <summary>
    /// The new iapid equals the IAP's list index, the same numbering Init uses. GetPrice and
    /// InitiatePurchase use that index into products.all.
    /// </summary>
    public void AddIap(IAP iap)
    {
        iap.iapid = iaps.Count;
        iaps.Add(iap);
    }

    public void RestorePurchases()
    {
        // Does nothing until OnInitialized has set ready.
        if (!ready)
        {
            // Не можем восстановить покупки пока не инициализировались менеджеры
            return;
        }

        restoring = true;

        m_AppleExtensions.RestoreTransactions(result =>
        {
            restoring = false;
            if (result)
            {
                Log("Restoration process ok");
            }
            else
            {
                Log("Restoration process failed");
            }
        });
    }

    public void Log(string s)
    {
        Debug.Log(s);
        if (log != null)
            log.text += s + "\n";
    }

    /// <summary>
    /// Null still reaches Debug.Log but is not appended to the on-screen text.
    /// </summary>
    void Log(object s)
    {
        Debug.Log(s);
        if (log != null)
            if (s != null)
                log.text += s.ToString() + "\n";
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Log("[ProcessPurchase]");
        Log("Purchased item " + (purchasedItem == null ? "null" : purchasedItem.iapid.ToString()));

        Log("Purchase OK: " + e.purchasedProduct.definition.id);
        // Cleared before validation, so a purchase is no longer in progress even if its receipt is
        // rejected.
        m_PurchaseInProgress = false;
        if (e.purchasedProduct.hasReceipt)
            for (int i=0;i< iaps.Count;i++)
                if(iaps[i].iapName.Equals(e.purchasedProduct.receipt))
                {
                    purchasedItem = iaps[i];
                    break;
                }

        // On other platforms, such as the editor, no IAP is unlocked here.
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.OSXPlayer)
        {
            try
            {
                var result = validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Log("Receipt is valid. Contents:");
                // A receipt can list several entries. Each one looks up its IAP by productID and
                // calls Buyed if one matches.
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Log(productReceipt.productID);
                    Log(productReceipt.purchaseDate);
                    Log(productReceipt.transactionID);
                    Log("Calling onPurchaseComplete");
                    purchasedItem = null;
                    for (int i = 0; i < iaps.Count; i++)
                        if (iaps[i].iapName.Equals(productReceipt.productID))
                        {
                            purchasedItem = iaps[i];
                            break;
                        }
                    if (purchasedItem != null)
                        purchasedItem.Buyed();
                }
            }
            catch (System.Exception ex)
            {
                Log("Invalid receipt, not unlocking content " + ex);
            }
        }
        HideBlock();
        // Return a flag indicating whether this product has completely been received, or if the application needs
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still
        // saving purchased products to the cloud, and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Clears the in-progress flag and hides the overlay so the player can try again.
    /// </summary>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
    {

        Log("Purchase failed: " + item.definition.id);
        Log(reason);
        m_PurchaseInProgress = false;
        HideBlock();
    }


    /// <summary>
    /// ready stays false, so Ready() keeps reporting false. inited stays true, so Init will not
    /// retry.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Log("Billing failed to initialize!");
        Log("Configuring " + builder.products.Count);
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Log("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Log("No products available for purchase!");
                break;
        }
    }

    public void Awake()
    {
        Log("Awake");
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            if (instance != this)
            {
                // Only this component is destroyed; its GameObject and other components stay.
                Destroy(this);
                return;
            }
        }

        if (initializeAutomatic && !inited)
        {
            Init();
        }
    }

    public void Init()
    {
        Log("Initialize purchasing " + inited);
        Log("Key: " + googleKey);
        if (inited)
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();
        builder = ConfigurationBuilder.Instance(module);
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(googleKey);

        for (int i=0;i<iaps.Count;i++)
        {
            // Consumable unless the IAP is flagged nonconsumable.
            ProductType iapType = ProductType.Consumable;
            if (iaps[i].nonconsumable)
                iapType = ProductType.NonConsumable;
            Log("Add "+ iaps[i].iapName);
            builder.AddProduct(iaps[i].iapName, iapType);
            iaps[i].iapid = i;
        }


        // Create the CrossPlatformValidator instance. This step is only necessary
        // if you plan to use CrossPlatformValidator to perform local receipt validation.
        // If you are using Unity IAP's server-side receipt validator, you should not
        // use local validation.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), 
            AppleTangle.Data(), Application.identifier);

        Log("Configuring " + builder.products.Count);
        UnityPurchasing.Initialize(this, builder);

        // Set after Initialize is requested, not when it succeeds. Success is reported through
        // ready.
        inited = true;
    }

    /// <summary>
    /// Clears the restoring flag so purchases can start again.
    /// </summary>
    private void OnTransactionsRestored(bool success)
    {
        restoring = false;
        Log("Transactions restored.");
    }

    private void OnDeferred(Product item)
    {
        Log("Purchase deferred: " + item.definition.id);
    }

    /// <summary>
    /// Does nothing before OnInitialized. Every product holding a receipt is sent to
    /// RestoreProduct.
    /// </summary>
    public void CheckBuyedProducts()
    {
        if (m_Controller == null)
            return;

        Log("[CheckBuyedProducts]");

        for(int i=0;i<m_Controller.products.all.Length;i++)
        {
            Product product = m_Controller.products.all[i];
            string text = product.definition.id;
            text += "\n" + product.definition.type;
            text += "\n" + product.receipt;
            text += "\n" + string.Format("{0} - {1}", product.metadata.localizedTitle, product.metadata.localizedPriceString);
            Log(text);
            Log(product.hasReceipt);
            if (product.hasReceipt)
                RestoreProduct(product);
        }
    }

    /// <summary>
    /// Follows the same validation steps as ProcessPurchase, but calls Buyed only on matched IAPs
    /// whose isRestore is set.
    /// </summary>
    private void RestoreProduct(Product purchasedProduct)
    {
        Log("Restoring "+(!(purchasedProduct==null)));

        m_PurchaseInProgress = false;
        if (purchasedProduct.hasReceipt)
            for (int i = 0; i < iaps.Count; i++)
                if (iaps[i].iapName.Equals(purchasedProduct.receipt))
                {
                    purchasedItem = iaps[i];
                    break;
                }

        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.OSXPlayer)
        {
            try
            {
                var result = validator.Validate(purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Log(productReceipt.productID);
                    Log(productReceipt.purchaseDate);
                    Log(productReceipt.transactionID);
                    Log("Calling onPurchaseComplete");

                    purchasedItem = null;
                    for (int i = 0; i < iaps.Count; i++)
                        if (iaps[i].iapName.Equals(productReceipt.productID))
                        {
                            purchasedItem = iaps[i];
                            break;
                        }
                    if (purchasedItem != null && purchasedItem.isRestore)
                        purchasedItem.Buyed();
                }
            }
            catch (System.Exception ex)
            {
                Log("Invalid receipt, not unlocking content "+ ex);
            }
        }
        HideBlock();
    }

    /// <summary>
    /// Ignored during a purchase or a restore, and for indexes outside products.all. The same index
    /// also selects iaps[i]. m_Controller is only set after OnInitialized, so call this only once
    /// Ready() is true.
    /// </summary>
    public void InitiatePurchase(int i)
    {
        Log("Initiate purchase " + i + " " + m_PurchaseInProgress);
        if (m_PurchaseInProgress || restoring)
        {
            return;
        }
        if (i < 0 || i >= m_Controller.products.all.Length)
        {
            return;
        }

        ShowBlock();

        purchasedItem = iaps[i];

        m_PurchaseInProgress = true;
        m_Controller.InitiatePurchase(m_Controller.products.all[i]);
    }

    public void InitiatePurchase(IAP iap)
    {
        InitiatePurchase(iap.iapid);
    }

    /// <summary>
    /// Cancels the pending 5-second timer so an older timer cannot hide a later overlay.
    /// </summary>
    private void HideBlock()
    {
        CancelInvoke("HideBlock");
        if (block != null)
            block.SetActive(false);
    }

    private void ShowBlock()
    {
        if (block != null)
            block.SetActive(true);
        // Hides the overlay after 5 seconds as a fallback if no store callback arrives first.
        Invoke("HideBlock", 5);
    }

    public bool Ready()
    {
        return ready;
    }

    /// <summary>
    /// Returns an empty string for an index outside products.all.
    /// </summary>
    public string GetPrice(int i)
    {
        if (i < 0 || i >= m_Controller.products.all.Length)
        {
            return string.Empty;
        }
        Product product = m_Controller.products.all[i];
        return product.metadata.localizedPriceString;
    }

    public void ClearConsole()
    {
        if(log!=null)
            log.text = string.Empty;
    }

    /// <summary>
    /// Exact, case-sensitive comparison against each registered iapName.
    /// </summary>
    public bool CheckForIAPNAme(string iapName)
    {
        for (int i = 0; i < iaps.Count; i++)
            if (iaps[i].iapName == iapName)
                return true;
        return false;
    }
}
