// Stand-in for Android.Webkit: a web view that loads pages over HTTP with AngleSharp (scripts by AngleSharp.Js),
// calls its WebViewClient as Android does, and answers EvaluateJavascript from the loaded document.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Js;
using Android.Content;

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        bool IsRedirect { get; }
        bool IsForMainFrame { get; }
    }

    public class WebSettings : Java.Lang.Object
    {
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 13; SelraRa host) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/120.0 Mobile Safari/537.36";
        public bool JavaScriptEnabled { get; set; } = true;
        public bool DomStorageEnabled { get; set; }
        public bool SupportMultipleWindows { get; private set; }
        internal int ForceDark { get; set; }
        public void SetSupportMultipleWindows(bool support) => SupportMultipleWindows = support;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageCommitVisible(WebView view, string url) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, int errorCode, string description, string failingUrl) { }
    }

    public class JavaString : Java.Lang.Object
    {
        public JavaString(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() => Value;
    }

    public class WebView : Android.Views.ViewGroup
    {
        static readonly HttpClient http = new HttpClient();
        WebViewClient client = new WebViewClient();
        readonly List<string> startScripts = new List<string>();
        int loadNumber;
        bool loading;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public IDocument Document { get; private set; }

        /// <summary>Raised when a load ends (loaded or failed): the host waits on it.</summary>
        public event EventHandler PageLoaded;

        public void SetWebViewClient(WebViewClient webViewClient) => client = webViewClient ?? new WebViewClient();

        public void LoadUrl(string url) => Start(url, null, null);

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Start(baseUrl ?? "about:blank", data, null);

        public void Reload() { if (Url != null) LoadUrl(Url); }

        void Start(string url, string html, string unused)
        {
            var number = ++loadNumber;
            loading = true;
            startScripts.Clear();
            // Android loads asynchronously: the page starts on a later turn of the UI thread
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                if (number != loadNumber) return;
                Url = url;
                client.OnPageStarted(this, url, null);
                try
                {
                    if (html == null)
                    {
                        using (var request = new HttpRequestMessage(HttpMethod.Get, SelraRa.StandIns.PluginHost.MapUrl(url)))
                        {
                            request.Headers.TryAddWithoutValidation("User-Agent", Settings.UserAgentString);
                            using (var response = await http.SendAsync(request))
                                html = await response.Content.ReadAsStringAsync();
                        }
                    }
                    if (number != loadNumber) return;
                    var scripts = string.Concat(startScripts.Select(s => "<script>" + s + "</script>"));
                    var config = Configuration.Default.WithJs();
                    var context = BrowsingContext.New(config);
                    var document = await context.OpenAsync(r => r.Content(InsertStartScripts(html, scripts)).Address(url));
                    if (number != loadNumber) return;
                    Document = document;
                    loading = false;
                    client.OnPageCommitVisible(this, url);
                    client.OnPageFinished(this, url);
                }
                catch (Exception e)
                {
                    loading = false;
                    // Every failure gives the same code, -2, and the exception's message, where
                    // Android chooses the code by cause.
                    client.OnReceivedError(this, -2, e.Message, url);
                }
                PageLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        static string InsertStartScripts(string html, string scripts)
        {
            if (string.IsNullOrEmpty(scripts)) return html;
            var head = html.IndexOf("<head", StringComparison.OrdinalIgnoreCase);
            var at = head >= 0 ? html.IndexOf('>', head) + 1 : 0;
            return html.Insert(at, scripts);
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            if (loading)
            {
                // a script run while the page starts runs before the page's own scripts
                startScripts.Add(script);
                // The callback gets "null" at once, not the script's result, because the queued
                // script runs only when the page is parsed.
                resultCallback?.OnReceiveValue(new JavaString("null"));
                return;
            }
            string result = "null";
            try
            {
                var value = Document?.ExecuteScript(script);
                result = ToJson(value);
            }
            catch (Exception) { }
            resultCallback?.OnReceiveValue(new JavaString(result));
        }

        static string ToJson(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string s: return Newtonsoft.Json.JsonConvert.SerializeObject(s);
                case bool b: return b ? "true" : "false";
                case double d: return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
                default:
                    // Any other value, a JavaScript object included, becomes a JSON string of its
                    // ToString text, whereas Android returns objects serialised as JSON.
                    var text = value.ToString();
                    return text == "undefined" ? "null" : Newtonsoft.Json.JsonConvert.SerializeObject(text);
            }
        }

        /// <summary>A tap on a link in the page (the host's `tap` on link text): Android asks the client, then navigates.</summary>
        public void ClickLink(string href)
        {
            var target = new Uri(new Uri(Url ?? "about:blank"), href).ToString();
            if (!client.ShouldOverrideUrlLoading(this, new Request(target))) LoadUrl(target);
        }

        sealed class Request : IWebResourceRequest
        {
            public Request(string url) { Url = Android.Net.Uri.Parse(url); }
            public Android.Net.Uri Url { get; }
            public bool IsRedirect => false;
            public bool IsForMainFrame => true;
        }
    }
}
