/*
 * Editor platform. Prices come from S.CoinsLotDummyPrice, and a purchase completes at once through
 * AndroidPlatform's handler without contacting any store.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

namespace Assets.Scripts.Controllers.Platform
{
    public class WinEditorPlatform : AbstractPlatform
    {
        public WinEditorPlatform()
        {
        }

        public override string MyName { get { return PlayerId; } }

        public override string GetPriceByProductId(string productId)
        {
            return S.CoinsLotDummyPrice;
        }

        public override void purchaseProduct(string productId)
        {
            // The purchase carries only productId, which is all OnPurchaseComplete reads to find
            // the lot.
            var dict = new Dictionary<string, object>();
            dict.Add("productId", productId);
         
            AndroidPlatform.OnPurchaseComplete(new GooglePurchase(dict));
        }

        public override void CheckPrerequisites()
        {
            ShowMissingPictures();
        }

        public static void ShowMissingPictures()
        {   
        }
    }
}
