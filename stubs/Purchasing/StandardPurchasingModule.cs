// Stand-in for the Unity IAP package: the store module, which here also holds the host's price text and paid marks.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The one store module. No money moves: a purchase is paid only if a test marked it.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        static readonly Dictionary<string, int> paid = new Dictionary<string, int>();

        /// <summary>Host setting: the price text every product shows.</summary>
        public static string PriceText = "$0.99";

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }

        /// <summary>Host call (tests only): the next purchase of this product is paid.</summary>
        public static void MarkPaid(string productId)
        {
            int n;
            paid.TryGetValue(productId, out n);
            paid[productId] = n + 1;
        }

        /// <summary>Uses up one paid mark of the product, if it has one.</summary>
        internal static bool TakePaid(string productId)
        {
            int n;
            if (!paid.TryGetValue(productId, out n) || n == 0)
                return false;
            paid[productId] = n - 1;
            return true;
        }
    }
}
