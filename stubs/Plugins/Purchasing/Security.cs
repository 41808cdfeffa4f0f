// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): the validator
// parses a Unity IAP receipt and the Google Play purchase inside it, and throws
// IAPSecurityException for an empty or malformed one. There is no key material (see Tangle.cs), so
// no signature is checked.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    internal sealed class GooglePlayPurchaseReceipt : IPurchaseReceipt
    {
        public string transactionID { get; }
        public string productID { get; }
        public DateTime purchaseDate { get; }

        public GooglePlayPurchaseReceipt(string transactionID, string productID, DateTime purchaseDate)
        {
            this.transactionID = transactionID;
            this.productID = productID;
            this.purchaseDate = purchaseDate;
        }
    }

    public class CrossPlatformValidator
    {
        private readonly string bundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            // Both key arguments are ignored here, while Unity IAP's validator checks each Google
            // Play receipt's signature against the public key and throws when it does not match.
            bundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt))
                throw new IAPSecurityException("Empty receipt");

            var receipt = MiniJson.JsonDecode(unityIAPReceipt) as Dictionary<string, object>;
            if (receipt == null)
                throw new IAPSecurityException("Receipt is not a JSON object");
            string store = Field<string>(receipt, "Store");
            // Only Google Play receipts pass here, while Unity IAP's validator also validates
            // Apple store receipts against the Apple root certificate.
            if (store != GooglePlay.Name)
                throw new IAPSecurityException("Receipts from store '" + store + "' cannot be validated here");

            var payload = MiniJson.JsonDecode(Field<string>(receipt, "Payload")) as Dictionary<string, object>;
            if (payload == null)
                throw new IAPSecurityException("Receipt payload is not a JSON object");
            Field<string>(payload, "signature");
            var purchase = MiniJson.JsonDecode(Field<string>(payload, "json")) as Dictionary<string, object>;
            if (purchase == null)
                throw new IAPSecurityException("Google purchase data is not a JSON object");

            string packageName = Field<string>(purchase, "packageName");
            if (!string.IsNullOrEmpty(bundleId) && packageName != bundleId)
                throw new IAPSecurityException("Receipt is for package '" + packageName + "', not '" + bundleId + "'");

            long purchaseTime = Field<long>(purchase, "purchaseTime");
            if (purchaseTime < 0 || purchaseTime > DateTimeOffset.MaxValue.ToUnixTimeMilliseconds())
                throw new IAPSecurityException("Receipt purchase time is out of range");
            return new IPurchaseReceipt[]
            {
                new GooglePlayPurchaseReceipt(
                    Field<string>(purchase, "orderId"),
                    Field<string>(purchase, "productId"),
                    DateTimeOffset.FromUnixTimeMilliseconds(purchaseTime).UtcDateTime)
            };
        }

        private static T Field<T>(Dictionary<string, object> data, string key)
        {
            if (!data.TryGetValue(key, out object value) || !(value is T typed))
                throw new IAPSecurityException("Receipt field '" + key + "' is missing or malformed");
            return typed;
        }
    }
}
