// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security) and its generated key classes GooglePlayTangle / AppleTangle, which the project does not hold: no key, so every receipt is refused.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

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

    public sealed class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        // Checking a receipt needs the store's key (the Tangle classes hold none) and a signed receipt; neither exists here, so every receipt is refused.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("No store key: the receipt cannot be checked");
        }
    }
}
