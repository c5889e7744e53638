// Part of the Android host stand-in: the commands a person types (one a line), delivered to the app on its UI thread.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SelraRa.Host
{
    public sealed class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }

    public sealed class Commands
    {
        public const string Help = "commands: screen | tap <text or name> [n] | type <name or placeholder> <text> | slide <name> <value> | swipe left|right | scroll | pull | back | link <url> | sleep | resume | offline | online | notifications on|off | wait <seconds> | quit";

        readonly AndroidDevice device;

        public Commands(AndroidDevice device) { this.device = device; }

        /// <summary>Runs one command line; returns what it prints (the screen for `screen`).</summary>
        public string Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return null;
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "screen":
                    device.Settle();
                    return device.Ui.Invoke(() => Screen.Print(Screen.Read(device.App)));
                case "tap":
                    Tap(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "slide":
                    Slide(rest);
                    break;
                case "pull":
                    Pull();
                    break;
                case "swipe":
                    Swipe(rest);
                    break;
                case "scroll":
                    Scroll();
                    break;
                case "back":
                    device.Settle();
                    device.Ui.Invoke(Back);
                    break;
                case "link":
                    if (rest.Length == 0) throw new CommandException("link needs a URL");
                    device.OpenLink(rest);
                    break;
                case "sleep":
                    device.Sleep();
                    break;
                case "resume":
                    device.Resume();
                    break;
                case "offline":
                case "online":
                    device.Ui.Invoke(() => Xamarin.Essentials.Connectivity.SetOnline(verb == "online"));
                    break;
                case "notifications":
                    // the system settings' switch for the app's notifications
                    AndroidX.Core.App.NotificationManagerCompat.NotificationsEnabled = !rest.Equals("off", StringComparison.OrdinalIgnoreCase);
                    break;
                case "wait":
                    if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) throw new CommandException("wait needs a number of seconds");
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                    break;
                case "help":
                    return Help;
                default:
                    throw new CommandException("unknown command: " + verb + "\n" + Help);
            }
            device.Settle();
            return null;
        }

        static (string text, int n) Split(string rest)
        {
            var parts = rest.Split(' ');
            if (parts.Length > 1 && int.TryParse(parts[parts.Length - 1], out var n)) return (string.Join(" ", parts.Take(parts.Length - 1)), n);
            return (rest, 1);
        }

        static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>What a person looking for <paramref name="what"/> finds, waiting a little for the screen to show it.</summary>
        void OnScreen(string what, int n, Func<ScreenItem, bool> filter, Action<ScreenItem> act)
        {
            var until = DateTime.UtcNow.AddSeconds(5);
            while (true)
            {
                device.Settle();
                try
                {
                    device.Ui.Invoke(() => act(Find(what, n, filter)));
                    return;
                }
                catch (CommandException) when (DateTime.UtcNow < until)
                {
                    Thread.Sleep(200);
                }
            }
        }

        ScreenItem Find(string what, int n, Func<ScreenItem, bool> filter)
        {
            var items = Screen.Read(device.App).Where(filter).ToList();
            var exact = items.Where(i => Same(i.Name, what) || Same(i.Target as string, what)).ToList();
            var matches = exact.Count > 0 ? exact : items.Where(i => i.Text != null && i.Text.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0
                || i.Name != null && i.Name.StartsWith(what, StringComparison.OrdinalIgnoreCase)).ToList();
            if (matches.Count < n) throw new CommandException($"nothing on screen matches \"{what}\"" + (n > 1 ? $" {n} times" : ""));
            return matches[n - 1];
        }

        void Tap(string rest)
        {
            var (what, n) = Split(rest);
            if (what.Length == 0) throw new CommandException("tap needs a text or name");
            OnScreen(what, n, i => i.Tap != null, item => item.Tap());
        }

        void Type(string rest)
        {
            var words = rest.Split(' ');
            if (words.Length < 2) throw new CommandException("type needs a name or placeholder and a text");
            // the name may have spaces: the longest start of the line that names an entry on screen is the name
            device.Settle();
            for (int k = words.Length - 1; k > 1; k--)
            {
                var name = string.Join(" ", words.Take(k));
                var found = device.Ui.Invoke(() => Screen.Read(device.App).Any(i => i.Element is Entry && (Same(i.Name, name) || Same(i.Target as string, name))));
                if (found)
                {
                    var value = string.Join(" ", words.Skip(k));
                    OnScreen(name, 1, i => i.Element is Entry, item => ((Entry)item.Element).Text = value);
                    return;
                }
            }
            var text = string.Join(" ", words.Skip(1));
            OnScreen(words[0], 1, i => i.Element is Entry, item => ((Entry)item.Element).Text = text);
        }

        void Slide(string rest)
        {
            var space = rest.LastIndexOf(' ');
            if (space < 0 || !double.TryParse(rest.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                throw new CommandException("slide needs a name and a value");
            OnScreen(rest.Substring(0, space), 1, i => i.Element is Slider, item => ((Slider)item.Element).SendDrag(value));
        }

        void Pull()
        {
            device.Settle();
            device.Ui.Invoke(() =>
            {
                var refresh = Screen.VisibleRoots(device.App).SelectMany(r => new Element[] { r }.Concat(r.Descendants())).OfType<RefreshView>()
                    .FirstOrDefault(v => v.IsVisible && Shown(v)) ?? throw new CommandException("nothing on screen can be pulled to refresh");
                // No drag is made: the refresh starts by setting IsRefreshing, the way the
                // renderer does at the end of a pull.
                refresh.SetValueFromRenderer(RefreshView.IsRefreshingProperty, true);
            });
        }

        /// <summary>Scrolls the web page on screen down by a screenful (what reading a story does).</summary>
        void Scroll()
        {
            device.Settle();
            device.Ui.Invoke(() =>
            {
                var web = Screen.Read(device.App).Select(i => i.Element).OfType<WebView>().LastOrDefault() ?? throw new CommandException("nothing on screen scrolls");
                var control = (Xamarin.Forms.Platform.Android.Platform.GetRenderer(web) as Xamarin.Forms.Platform.Android.WebViewRenderer)?.Control
                    ?? throw new CommandException("the page is not shown yet");
                // A screenful here is a fixed 800 pixels past the current ScrollY, whatever the
                // view's height.
                control.ScrollTo(0, control.ScrollY + 800);
            });
        }

        /// <summary>A swipe across the cards on screen: left shows the next, right the previous.</summary>
        void Swipe(string direction)
        {
            var step = direction.Equals("left", StringComparison.OrdinalIgnoreCase) ? 1 : direction.Equals("right", StringComparison.OrdinalIgnoreCase) ? -1 : 0;
            if (step == 0) throw new CommandException("swipe needs left or right");
            device.Settle();
            device.Ui.Invoke(() =>
            {
                var shown = Screen.Read(device.App).Select(i => i.Element).Where(e => e != null).ToList();
                var cards = shown.SelectMany(e => e.Ancestors().Prepend(e)).OfType<PanCardView.CardsView>().LastOrDefault()
                    ?? throw new CommandException("nothing on screen can be swiped");
                var count = cards.ItemsSource?.Cast<object>().Count() ?? 0;
                var index = cards.SelectedIndex + step;
                if (index < 0 || index >= count) throw new CommandException("nothing more to swipe to");
                // The card changes at once by setting SelectedIndex, with no pan. Past the first
                // or last card the command fails rather than moving.
                cards.SelectedIndex = index;
            });
        }

        bool Shown(Element element)
        {
            var items = Screen.Read(device.App);
            return items.Any(i => i.Element != null && i.Element.Ancestors().Prepend(i.Element).Contains(element));
        }

        void Back()
        {
            // The order follows Android's back key: an open dialog is cancelled first, then the
            // top popup, then the top modal page, then the navigation stack.
            var dialog = Page.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                dialog.Choose(dialog.Cancel);
                return;
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed()) _ = PopupNavigation.Instance.RemovePageAsync(popup);
                return;
            }
            var modal = device.App.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed()) _ = device.App.Navigation.PopModalAsync();
                return;
            }
            if (!BackInStack(device.App.MainPage)) SelraRa.StandIns.PluginHost.Write("(nothing to go back to)");
        }

        static bool BackInStack(Page page)
        {
            switch (page)
            {
                case NavigationPage nav:
                    if (nav.Pages.Count > 1) return nav.SendBackButtonPressed();
                    return BackInStack(nav.CurrentPage);
                case TabbedPage tabs:
                    return BackInStack(tabs.CurrentPage);
                default:
                    return page?.SendBackButtonPressed() ?? false;
            }
        }
    }
}
