// Stand-in for the project's generated, obfuscated receipt-validation key files (GooglePlayTangle,
// AppleTangle in UnityEngine.Purchasing.Security). They stay missing in spirit: Data() gives no
// key material, nothing is decoded and no key is written here.
namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
