/*
 * Renders CustomWebViewControl with an Android WebView and feeds native events back to it.
 * Attaching an element installs CustomWebViewClient, a transparent background and a scroll
 * handler, and forces dark mode when the device is in night mode. The nested client routes link
 * clicks, page starts and visible commits to the control's events. The disposed flag is shared by
 * the detach path and Dispose so the scroll handler is removed once.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Webkit;
using Android.Views;
using AndroidX.WebKit;
using SelraRa.Framework.Controls.CustomWebView;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomWebViewControl), typeof(SelraRa.Droid.Renderers.CustomWebViewRenderer))]

namespace SelraRa.Droid.Renderers
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        private bool disposed;

        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (Element != null || Control != null)
            {
                var customWebView = (CustomWebViewControl)Element;

                // On detach, the handler is removed once and the flag is set so Dispose does not
                // remove it again; the user-agent step below still runs on this path.
                if (e.OldElement != null)
                {
                    if (disposed)
                    {
                        return;
                    }

                    disposed = true;
                    Control.ScrollChange -= Control_ScrollChange;
                }
                else if (e.NewElement != null)
                {
                    Control.SetWebViewClient(new CustomWebViewClient(this));
                    Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                    // With multiple windows off, links that ask for a new window load in this same
                    // WebView.
                    Control.Settings.SetSupportMultipleWindows(false);
                    Control.ScrollChange += Control_ScrollChange;

                    // Both dark settings need night mode and a WebView that supports the feature.
                    // The strategy limits darkening to the page's own dark theme, and ForceDark
                    // then switches it on.
                    if (Resources.Configuration.UiMode.HasFlag(UiMode.NightYes) &&
                        WebViewFeature.IsFeatureSupported(WebViewFeature.ForceDarkStrategy))
                    {
                        WebSettingsCompat.SetForceDarkStrategy(Control.Settings,
                            WebSettingsCompat.DarkStrategyWebThemeDarkeningOnly);
                    }

                    if (Resources.Configuration.UiMode.HasFlag(UiMode.NightYes) &&
                        WebViewFeature.IsFeatureSupported(WebViewFeature.ForceDark))
                    {
                        WebSettingsCompat.SetForceDark(Control.Settings, WebSettingsCompat.ForceDarkOn);
                    }
                }
                // A null or empty agent from the control keeps the WebView's current user agent.
                var ua = customWebView?.GetUserAgent();
                if (!string.IsNullOrEmpty(ua))
                {
                    Control.Settings.UserAgentString = ua;
                }
               
            }
        }

        /// <summary>
        /// Removes the scroll handler unless the detach path already did, and base.Dispose runs in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                base.Dispose(disposing);
                return;
            }

            disposed = true;
            if (Control != null)
            {
                Control.ScrollChange -= Control_ScrollChange;
            }
            base.Dispose(disposing);
        }

        private void Control_ScrollChange(object sender, Android.Views.View.ScrollChangeEventArgs e)
        {
            if (Control != null && Element != null && e != null)
            {
                // Only vertical movement raises Scrolled, passing the new offset in pixels. A
                // horizontal-only scroll leaves ScrollY unchanged and is ignored.
                if (e.ScrollY != e.OldScrollY)
                {
                    var webView = (CustomWebViewControl)Element;
                    webView.RaiseScrolledEvent(e.ScrollY);
                }
            }
        }

        internal class CustomWebViewClient : FormsWebViewClient
        {
            WebViewRenderer renderer;

            public CustomWebViewClient(WebViewRenderer renderer) : base(renderer)
            {
                this.renderer = renderer;
            }
            /// <summary>
            /// Returning false lets the WebView load the URL itself, which happens for redirects, a
            /// blank URL, or a renderer without an element or control. Otherwise the control's
            /// link-clicked result decides: true loads the URL explicitly, and false cancels it.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
            {
                if (renderer == null || renderer.Element == null || renderer.Control == null ||
                    (request != null && request.IsRedirect) ||
                    string.IsNullOrWhiteSpace(request != null ? request.Url?.ToString() : null))
                {
                    return false;
                }

                var customWebView = (CustomWebViewControl)renderer.Element;
                var result = customWebView.RaiseLinkClickedEvent(request.Url.ToString());

                if (result)
                {
                    view.LoadUrl(request.Url.ToString());
                }

                // the link is loaded above, or not at all
                return true;
            }


            /// <summary>
            /// The user script is evaluated before StartedNavigating is raised, and only while the
            /// renderer still has its element and control.
            /// </summary>
            public override void OnPageStarted(Android.Webkit.WebView view, string url, Bitmap favicon)
            {
                if (renderer != null && renderer.Element != null && renderer.Control != null)
                {
                    var customWebView = (CustomWebViewControl)renderer.Element;
                    var userScript = customWebView.GetUserScriptToEvaluateAtStart();
                    if (!string.IsNullOrEmpty(userScript))
                    {
                        renderer.Control.EvaluateJavascript(userScript, null);
                    }

                    customWebView.RaiseStartedNavigatingEvent();
                }
            }

            /// <summary>
            /// FinishedNavigating is raised when the new page's content is first about to be drawn,
            /// which can be before all resources finish loading.
            /// </summary>
            public override void OnPageCommitVisible(Android.Webkit.WebView view, string url)
            {
                if (renderer != null && renderer.Element != null && renderer.Control != null)
                {
                    var customWebView = (CustomWebViewControl)renderer.Element;
                    customWebView.RaiseFinishedNavigatingEvent();
                }
            }
        }
    }
}
