/*
 * Rate-us overlay. Rate opens the app's store URL from Platf.Inst.AppUrl, sets isRateRequestOff in
 * the save and commits it. Cancel and back close the overlay without touching the save.
 */
using System;
using System.Linq.Expressions;
using Assets.Scripts.Analytics;
using Assets.Scripts.Controllers.Platform;
using Gamelogic;

namespace Assets.Scripts.View.Handler
{
    public class RateUsViewHandler : AbstractViewHandler
    {
        public override Expression<Func<object>> propertyExpression
        {
            get { return () => RateUsView.IsVisible; }
        }

        public override bool OnBackButton()
        {
            Close();
            return true;
        }

        public void Open()
        {
            OpenSelf();
            binding.SetOnClick(() => RateUsView.Cancel, Close);
            binding.SetOnClick(() => RateUsView.Rate, Rate);
        }

        private void Rate()
        {
            UnityEngine.Application.OpenURL(Platf.Inst.AppUrl);
            save.isRateRequestOff = true;
            // Commit writes the flag to the save so it carries past this session.
            save.Commit();

            Close();
        }
    }
}
