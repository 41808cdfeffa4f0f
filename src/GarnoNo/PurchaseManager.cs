/*
 * Wraps Unity IAP for one non-consumable ad-removal product. Init registers the product under its
 * Google Play and Mac App Store ids and starts asynchronous initialization; the store then calls
 * back OnInitialized, ProcessPurchase or OnPurchaseFailed through IStoreListener. The controller
 * and extension references stored in OnInitialized are the shared state that purchase, price and
 * restore calls check through IsInitialized, so those calls act only after that callback. A
 * purchase shows the game's loading popup, and each store outcome hides it again. Validated
 * purchases raise OnPurchaseCompleted, and for the ad-removal id they clear the ad banner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace GarnoNo
{
    public class PurchaseManager : MonoSingleton<PurchaseManager>, IStoreListener
    {
        /// <summary>
        /// Raised from ProcessPurchase with the purchased product's definition id, and only after
        /// its receipt validates.
        /// </summary>
        public UnityAction<string> OnPurchaseCompleted;
        /// <summary>
        /// Raised at the end of OnInitialized, once the controller and extensions are stored.
        /// </summary>
        public UnityAction OnPurchaseInitialized;

        private IStoreController controller;
        private IExtensionProvider extensions;

        private bool isSubActive;

        /// <summary>
        /// True while no product holds a receipt and the subscription flag is false. Before
        /// initialization there is no controller, so the receipt check returns false and this
        /// reports ads.
        /// </summary>
        public bool HasAds { get => !CheckIfItemPurchased("removeads") && !IsSubActive; }
        public bool IsSubActive { get => isSubActive; private set => isSubActive = value; }

        public override void Init()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // The same product has a different id on each store. The IDs table maps the shared id
            // "removeads" to the store-specific ones, and the rest of the class uses only the
            // shared id.
            builder.AddProduct("removeads", ProductType.NonConsumable, new IDs
            {
                { "com.garnono.idledestruction.removeads", GooglePlay.Name },
                { "removeads", MacAppStore.Name }
            });

            // Initialize returns before the store answers, so controller stays null until
            // OnInitialized runs. The IsSubActive refresh on the next line therefore runs without
            // a controller and is repeated in that callback.
            UnityPurchasing.Initialize(this, builder);
            IsSubActive = CheckIfSubscriptionIsActive();
        }

        public void RemoveAds()
        {
            Purchase("removeads");
        }

        /// <summary>
        /// Logs and does nothing unless the store is initialized and the id names a product it
        /// marks as available. On success the loading popup stays up until ProcessPurchase or
        /// OnPurchaseFailed hides it.
        /// </summary>
        public void Purchase(string productId)
        {
            if (IsInitialized())
            {
                Product product = controller.products.WithID(productId);
                Debug.Log("Definition Id " + (product != null ? product.definition.id : null));
                if (product != null && product.availableToPurchase)
                {
                    ShowLoadingPopup();

                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    controller.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("Purchase: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("Purchase FAIL. Not initialized.");
            }
        }

        public string GetItemPriceText(string itemId)
        {
            // Returns "-" until initialization finishes, and afterwards the store's localized
            // price string, already formatted with its currency.
            return IsInitialized() ? controller.products.WithID(itemId).metadata.localizedPriceString : "-";
        }

        /// <summary>
        /// Scans the whole catalogue and returns true at the first product that carries a receipt.
        /// Returns false when uninitialized or when no product has one.
        /// </summary>
        public bool CheckIfItemPurchased(string itemId)
        {
            if (controller == null)
            {
                return false;
            }

            foreach (var product in controller.products.all)
            {
                var googleReceipt = new GooglePurchaseData(product.receipt);

                if (product.hasReceipt)
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckIfSubscriptionIsActive()
        {
            return false;
        }

        /// <summary>
        /// Restoring only runs on iPhone. On other platforms it logs and returns without showing
        /// the loading popup, so there is nothing to hide. Restored transactions arrive through
        /// ProcessPurchase; the callback below only reports whether the restore call finished and
        /// closes the popup.
        /// </summary>
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                ShowLoadingPopup();

                var appleExtensions = extensions.GetExtension<IAppleExtensions>();
                // Fetch the Apple store-specific subsystem.
                
                // Begin the asynchronous process of restoring purchases.
                appleExtensions.RestoreTransactions((result) =>
                {
                    // The result of the restoration process.
                    // If no further messages, no purchases available to restore.
                    if (result)
                    {
                        // Proceed for displaying whether restoring purchases happened or not.
                        Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                    }
                    else
                    {
                        // Restoration failed.
                    }
                    // Runs on both success and failure, pairing with the ShowLoadingPopup call
                    // above.
                    HideLoadingPopup();
                });
            }
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing.
            // Collect controller and extensions for purchase operations later.
            this.controller = controller;
            this.extensions = extensions;

            // Recomputed now that the controller exists, because the call in Init ran before the
            // store answered.
            IsSubActive = CheckIfSubscriptionIsActive();

            if (OnPurchaseInitialized != null)
            {
                OnPurchaseInitialized.Invoke();
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded.
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Receipt validation.
            bool validPurchase = true;
            // Checks the receipt against the Google Play and Apple tangle data and the app's
            // bundle identifier. Validate throws IAPSecurityException when the receipt fails, and
            // the catch below then clears validPurchase.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
                Application.identifier);
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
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

            // Only a validated receipt raises OnPurchaseCompleted and reaches the reward code; an
            // invalid one just closes the popup.
            if (validPurchase)
            {
                IsSubActive = CheckIfSubscriptionIsActive();
                Debug.Log("Starts Here");
                Debug.Log("Id" + e.purchasedProduct.definition.id);
                Debug.Log("Currency " + e.purchasedProduct.metadata.isoCurrencyCode);
                Debug.Log("localizedPrice " + e.purchasedProduct.metadata.localizedPrice);
                Debug.Log("transactionID " + e.purchasedProduct.transactionID);
                Debug.Log("receipt " + (string.IsNullOrEmpty(e.purchasedProduct.receipt) ? "none" : "present"));

                if (OnPurchaseCompleted != null)
                {
                    OnPurchaseCompleted.Invoke(e.purchasedProduct.definition.id);
                }

                string localizedPrice = e.purchasedProduct.metadata.localizedPriceString;
                string isoCurrency = e.purchasedProduct.metadata.isoCurrencyCode;
                // The receipt is a JSON object whose Payload field is itself JSON holding "json"
                // and "signature". Both levels are decoded before the values go to
                // CompletedAndroidPurchase, and one product id is excluded from this step.
                Dictionary<string, object> receiptData = (Dictionary<string, System.Object>)MiniJson.JsonDecode(e.purchasedProduct.receipt);

                if (receiptData != null && e.purchasedProduct.definition.id != "com.belvotec.slingdrift.vip")
                {
                    string payload = (string)receiptData["Payload"];
                    string productId = e.purchasedProduct.definition.id;
                    double unitPrice = 0;
                    // TryParse leaves unitPrice at 0 when the localized string carries a currency
                    // symbol; "$0.99", for example, fails to parse and 0 is passed on.
                    double.TryParse(localizedPrice, out unitPrice);
                    Dictionary<string, object> payloadData = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                    string json = (string)payloadData["json"];
                    string signature = (string)payloadData["signature"];

                    CompletedAndroidPurchase(productId, isoCurrency, 1, unitPrice, json, signature);
                }
            }

            // Reached for both valid and invalid receipts, and Complete is returned for both. The
            // store therefore treats the transaction as finished either way and does not deliver
            // it again.
            HideLoadingPopup();

            // Return a flag indicating whether this product has completely been received.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// The ad-removal product clears the current banner through AdsManager; other ids leave ads
        /// alone.
        /// </summary>
        private static void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string Receipt, string Signature)
        {
            if (ProductId == "removeads")
            {
                MonoSingleton<AdsManager>.Instance.ClearBanner();
            }
        }

        private static void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string TransactionId, string Receipt)
        {
            if (ProductId == "removeads")
            {
                MonoSingleton<AdsManager>.Instance.ClearBanner();
            }
        }

        /// <summary>
        /// Closes the loading popup that Purchase opened, whatever the failure reason.
        /// </summary>
        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            if (p == PurchaseFailureReason.PurchasingUnavailable)
            {
            }

            HideLoadingPopup();
        }

        private void ShowLoadingPopup()
        {
            MonoSingleton<GameManager>.Instance.ShowLoadingPopup();
        }

        private void HideLoadingPopup()
        {
            MonoSingleton<GameManager>.Instance.HideLoadingPopup();
        }

        public bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return controller != null && extensions != null;
        }
    }
}
