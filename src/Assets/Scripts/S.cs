/*
 * Holds shared constants, the shop catalogue and localization helpers. S.lots is the catalogue the
 * platforms search by sku when a purchase completes, and each lot ties a price, text and buy entry
 * on ShopView to its hint count. The SUtils string extensions look keys up through S.L and format
 * them only when arguments are given.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using System.Linq.Expressions;

namespace Assets.Scripts
{
    public class S
    {
        /// <summary>
        /// Passed to GoogleIAB.init by AndroidPlatform.
        /// </summary>
        public static readonly string IABKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        /// <summary>
        /// Price WinEditorPlatform reports for every product.
        /// </summary>
        public static string CoinsLotDummyPrice = "$1";
        /// <summary>
        /// The same four skus as the paid lots in lots.
        /// </summary>
        public static readonly string[] SKUS = new[]
                                               {
                                                   "com.meldefen.connect.hints1",
                                                   "com.meldefen.connect.hints2",
                                                   "com.meldefen.connect.hints3",
                                                   "com.meldefen.connect.hints4",
                                               };

        /// <summary>
        /// Read by both AbstractPlatform and AndroidPlatform for AppUrl.
        /// </summary>
        public static string GoogleAppUrl = "https://play.google.com/store/apps/details?id=com.meldefen.connect";
        
        public static readonly int SHOW_BIG_ADS_EVERY_PLAYS = 15;
        public static readonly int RATE_REQUEST_EVERY_PLAYS = 20;

	    public static readonly List<string> winWords = new List<string>()
	                                                   {
	                                                       "bravo",
															"bellissimo",
	                                                       "excellent",
	                                                       "exceptional",
	                                                       "great",
	                                                       "amazing",
														   "wow",
														   "nice_one",
														   "cool"
	                                                   };

        /// <summary>
        /// Holds four paid lots and one free lot. OnPurchaseComplete matches a purchase's productId
        /// against these skus, and the free lot uses the sku "free" with isFree set.
        /// </summary>
        public static List<ShopLot> lots = new List<ShopLot>()
                                           {
                                               new ShopLot()
                                               {
                                                   // Skus must stay unique: lookups use First, so a
                                                   // duplicate would hide the later lot.
                                                   sku = "com.meldefen.connect.hints1",
                                                   priceExpression = () => ShopView.Lot1Price,
                                                   textExpression = () => ShopView.Lot1Text,
                                                   buyExpression = () => ShopView.BuyLot1,
                                                   priceText = "$1.99",
                                                   hints = 10
                                               },
                                               new ShopLot()
                                               {
                                                   sku = "com.meldefen.connect.hints2",
                                                   priceExpression = () => ShopView.Lot2Price,
                                                   textExpression = () => ShopView.Lot2Text,
                                                   buyExpression = () => ShopView.BuyLot2,
                                                   priceText = "$4.99",
                                                   hints = 35,
                                                   removesAds = true
                                               },
                                               new ShopLot()
                                               {
                                                   sku = "com.meldefen.connect.hints3",
                                                   priceExpression = () => ShopView.Lot3Price,
                                                   textExpression = () => ShopView.Lot3Text,
                                                   buyExpression = () => ShopView.BuyLot3,
                                                   hints = 85,
                                                   priceText = "$7.99",
                                                   removesAds = true
                                               },
                                               new ShopLot()
                                               {
                                                   sku = "com.meldefen.connect.hints4",
                                                   priceExpression = () => ShopView.Lot4Price,
                                                   textExpression = () => ShopView.Lot4Text,
                                                   buyExpression = () => ShopView.BuyLot4,
                                                   hints = 9999,
                                                   priceText = "$14.99",
                                                   removesAds = true
                                               },
                                               new ShopLot()
                                               {
                                                   sku = "free",
                                                   priceExpression = () => ShopView.Lot5Price,
                                                   textExpression = () => ShopView.Lot5Text,
                                                   buyExpression = () => ShopView.BuyLot5,
                                                   hints = 1,
                                                   isFree = true
                                               },

                                           };

		
        /// <summary>
        /// Fetches the localized text for key through I2 Localization's ScriptLocalization.
        /// </summary>
        public static string L(string key)
        {
            return ScriptLocalization.Get(key);
        }
    }

	/// <summary>
	/// A shop entry: hints granted, whether it removes ads or is free, and a fixed priceText.
	/// removesAds and isFree default to false when not set, as in the first lot.
	/// </summary>
	public class ShopLot
	{
		public string sku;
		public int hints;
		public bool removesAds;
		public bool isFree;

		public string priceText;

		/// <summary>
		/// Stored as expression trees over ShopView members rather than as delegates, so code can
		/// inspect which member each one names as well as compile and run it.
		/// </summary>
		public Expression<Func<object>> priceExpression;
		public Expression<Func<object>> textExpression;
		public Expression<Func<object>> buyExpression;
	}

    public static class SUtils
    {
        /// <summary>
        /// Formats only when arguments are passed. With none, the localized string is returned
        /// unchanged, so any braces in it are left alone.
        /// </summary>
        public static string L(this string key, params object[] args)
        {
            var str = S.L(key);

            return args.Length == 0 ? str : string.Format(str, args);
        }

        public static string DynamicL(this string key, params object[] args)
        {
            // Keys are looked up under the "Dynamic/" prefix, so "win" becomes "Dynamic/win".
            var str = S.L("Dynamic/" + key);

            return (args.Length == 0) ? str : string.Format(str, args);
        }


        /// <summary>
        /// Writes the string itself to the Unity console.
        /// </summary>
        public static void Log(this string key)
        {
            UnityEngine.Debug.Log(key);
        }
    }
}
