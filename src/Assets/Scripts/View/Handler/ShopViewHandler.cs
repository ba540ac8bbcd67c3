/*
 * Shop screen for the lots in S.lots. The banner ad is hidden while the shop is open and shown
 * again on Close. A free lot is offered according to save.HasFree, while paid lots go to
 * GoogleIAB.purchaseProduct, or grant hints at once in the editor. OnPurchaseSucceededEvent logs
 * the purchase and hands it to AddHintsFromLot, which saves the hints and refreshes the hint
 * labels on both the shop and the board.
 */
using System;
using System.Linq.Expressions;
using Assets.Scripts.Ads;
using Assets.Scripts.Analytics;
using Gamelogic;
using Prime31;
using UnityEngine;

namespace Assets.Scripts.View.Handler
{
    public class ShopViewHandler : AbstractViewHandler
    {
        public override Expression<Func<object>> propertyExpression
        {
            get { return () => ShopView.IsVisible; }
        }

        public override bool OnBackButton()
        {
            Close();
            return true;
        }

        public override void Close()
        {
            base.Close();
            AdMob.ShowBanner();
        }

        public void Open()
        {
            Singleton<AnalyticsInst>.Instance.LogScreen("ShopView");
            AdMob.HideBanner();
            OpenSelf();
            binding.SetOnClick(() => ShopView.Back, Close);

            // Each lot gets its texts and buy button from its own expressions.
            for (var i = 0; i < S.lots.Count; i++)
            {
                var lot = S.lots[i];

                if (lot.isFree)
                {
                    // A free lot that is not available shows the localized "come" and "tomorrow"
                    // texts, and continue skips binding a click for it.
                    if (!save.HasFree)//get free hint only once a day
                    {
                        binding.SetText(lot.priceExpression, SUtils.L("come"));
                        binding.SetText(lot.textExpression, SUtils.L("tomorrow"));
                        continue;
                    }
                    // When the free lot is available and the player still has hints, its texts are
                    // blanked and no click is bound. Only with 0 hints does it reach the normal
                    // offer below.
                    if (save.HasFree && save.hints > 0)
                    {
                        binding.SetText(lot.priceExpression, "");
                        binding.SetText(lot.textExpression, "");
                        continue;
                    }
                }

                // For example 5 hints with removesAds shows "5 " + L("hints") + "*", and 1 hint
                // uses the singular L("hint").
                binding.SetText(lot.textExpression, lot.hints + " " + (lot.hints == 1 ? SUtils.L("hint") : SUtils.L("hints")) + (lot.removesAds ? "*" : ""));
                binding.SetText(lot.priceExpression, lot.isFree ? SUtils.L("free_capital") : lot.priceText);
                // lot is declared inside the loop, so each lambda buys its own lot.
                binding.SetOnClick(lot.buyExpression, () => BuyLot(lot));

            }

            UpdateHintsNumber();
        }

        private void UpdateHintsNumber()
        {
            binding.SetText(() => ShopView.HintsNumber, save.hints.ToString());
        }

        private void BuyLot(ShopLot lot)
        {
            if (lot.isFree)
            {
                // Availability is checked again on click. The claim time is stored in UTC and
                // saved by the Commit in AddHintsFromLot.
                if (!save.HasFree) return;
                save.lastTimeGotFreeDate = DateTime.UtcNow;
                OnPurchaseSucceededEvent(lot);
                return;
            }

            // In the editor, hints are granted directly with no purchase and no analytics event.
            if (Application.isEditor)
            {
                AddHintsFromLot(lot);
                Close();
                return;
            }
            // On device this only starts the purchase. Hints are added later through
            // OnPurchaseSucceededEvent.
            GoogleIAB.purchaseProduct(lot.sku);
        }

        public void OnPurchaseSucceededEvent(ShopLot product)
        {
            if (product.isFree)
            {
                Singleton<AnalyticsInst>.Instance.LogScreen("GotFreeHint, last complete " + save.LastComplete);
            }
            else
            {
                Singleton<AnalyticsInst>.Instance.LogScreen("Purchase_"+product.hints+", last complete "+save.LastComplete);
            }
            AddHintsFromLot(product);
            Close();
        }

        private void AddHintsFromLot(ShopLot lot)
        {
            save.hints += lot.hints;
            if (lot.removesAds)
            {
                // isAdsOff is only ever set here, never cleared, so every later grant also calls
                // DisableAds.
                save.isAdsOff = true;
            }
            save.Commit();
            if (save.isAdsOff)
            {
                AdMob.DisableAds();
            }
            UpdateHintsNumber();
            // The board's hint counter is refreshed too, since the shop can be opened from the
            // board.
            Views.boardViewHandler.UpdateHintsNumber();
        }
    }
}
