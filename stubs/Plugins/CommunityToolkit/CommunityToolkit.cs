// Stand-in for Xamarin.CommunityToolkit: XCT.Init, the Expander, and toasts written to the host's output.
using System;
using System.Threading.Tasks;
using SelraRa.StandIns;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init() { }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigableElementExtensions
    {
        /// <summary>
        /// Writes the message to the host's output and completes at once, ignoring the duration,
        /// unlike the toolkit, which shows a toast.
        /// </summary>
        public static Task DisplayToastAsync(this VisualElement element, string message, int durationMilliseconds = 3000)
        {
            PluginHost.Write("[toast] " + message);
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum ExpandDirection { Down, Up }

    /// <summary>
    /// The content stays visible whatever IsExpanded is, unlike the toolkit's Expander, which hides
    /// it while collapsed.
    /// </summary>
    [ContentProperty("Content")]
    public class Expander : ContentView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null,
            propertyChanged: (b, o, n) => { if (o is Element old) old.Parent = null; if (n is Element e) e.Parent = (Element)b; });
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(Expander), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Expander), null);

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public System.Windows.Input.ICommand Command { get => (System.Windows.Input.ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public ExpandDirection Direction { get; set; }

        public event EventHandler Tapped;

        /// <summary>A tap on the header (the host calls it): opens or closes the content.</summary>
        public void SendHeaderTapped()
        {
            IsExpanded = !IsExpanded;
            Command?.Execute(CommandParameter);
            Tapped?.Invoke(this, EventArgs.Empty);
        }
    }
}
