using System.Collections.Generic;

namespace GarnoNo
{
    /// <summary>
    /// The purchase data and signature inside a Google Play receipt. A product without a receipt
    /// leaves both null.
    /// </summary>
    public class GooglePurchaseData
    {
        public string inAppPurchaseData;
        public string inAppDataSignature;

        public GooglePurchaseData(string receipt)
        {
            if (string.IsNullOrEmpty(receipt)
                || !(MiniJson.JsonDecode(receipt) is Dictionary<string, object> receiptData)
                || !receiptData.TryGetValue("Payload", out var payload)
                || !(MiniJson.JsonDecode(payload as string) is Dictionary<string, object> payloadData))
            {
                return;
            }

            inAppPurchaseData = payloadData.TryGetValue("json", out var json) ? json as string : null;
            inAppDataSignature = payloadData.TryGetValue("signature", out var signature) ? signature as string : null;
        }
    }
}
