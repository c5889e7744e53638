// Part of the Android host stand-in: what the screen shows, as an indented tree of the visible elements with their
// x:Name and text, and the list of things a tap can reach.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Element = Xamarin.Forms.Element;
using PanCardView;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace SelraRa.Host
{
    /// <summary>One thing on screen a person can see and tap.</summary>
    public sealed class ScreenItem
    {
        public int Depth;
        public string Text;
        public string Name;
        public object Target;
        public Element Element;
        public Action Tap;
        public override string ToString() => Text;
    }

    public static class Screen
    {
        /// <summary>The pages on screen, bottom first: the page (or top modal page), then popups.</summary>
        public static IEnumerable<Page> VisibleRoots(Xamarin.Forms.Application app)
        {
            if (app == null) yield break;
            var modal = app.Navigation.ModalStack.LastOrDefault();
            var root = modal ?? app.MainPage;
            if (root != null) yield return root;
            foreach (var popup in PopupNavigation.Instance.PopupStack) yield return popup;
        }

        public static List<ScreenItem> Read(Xamarin.Forms.Application app)
        {
            var items = new List<ScreenItem>();
            var top = 0;
            foreach (var root in VisibleRoots(app)) { top = items.Count; ReadPage(root, 0, items); }
            var dialog = Page.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                top = items.Count;
                items.Add(new ScreenItem { Depth = 0, Text = "== Alert: " + string.Join(" - ", new[] { dialog.Title, dialog.Message }.Where(s => !string.IsNullOrEmpty(s))) + " ==" });
                foreach (var button in new[] { dialog.Accept, dialog.Destruction }.Concat(dialog.Buttons).Concat(new[] { dialog.Cancel }).Where(b => b != null))
                    items.Add(new ScreenItem { Depth = 1, Text = "» [" + button + "]", Name = button, Target = dialog, Tap = () => dialog.Choose(button) });
            }
            // a tap reaches only the page, popup or alert on top, and only what is enabled with all its parents
            for (int i = 0; i < items.Count; i++)
                if (items[i].Tap != null && (i < top || items[i].Element?.Ancestors().Prepend(items[i].Element).Any(e => e is VisualElement v && !v.IsEnabled) == true))
                {
                    items[i].Tap = null;
                    items[i].Text = items[i].Text?.Substring(2);
                }
            return items;
        }

        static void ReadPage(Page page, int depth, List<ScreenItem> items)
        {
            items.Add(new ScreenItem { Depth = depth, Text = $"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title)} ==", Element = page });
            switch (page)
            {
                case NavigationPage nav:
                    var current = nav.CurrentPage;
                    if (current == null) return;
                    if (nav.Pages.Count > 1) items.Add(new ScreenItem { Depth = depth + 1, Text = "» [< Back]", Name = "Back", Tap = () => nav.SendBackButtonPressed() });
                    var titleView = NavigationPage.GetTitleView(current);
                    if (NavigationPage.GetHasNavigationBar(current) && titleView != null) ReadElement(titleView, depth + 1, items);
                    foreach (var item in current.ToolbarItems) items.Add(new ScreenItem { Depth = depth + 1, Text = "» [" + (item.Text ?? item.IconImageSource?.ToString()) + "]", Name = item.Text ?? item.IconImageSource?.ToString(), Element = item, Tap = item.Activate });
                    ReadPage(current, depth + 1, items);
                    return;
                case TabbedPage tabs:
                    var bar = new StringBuilder("Tabs:");
                    foreach (var child in tabs.Children) bar.Append(child == tabs.CurrentPage ? $" [{child.Title}]" : " " + child.Title);
                    items.Add(new ScreenItem { Depth = depth + 1, Text = bar.ToString() });
                    foreach (var child in tabs.Children)
                        items.Add(new ScreenItem { Depth = depth + 1, Text = null, Name = child.Title, Target = child, Tap = () => SelectTab(tabs, child) });
                    if (tabs.CurrentPage != null) ReadPage(tabs.CurrentPage, depth + 1, items);
                    return;
                case ContentPage content:
                    if (content.Content != null) ReadElement(content.Content, depth + 1, items);
                    return;
            }
        }

        static void SelectTab(TabbedPage tabs, Page child)
        {
            if (tabs.CurrentPage != child)
            {
                tabs.CurrentPage = child;
                return;
            }
            // a tap on the selected tab: Android's bottom navigation reports a reselect to the renderer
            var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(tabs) as Android.Views.ViewGroup;
            var bottom = renderer == null ? null : Enumerable.Range(0, renderer.ChildCount).Select(renderer.GetChildAt).OfType<Google.Android.Material.BottomNavigation.BottomNavigationView>().FirstOrDefault();
            bottom?.Reselect(null);
        }

        static string ImageName(ImageSource source) => source is FileImageSource file ? file.File : null;

        static string LabelText(Label label) => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        static void ReadElement(Element element, int depth, List<ScreenItem> items)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            var name = element.StyleId;
            string text = null;
            switch (element)
            {
                case Label label:
                    text = LabelText(label)?.Trim();
                    if (label.FormattedText != null)
                        foreach (var span in label.FormattedText.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && !string.IsNullOrWhiteSpace(s.Text)))
                        {
                            var tap = span.GestureRecognizers.OfType<TapGestureRecognizer>().First();
                            items.Add(new ScreenItem { Depth = depth + 1, Text = "» [link] " + span.Text.Trim(), Name = span.Text.Trim(), Element = label, Tap = () => tap.SendTapped(label) });
                        }
                    break;
                case Button button:
                    text = "[" + button.Text + "]";
                    items.Add(Item(depth, "» " + text, button.Text, element, button.SendClicked));
                    return;
                case Entry entry:
                    text = $"[Entry{(name == null ? "" : " #" + name)}] {(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text)}{(string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : "")}";
                    // an entry with no name or placeholder is known by the label above it
                    var caption = items.LastOrDefault(i => i.Target is string)?.Target as string;
                    items.Add(new ScreenItem { Depth = depth, Text = text, Name = name ?? (string.IsNullOrEmpty(entry.Placeholder) ? caption : entry.Placeholder), Element = entry });
                    return;
                case Switch toggle:
                    text = "[Switch " + (toggle.IsToggled ? "on" : "off") + "]";
                    items.Add(Item(depth, "» " + text + (name == null ? "" : " #" + name), name ?? "Switch", element, () => toggle.IsToggled = !toggle.IsToggled));
                    return;
                case Slider slider:
                    items.Add(new ScreenItem { Depth = depth, Text = $"[Slider{(name == null ? "" : " #" + name)} {slider.Value:0.#}/{slider.Maximum:0.#}]", Name = name, Element = slider });
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning) items.Add(new ScreenItem { Depth = depth, Text = "(loading...)", Element = element });
                    return;
                case Lottie.Forms.AnimationView animation:
                    if (animation.IsAnimating) items.Add(new ScreenItem { Depth = depth, Text = "(loading...)", Element = element });
                    return;
                case Image image:
                    var file = ImageName(image.Source);
                    if (file != null && file != "ImagePlaceholder")
                    {
                        var tapImage = TapOf(image);
                        items.Add(Item(depth, (tapImage != null ? "» (" : "(") + file + ")", file, element, tapImage));
                    }
                    return;
                case WebView web:
                    ReadWebView(web, depth, items);
                    return;
                case SwipeView swipe:
                    foreach (var swipeItem in swipe.RightItems.OfType<SwipeItem>().Concat(swipe.LeftItems.OfType<SwipeItem>()))
                        items.Add(Item(depth, "» [swipe] " + swipeItem.Text, swipeItem.Text, swipeItem, swipeItem.OnInvoked));
                    break;
                case ListView list:
                    if (list.Header is Element header) ReadElement(header, depth + 1, items);
                    foreach (var (item, view) in list.RealiseItems())
                    {
                        var start = items.Count;
                        ReadElement(view, depth + 1, items);
                        var row = item;
                        MakeTappable(items, start, () => list.SendItemTapped(row));
                    }
                    if (list.Footer is Element footer) ReadElement(footer, depth + 1, items);
                    return;
                case CardsView cards:
                    if (name != null) items.Add(new ScreenItem { Depth = depth, Text = "#" + name, Name = name, Element = element });
                    cards.RealiseItems();
                    if (cards.CurrentView != null) ReadElement(cards.CurrentView, depth + 1, items);
                    return;
                case StructuredItemsView structured:
                    if (name != null) items.Add(new ScreenItem { Depth = depth, Text = "#" + name, Name = name, Element = element });
                    if (structured.Header is Element h) ReadElement(h, depth + 1, items);
                    var realised = structured.RealiseItems();
                    if (realised.Count == 0 && structured.EmptyView is Element empty) ReadElement(empty, depth + 1, items);
                    foreach (var (_, view) in realised) ReadElement(view, depth + 1, items);
                    if (structured.Footer is Element f) ReadElement(f, depth + 1, items);
                    return;
                case Expander expander:
                    if (expander.Header != null)
                    {
                        var start = items.Count;
                        ReadElement(expander.Header, depth + 1, items);
                        MakeTappable(items, start, expander.SendHeaderTapped);
                    }
                    if (expander.IsExpanded && expander.Content != null) ReadElement(expander.Content, depth + 1, items);
                    return;
            }
            if (text != null || name != null)
            {
                var tap = TapOf(element);
                var shown = (tap != null ? "» " : "") + (text ?? "") + (name != null ? (text != null ? "  #" : "#") + name : "");
                if (!string.IsNullOrWhiteSpace(text) || name != null)
                    items.Add(new ScreenItem { Depth = depth, Text = shown, Name = name, Element = element, Target = text, Tap = tap });
            }
            var childDepth = text != null || name != null ? depth + 1 : depth;
            foreach (var child in Children(element)) ReadElement(child, childDepth, items);
        }

        static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case ContentView view: return view.Content == null ? new Element[0] : new Element[] { view.Content };
                case ScrollView scroll: return scroll.Content == null ? new Element[0] : new Element[] { scroll.Content };
                case Label _: return new Element[0];
                default: return element.LogicalChildren.Where(c => !(c is GestureRecognizer) && !(c is ImageSource) && !(c is FormattedString) && !(c is Cell));
            }
        }

        static void MakeTappable(List<ScreenItem> items, int start, Action tap)
        {
            for (int i = start; i < items.Count; i++)
                if (items[i].Tap == null && items[i].Text != null && !items[i].Text.StartsWith("=="))
                {
                    items[i].Tap = tap;
                    items[i].Text = "» " + items[i].Text;
                }
        }

        static ScreenItem Item(int depth, string text, string name, Element element, Action tap) => new ScreenItem { Depth = depth, Text = text, Name = name, Element = element, Tap = tap };

        static TapGestureRecognizer TapTarget(Element element)
        {
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap) return tap;
            }
            return null;
        }

        static Action TapOf(Element element)
        {
            var tap = TapTarget(element);
            if (tap == null) return null;
            var view = tap.Parent as View;
            return () => tap.SendTapped(view);
        }

        static void ReadWebView(WebView web, int depth, List<ScreenItem> items)
        {
            var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(web) as Xamarin.Forms.Platform.Android.WebViewRenderer;
            var control = renderer?.Control;
            var url = control?.Url ?? (web.Source as UrlWebViewSource)?.Url;
            items.Add(new ScreenItem { Depth = depth, Text = $"[WebView{(web.StyleId == null ? "" : " #" + web.StyleId)}] {url}", Name = web.StyleId, Element = web });
            var document = control?.Document;
            if (document?.Body == null) return;
            foreach (var node in document.Body.QuerySelectorAll("h1,h2,h3,p,li"))
            {
                var line = node.TextContent.Trim();
                if (line.Length > 0) items.Add(new ScreenItem { Depth = depth + 1, Text = line });
            }
            foreach (var link in document.Body.QuerySelectorAll("a[href]"))
            {
                var linkText = link.TextContent.Trim();
                var href = link.GetAttribute("href");
                items.Add(new ScreenItem { Depth = depth + 1, Text = "» [link] " + linkText, Name = linkText, Element = web, Tap = () => control.ClickLink(href) });
            }
        }

        public static string Print(IEnumerable<ScreenItem> items) =>
            string.Join("\n", items.Where(i => i.Text != null).Select(i => new string(' ', i.Depth * 2) + i.Text));
    }
}
