/*
 * Connects the shop to the in-app billing plugin. Purchases go straight to GoogleIAB, and a
 * completed purchase is matched to its ShopLot by sku and handed to the shop view.
 */
using System.Collections.Generic;
using Assets.MeldeFen.Common.Utils;
using Prime31;
using System.Linq;

namespace Assets.Scripts.Controllers.Platform
{
    public class AndroidPlatform : AbstractPlatform
    {
        public List<GoogleSkuInfo> skuInfos = null;
        public override string AppUrl { get { return S.GoogleAppUrl; } }

        /// <summary>
        /// First throws InvalidOperationException if no lot in S.lots has the purchased productId
        /// as its sku.
        /// </summary>
        public static void OnPurchaseComplete(GooglePurchase purchase)
        {
            Views.shopViewHandler.OnPurchaseSucceededEvent(S.lots.First(lot => lot.sku == purchase.productId));
        }

        public override void purchaseProduct(string productId)
        {
            GoogleIAB.purchaseProduct(productId);
        }

        public override string GetPriceByProductId(string productId)
        {
            if (skuInfos == null)
                return "$100";
            return skuInfos.First(info => info.productId.Equals(productId)).price;
        }

        public override void InitGameServices()
        {
        }

        /// <summary>
        /// The listener object is created before init is called, so it already exists when the
        /// plugin starts reporting events.
        /// </summary>
        public override void InitPaymentServices()
        {
            GoogleIAB.enableLogging(false);
            UnityUtils.createObject<MyGoogleIABEventListener>();
            GoogleIAB.init(S.IABKey);
        }

        public override bool NotOnline()
        {
            return false;
        }
    }
}
