// Stand-in for Xamarin.Forms.Platform.Android: the activity that hosts the Forms app, Forms.Init, and the renderer bases.
// When a page is shown every element whose type has an [assembly: ExportRenderer] gets its renderer; property changes reach it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target) { Handler = handler; Target = target; }
        public Type Handler { get; }
        public Type Target { get; }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Internals.PlatformHooks.SetDevice(Device.Android, SelraRa.StandIns.PluginHost.Tablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
            Internals.PlatformHooks.OpenUri = uri => Xamarin.Essentials.Launcher.OpenAsync(uri);
            IsInitialized = true;
        }
    }

}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            self.IsDefault ? global::Android.Graphics.Color.Black
                : new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    public class FormsViewGroup : global::Android.Views.ViewGroup
    {
        public FormsViewGroup(Context context) : base(context) { }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public global::Android.Views.ViewGroup ViewGroup => this;
        protected bool AutoPackage { get; set; } = true;

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null) element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }

        /// <summary>What Android does after the renderer's views are attached.</summary>
        internal void DispatchLayout() => OnLayout(true, 0, 0, 1080, 1920);
        /// <summary>
        /// OnLayout is called once, with changed true and a fixed 1080 by 1920 frame at the origin,
        /// whatever the screen or view size. Android lays a view out from its measured bounds and
        /// may call OnLayout again on every layout pass.
        /// </summary>
        internal static void Layout(IVisualElementRenderer renderer) => renderer.GetType().GetMethod(nameof(DispatchLayout), BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(renderer, null);
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public abstract class ViewRenderer : ViewRenderer<View, global::Android.Views.View>
    {
        protected ViewRenderer(Context context) : base(context) { }
    }

    public class ImageRenderer : ViewRenderer<Image, global::Android.Widget.ImageView>
    {
        public ImageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            if (Control == null && e.NewElement != null) SetNativeControl(new global::Android.Widget.ImageView(Context));
            base.OnElementChanged(e);
        }
    }

    public class SliderRenderer : ViewRenderer<Slider, global::Android.Widget.SeekBar>
    {
        public SliderRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Slider> e)
        {
            if (Control == null && e.NewElement != null) SetNativeControl(new global::Android.Widget.SeekBar(Context));
            base.OnElementChanged(e);
        }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    public abstract class EntryRendererBase<TControl> : ViewRenderer<Entry, TControl> where TControl : global::Android.Views.View
    {
        protected EntryRendererBase(Context context) : base(context) { }
        protected abstract TControl CreateNativeControl();

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (Control == null && e.NewElement != null) SetNativeControl(CreateNativeControl());
            base.OnElementChanged(e);
        }
    }

    public class EntryRenderer : EntryRendererBase<FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context) { }

        protected virtual global::Android.Webkit.WebViewClient GetWebViewClient() => new FormsWebViewClient(this);

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                var webView = new global::Android.Webkit.WebView(Context);
                webView.SetWebViewClient(GetWebViewClient());
                SetNativeControl(webView);
            }
            if (e.OldElement != null) e.OldElement.EvaluateJavaScriptRequested = null;
            if (e.NewElement != null)
            {
                e.NewElement.EvaluateJavaScriptRequested = Evaluate;
                Load();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName) Load();
        }

        void Load()
        {
            switch (Element?.Source)
            {
                case UrlWebViewSource url when !string.IsNullOrEmpty(url.Url):
                    Control.LoadUrl(url.Url);
                    break;
                case HtmlWebViewSource html:
                    Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
                    break;
            }
        }

        Task<string> Evaluate(string script)
        {
            var result = new TaskCompletionSource<string>();
            Control.EvaluateJavascript(script, new Callback(result));
            return result.Task;
        }

        /// <summary>
        /// Disposing does nothing here. The Forms renderer detaches from its element and tears down
        /// its WebView when disposed.
        /// </summary>
        protected override void Dispose(bool disposing) { }

        sealed class Callback : Java.Lang.Object, global::Android.Webkit.IValueCallback
        {
            readonly TaskCompletionSource<string> result;
            public Callback(TaskCompletionSource<string> result) { this.result = result; }
            public void OnReceiveValue(Java.Lang.Object value) => result.TrySetResult(value?.ToString());
        }
    }

    public class FormsWebViewClient : global::Android.Webkit.WebViewClient
    {
        readonly WebViewRenderer renderer;

        public FormsWebViewClient(WebViewRenderer renderer) { this.renderer = renderer; }

        public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request)
        {
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = request.Url.ToString() }, request.Url.ToString());
            renderer.Element?.SendNavigating(args);
            return args.Cancel;
        }

        /// <summary>
        /// Every finished page is reported as WebNavigationResult.Success here. The Forms client
        /// reports a failure when OnReceivedError saw an error for that load.
        /// </summary>
        public override void OnPageFinished(global::Android.Webkit.WebView view, string url) =>
            renderer.Element?.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, WebNavigationResult.Success));
    }

    /// <summary>Makes and keeps the renderers of the elements shown (the stand-in's view of what Android draws).</summary>
    public static class Platform
    {
        static readonly ConditionalWeakTable<Element, IVisualElementRenderer> renderers = new ConditionalWeakTable<Element, IVisualElementRenderer>();
        static Dictionary<Type, Type> handlers;

        static Dictionary<Type, Type> Handlers
        {
            get
            {
                if (handlers != null) return handlers;
                // Only WebView gets a built-in renderer here; every other element type is rendered
                // only if some assembly exports a renderer for it. The table is built on first
                // use, so assemblies loaded later are never scanned. Forms itself ships renderers
                // for all of its built-in elements.
                handlers = new Dictionary<Type, Type> { { typeof(WebView), typeof(WebViewRenderer) } };
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (var attr in assembly.GetCustomAttributes<ExportRendererAttribute>())
                        handlers[attr.Handler] = attr.Target;
                return handlers;
            }
        }

        static Type HandlerFor(Type type)
        {
            for (var t = type; t != null && t != typeof(Element); t = t.BaseType)
                if (Handlers.TryGetValue(t, out var renderer)) return renderer;
            return null;
        }

        public static IVisualElementRenderer GetRenderer(Element element) => renderers.TryGetValue(element, out var r) ? r : null;

        /// <summary>Gives every element in <paramref name="root"/> that has a renderer type its renderer.</summary>
        public static void Sync(Context context, Element root)
        {
            if (root == null) return;
            foreach (var element in new[] { root }.Concat(root.Descendants()).OfType<VisualElement>().ToList())
            {
                if (renderers.TryGetValue(element, out _)) continue;
                var type = HandlerFor(element.GetType());
                if (type == null) continue;
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, context);
                renderers.Add(element, renderer);
                renderer.SetElement(element);
                VisualElementRenderer<VisualElement>.Layout(renderer);
            }
        }
    }

    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        bool started;
        bool paused;

        public Application Application => application;

        /// <summary>
        /// This override creates no Forms platform, content view or toolbar, and it does not call
        /// the base Activity.OnCreate.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState) { }

        protected void LoadApplication(Application app)
        {
            application = app ?? throw new ArgumentNullException(nameof(app));
            Application.Current = app;
            CheckForAppLink(Intent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started)
            {
                started = true;
                application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused)
            {
                paused = false;
                application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            paused = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            paused = true;
            application?.SendSleep();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            CheckForAppLink(intent);
        }

        void CheckForAppLink(Intent intent)
        {
            if (intent?.Action != Intent.ActionView || string.IsNullOrEmpty(intent.DataString) || application == null) return;
            if (Uri.TryCreate(intent.DataString, UriKind.Absolute, out var uri)) application.SendOnAppLinkRequestReceived(uri);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>
    {
        public TabbedPageRenderer(Context context) : base(context)
        {
            // A bottom navigation bar is always added here. Forms on Android puts tabs at the top
            // by default and uses BottomNavigationView only when the page's toolbar placement is
            // set to bottom.
            AddView(new Google.Android.Material.BottomNavigation.BottomNavigationView(context));
        }
    }
}
