// Stand-in for Xamarin.Forms.PlatformConfiguration: the platform-specific attached properties the XAML sets (kept, not acted on).
namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public enum UIModalPresentationStyle { FullScreen, FormSheet, Automatic, OverFullScreen, PageSheet }

    /// <summary>
    /// These classes only declare the attached properties, whereas the Xamarin.Forms ones also have
    /// Get and Set accessors and fluent extension methods for each property.
    /// </summary>
    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Page), false);
        public static readonly BindableProperty ModalPresentationStyleProperty = BindableProperty.CreateAttached("ModalPresentationStyle", typeof(UIModalPresentationStyle), typeof(Page), UIModalPresentationStyle.FullScreen);
    }

    public static class NavigationPage
    {
        public static readonly BindableProperty IsNavigationBarTranslucentProperty = BindableProperty.CreateAttached("IsNavigationBarTranslucent", typeof(bool), typeof(NavigationPage), false);
    }

    public static class Application
    {
        public static readonly BindableProperty HandleControlUpdatesOnMainThreadProperty = BindableProperty.CreateAttached("HandleControlUpdatesOnMainThread", typeof(bool), typeof(Application), false);
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum ToolbarPlacement { Default, Top, Bottom }

    public static class TabbedPage
    {
        public static readonly BindableProperty ToolbarPlacementProperty = BindableProperty.CreateAttached("ToolbarPlacement", typeof(ToolbarPlacement), typeof(TabbedPage), ToolbarPlacement.Top);
        public static readonly BindableProperty IsSwipePagingEnabledProperty = BindableProperty.CreateAttached("IsSwipePagingEnabled", typeof(bool), typeof(TabbedPage), true);
    }
}
