/*
 * Wraps Unity IAP for consumable products and reports results through the public Action fields.
 * Initialize registers the product ids and passes this object to UnityPurchasing as the store
 * listener, and OnInitialized stores the controller. PurchaseItem starts a purchase.
 * ProcessPurchase receives it, keeps the product, sends its receipt to the game server and leaves
 * the store transaction pending. ConfirmPendingPurchase finishes the purchase with the store and
 * clears the state. isPurchaseInProgress and purchasedProduct are the state that every step
 * shares.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : Singleton<IAPManager>, IStoreListener
{
    private IStoreController storeController;
    private IAppleExtensions appleExtensions;
    /// <summary>
    /// Set by a purchase, a resume or an iOS restore, and cleared by a confirm, cancel, failure or
    /// restore result. While set, it blocks new purchases, and it decides whether ProcessPurchase
    /// uploads the receipt.
    /// </summary>
    private bool isPurchaseInProgress;
    private bool isInitialized;
    /// <summary>
    /// Passed to the retry dialog when a receipt upload fails.
    /// </summary>
    private Transform targetTransform;
    /// <summary>
    /// The last product delivered to ProcessPurchase. It is held until ConfirmPendingPurchase or
    /// ResetPurchaseParams clears it, so an unconfirmed purchase can be resumed.
    /// </summary>
    private Product purchasedProduct;
    private string paymentOption;

    // 購入処理のバインド
    public Action<Product[], Product> onCompleteInitialize;
    public Action<Product> onPurchaseSucceed;
    public Action<Product, PurchaseFailureReason> onPurchaseFailed;
    /// <summary>
    /// Receives the delivered product and whether a purchase was in progress, which tells a
    /// requested purchase apart from one the store delivered while idle.
    /// </summary>
    public Action<Product, bool> onPurchased;
    public Action<Product> onRestoreSucceed;
    public Action onRestoreFailed;

    //	初期化する
	public void Initialize(List<string> productIds)
	{
        // A repeat call does not reinitialize; it reports the products already loaded and any held
        // product straight away.
        if (isInitialized)
        {
            if (onCompleteInitialize != null)
            {
                onCompleteInitialize(storeController.products.all, purchasedProduct);
            }
            return;
        }

        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(module);
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

        foreach (string productId in productIds)
        {
            Debug.Log("[IAP] productId:" + productId);
            builder.AddProduct(productId, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
	}

    //  アイテムの購入を試みる
    public bool PurchaseItem(string productId, Transform targetTransform, string option)
    {
        this.targetTransform = targetTransform;
        this.paymentOption = option;

        // Returns false without starting anything while another purchase, resume or restore holds
        // the flag.
        if (isPurchaseInProgress)
        {
            Debug.Log("Please wait, purchasing ...");
            return false;
        }

        // storeController is set only in OnInitialized, so initialization must have succeeded
        // before this call.
        Product product = storeController.products.WithID(productId);
        if (product == null || !product.availableToPurchase)
        {
            Debug.Log("productId is invalid ...");
            return false;
        }

        isPurchaseInProgress = true;
        // The outcome arrives later in ProcessPurchase or OnPurchaseFailed.
        storeController.InitiatePurchase(product, "YOUR_DEVELOPER_PAYLOAD");
        return true;
    }


    //  アイテムの購入を試みる
    public bool ForwardRemainProcess(string productId, Transform targetTransform, string option)
    {
        if (isPurchaseInProgress)
        {
            Debug.Log("Please wait, purchasing ...");
            return false;
        }

        // Resuming needs a held product whose id equals the requested one. For example, after
        // CancelPurchase the held product stays pending, and this call sends its receipt again.
        if (purchasedProduct == null)
        {
            Debug.Log("purchasedProduct not found.");
            return false;
        }

        if(purchasedProduct.definition.id != productId)
        {
            Debug.Log("productId is invalid ...");
            return false;
        }

        this.targetTransform = targetTransform;
        this.paymentOption = option;

        isPurchaseInProgress = true;
        // The store transaction still stays pending until ConfirmPendingPurchase.
        RequestBillingSaveReceipt(purchasedProduct.definition.id, 
                                  (float)purchasedProduct.metadata.localizedPrice, 
                                  purchasedProduct.transactionID, 
                                  purchasedProduct.receipt, 
                                  this.paymentOption);
        return true;
    }

    public void ConfirmPendingPurchase()
    {
        // With no purchase in progress, nothing is confirmed and onRestoreFailed is invoked
        // instead.
        if (!isPurchaseInProgress)
        {
            if (onRestoreFailed != null)
            {
                onRestoreFailed();
            }
            return;
        }

        // The confirm must come before the reset, because the reset nulls purchasedProduct.
        storeController.ConfirmPendingPurchase(purchasedProduct);
        ResetPurchaseParams();
    }

    public void ResetPurchaseParams()
    {
        isPurchaseInProgress = false;
        purchasedProduct = null;
    }

    public void CancelPurchase()
    {
        // Clears only the flag; purchasedProduct is kept so ForwardRemainProcess can resume it.
        isPurchaseInProgress = false;
    }

    // 購入を復元する
    public void RestoreItem()
    {
        if (!isInitialized)
        {
            return;
        }

        // Restore runs only on iPhone; on other platforms this call changes nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            appleExtensions.RestoreTransactions(OnTransactionsRestored);
            isPurchaseInProgress = true;
        }
    }

    /// <summary>
    /// Uploads a receipt to the game server. On success it reports the purchasedProduct field, not
    /// the arguments, through onPurchaseSucceed and leaves the flag set for ConfirmPendingPurchase.
    /// On error, the retry dialog either re-sends the same arguments or reports
    /// DuplicateTransaction and clears the flag.
    /// </summary>
    private void RequestBillingSaveReceipt(string productId, float yen, string transactionId, string receipt, string option)
    {
        BillingsSaveReceiptApiModel model = new BillingsSaveReceiptApiModel();

        var parameters = new BillingsSaveReceiptApiModel.Parameter();
        parameters.productId = productId;
        // yen is the store's localized price cast from decimal to float, in whatever currency the
        // store reports.
        parameters.yen = yen;
        parameters.transactionId = transactionId;
        parameters.receipt = receipt;
        parameters.option = option;

        Debug.Log("[IAP] productId:" + productId);
        Debug.Log("[IAP] yen:" + yen);
        Debug.Log("[IAP] transactionId:" + transactionId);
        Debug.Log("[IAP] receipt:" + receipt);
        Debug.Log("[IAP] option:" + option);

        NetworkManager.I.Request<BillingsSaveReceiptApiModel.Parameter, BillingsSaveReceiptApiModel>(
            model.url, parameters, (ret) =>
            {
                NetworkUtil.ErrorType errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
                switch (errorType)
                {
                    case NetworkUtil.ErrorType.SUCCESS:
                        if (onPurchaseSucceed != null)
                        {
                            onPurchaseSucceed(this.purchasedProduct);
                        }
                        break;
                    default:
                        NetworkUtil.OpenRetryDialog(
                            ret.error.errorString,
                            this.targetTransform,
                            () =>
                            {
                                RequestBillingSaveReceipt(productId, yen, transactionId, receipt, option);
                            },
                            () =>
                            {
                                if (onPurchaseFailed != null)
                                {
                                    onPurchaseFailed(
                                        this.purchasedProduct, 
                                        PurchaseFailureReason.DuplicateTransaction
                                    );
                                }
                                this.isPurchaseInProgress = false;
                            }
                        );
                        // Disabled when the retry dialog opens; each request re-enables it just
                        // after being issued.
                        CommonColider.I.SetEnabled(false);
                        break;
                }
            }
        );

        CommonColider.I.SetEnabled(true);
    }

    #region IStoreListenerの実装

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        isInitialized = true;
        storeController = controller;
        appleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred purchases are only logged, so the flag stays set until a later result arrives.
        appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        Debug.Log("Available items:");
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",
                    new[]
                    {
                        item.definition.id,
                        item.definition.storeSpecificId,
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString,
                        item.transactionID,
                        item.receipt
                    }));
            }
        }

        if (onCompleteInitialize != null)
        {
            onCompleteInitialize(storeController.products.all, purchasedProduct);
        }
    }

    /// <summary>
    /// Only logs: isInitialized stays false and no callback fires, so a later Initialize call
    /// starts over.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        // The product is kept even when no purchase was requested, so a purchase delivered while
        // idle can be resumed with ForwardRemainProcess.
        purchasedProduct = e.purchasedProduct;
        if (isPurchaseInProgress)
        {
            RequestBillingSaveReceipt(e.purchasedProduct.definition.id,
                (float)e.purchasedProduct.metadata.localizedPrice,
                e.purchasedProduct.transactionID,
                e.purchasedProduct.receipt,
                this.paymentOption);
        }
        if (onPurchased != null)
        {
            onPurchased(purchasedProduct, isPurchaseInProgress);
        }

        // Pending keeps the transaction open with the store until ConfirmPendingPurchase, so an
        // unconfirmed purchase is delivered again after the next initialization.
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
        if (onPurchaseFailed != null)
        {
            onPurchaseFailed(item, r);
        }
        // purchasedProduct is left untouched; only the flag is cleared.
        isPurchaseInProgress = false;
    }

    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
        isPurchaseInProgress = false;
        // onRestoreSucceed receives purchasedProduct, which is null when nothing is held.
        if (success)
        {
            if (onRestoreSucceed != null)
            {
                onRestoreSucceed(purchasedProduct);
            }
        }
        else
        {
            if (onRestoreFailed != null)
            {
                onRestoreFailed();
            }
        }
    }

    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    #endregion
}
