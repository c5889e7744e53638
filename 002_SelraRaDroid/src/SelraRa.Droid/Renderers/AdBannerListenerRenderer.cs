/*
 * Adapts the ad SDK's listener callbacks to optional Action delegates. Load success and load
 * failure each invoke their action if one is set, and the failure's error details are not passed
 * on.
 */
using System;
using Android.Content;
using Android.Gms.Ads;

namespace SelraRa.Droid.Renderers
{
    public class AdBannerListenerRenderer : AdListener
    {
        private Context context;


        public AdBannerListenerRenderer(Context context)
        {
            this.context = context;
        }

        public Action AdLoadedAction { get; set; }

        public Action AdFailedToLoadAction { get; set; }

        public override void OnAdLoaded()
        {
            AdLoadedAction?.Invoke();
        }

        public override void OnAdFailedToLoad(LoadAdError p0)
        {
            AdFailedToLoadAction?.Invoke();
        }
    }
}
