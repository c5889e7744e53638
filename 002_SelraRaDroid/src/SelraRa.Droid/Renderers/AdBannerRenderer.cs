/*
 * Draws the shared AdBanner control as a Google Ad Manager banner view. When the renderer first
 * gets an element, it maps the size name to an AdSize and copies that height into HeightRequest.
 * It then creates the native view with a listener, turns the four targeting strings into custom
 * targeting on the request, loads the ad and installs the view as the native control. If the size
 * or unit path is empty, or the size name is unknown, no native view is created.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Ads;
using Android.Gms.Ads.AdManager;
using SelraRa.Framework.Controls.Ads;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AdBanner), typeof(SelraRa.Droid.Renderers.AdBannerRenderer))]

namespace SelraRa.Droid.Renderers
{
    public class AdBannerRenderer : ViewRenderer
    {
        private readonly Context context;

        public AdBannerRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            // Only the first attachment builds an ad; when OldElement is set, as on a swap or
            // detach, nothing is changed here.
            if (e.OldElement == null)
            {
                var adBanner = (AdBanner)Element;
                if (string.IsNullOrEmpty(adBanner.AdSize) || string.IsNullOrEmpty(adBanner.AdUnitPath))
                {
                    return;
                }

                AdSize adSize;
                // Matching ignores case, so "LargeBanner" and "largebanner" both select
                // AdSize.LargeBanner.
                switch (adBanner.AdSize.ToLower())
                {
                    case "banner":
                        adSize = AdSize.Banner;
                        break;
                    case "largebanner":
                        adSize = AdSize.LargeBanner;
                        break;
                    case "mediumrectangle":
                        adSize = AdSize.MediumRectangle;
                        break;
                    case "fullbanner":
                        adSize = AdSize.FullBanner;
                        break;
                    case "leaderboard":
                        adSize = AdSize.Leaderboard;
                        break;
                    default:
                        return;
                }

                // The layout reserves the ad's height before any ad arrives, for example 50 for
                // Banner.
                adBanner.HeightRequest = adSize.Height;

                var nativeControl = new AdManagerAdView(Context)
                {
                    AdSize = adSize,
                    AdUnitId = adBanner.AdUnitPath,
                    AdListener = new AdBannerListenerRenderer(context)
                    {
                        AdLoadedAction = adLoaded,
                        AdFailedToLoadAction = adFailedToLoad
                    }
                };

                // The order sets precedence: when the same attribute appears in several strings,
                // getRequest keeps the first one, so AdTargeting wins over the subsection, section
                // and global values.
                var targetings = new List<string>
                {
                    adBanner.AdTargeting,
                    adBanner.AdTargetingSubsection,
                    adBanner.AdTargetingSection,
                    adBanner.AdTargetingGlobal
                };

                var request = getRequest(targetings);
                nativeControl.LoadAd(request.Build());

                SetNativeControl(nativeControl);
            }
        }

        private void adLoaded()
        {
        }

        private void adFailedToLoad()
        {
        }

        /// <summary>
        /// Parses strings such as "k1=v1|k2=v2" into custom targeting, skipping pairs without "="
        /// and using each key once across all strings. A value starting with "array(" becomes a
        /// list. For "tags=array(string(a);string(b))" the last character is cut and "array(" is
        /// removed, then the rest is split on ";" and each part is typed by
        /// getTargetingObjectValue, giving ["a", "b"].
        /// </summary>
        private AdManagerAdRequest.Builder getRequest(List<string> targetings)
        {
            var builder = new AdManagerAdRequest.Builder();
            var customKeywords = new List<string>();

            foreach (var targetingString in targetings)
            {
                if (string.IsNullOrEmpty(targetingString))
                {
                    continue;
                }

                var targetingPairs = targetingString.Split('|');

                foreach (var pair in targetingPairs)
                {
                    var sepIndex = pair.IndexOf("=", StringComparison.Ordinal);
                    if (sepIndex < 0)
                    {
                        continue;
                    }

                    var targetingAttribute = pair.Substring(0, sepIndex);
                    if (customKeywords.Contains(targetingAttribute))
                    {
                        continue;
                    }
                    // The key is recorded before the empty-value check, so "k=" still claims k,
                    // and a later "k=string(x)" is ignored.
                    customKeywords.Add(targetingAttribute);
                    var targetingObject = pair.Substring(sepIndex + 1, pair.Length - sepIndex - 1);
                    if (string.IsNullOrEmpty(targetingObject))
                    {
                        continue;
                    }

                    if (targetingObject.StartsWith("array("))
                    {
                        // Replace removes every "array(" in the value, not only the leading one.
                        targetingObject = targetingObject.Substring(0, targetingObject.Length - 1).Replace("array(", "");
                        var values = targetingObject.Split(';');
                        var arrList = new List<string>();
                        foreach (var value in values)
                        {
                            arrList.Add(getTargetingObjectValue(value));
                        }

                        builder.AddCustomTargeting(targetingAttribute, arrList);
                    }
                    else
                    {
                        builder.AddCustomTargeting(targetingAttribute, getTargetingObjectValue(targetingObject));
                    }
                }
            }

            return builder;
        }

        /// <summary>
        /// Strips a one-word type wrapper by dropping the last character and then removing the
        /// first matching prefix, so "int(5)" gives "5" and "bool(true)" gives "true". A null
        /// value, a value of one character or less, or a value with any other prefix gives an empty
        /// string, which callers still add as targeting.
        /// </summary>
        private string getTargetingObjectValue(string value)
        {
            var newValue = "";
            if (!string.IsNullOrEmpty(value) && value.Length > 1)
            {
                value = value.Substring(0, value.Length - 1);
                if (value.StartsWith("int("))
                {
                    value = value.Replace("int(", "");
                    newValue = value;
                }
                else if (value.StartsWith("bool("))
                {
                    value = value.Replace("bool(", "");
                    newValue = value;
                }
                else if (value.StartsWith("string("))
                {
                    value = value.Replace("string(", "");
                    newValue = value;
                }
            }

            return newValue;
        }
    }
}
