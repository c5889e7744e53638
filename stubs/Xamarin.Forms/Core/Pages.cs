// Stand-in for Xamarin.Forms: pages, navigation stacks, tabs, modals, alerts and the Application.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        void InsertPageBefore(Page page, Page before);
        void RemovePage(Page page);
    }

    sealed class NavigationProxy : INavigation
    {
        readonly NavigableElement owner;
        public NavigationProxy(NavigableElement owner) { this.owner = owner; }

        INavigation Inner => owner.CurrentNavigation;
        public IReadOnlyList<Page> NavigationStack => Inner.NavigationStack;
        public IReadOnlyList<Page> ModalStack => Inner.ModalStack;
        public Task PushAsync(Page page) => Inner.PushAsync(page);
        public Task PushAsync(Page page, bool animated) => Inner.PushAsync(page, animated);
        public Task<Page> PopAsync() => Inner.PopAsync();
        public Task<Page> PopAsync(bool animated) => Inner.PopAsync(animated);
        public Task PopToRootAsync() => Inner.PopToRootAsync();
        public Task PopToRootAsync(bool animated) => Inner.PopToRootAsync(animated);
        public Task PushModalAsync(Page page) => Inner.PushModalAsync(page);
        public Task PushModalAsync(Page page, bool animated) => Inner.PushModalAsync(page, animated);
        public Task<Page> PopModalAsync() => Inner.PopModalAsync();
        public Task<Page> PopModalAsync(bool animated) => Inner.PopModalAsync(animated);
        public void InsertPageBefore(Page page, Page before) => Inner.InsertPageBefore(page, before);
        public void RemovePage(Page page) => Inner.RemovePage(page);
    }

    /// <summary>A question a page puts to the user (DisplayAlert, DisplayActionSheet); the host shows it and answers.</summary>
    public sealed class PageDialog
    {
        readonly TaskCompletionSource<object> answer = new TaskCompletionSource<object>();

        internal PageDialog(Page page, string title, string message, string accept, string cancel, string destruction, string[] buttons)
        {
            Page = page; Title = title; Message = message; Accept = accept; Cancel = cancel; Destruction = destruction; Buttons = buttons ?? new string[0];
        }

        public Page Page { get; }
        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public string Destruction { get; }
        public string[] Buttons { get; }
        public bool IsActionSheet => Buttons.Length > 0 || Destruction != null || Message == null && Accept == null;
        internal Task<object> Answer => answer.Task;

        /// <summary>The user's answer: a button's text (an alert's Accept gives true, anything else false).</summary>
        public void Choose(string button)
        {
            Page.Dialogs.Remove(this);
            if (IsActionSheet) answer.TrySetResult(button);
            else answer.TrySetResult(button != null && button == Accept);
        }
    }

    public class Page : VisualElement, ILayout
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page), null);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page), null);

        /// <summary>Every open alert and action sheet, oldest first (the host shows the last).</summary>
        public static readonly ObservableCollection<PageDialog> Dialogs = new ObservableCollection<PageDialog>();

        bool appeared;

        public Page()
        {
            var items = new ObservableCollection<ToolbarItem>();
            items.CollectionChanged += (s, e) => { if (e.NewItems != null) foreach (ToolbarItem i in e.NewItems) AddLogicalChild(i); };
            ToolbarItems = items;
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
        public IList<ToolbarItem> ToolbarItems { get; }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler LayoutChanged;

        /// <summary>The navigation this page pushes onto: its NavigationPage's, else the application's (modals only).</summary>
        internal virtual INavigation NavigationProxy
        {
            get
            {
                for (var e = Parent; e != null; e = e.Parent)
                    if (e is NavigationPage nav) return nav.StackNavigation;
                return null;
            }
        }

        internal bool HasAppeared => appeared;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }
        protected override void OnParentSet() { base.OnParentSet(); }

        public void SendAppearing()
        {
            if (appeared) return;
            appeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            Application.Current?.SendPageAppearing(this);
            CurrentChild?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!appeared) return;
            CurrentChild?.SendDisappearing();
            appeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
            Application.Current?.SendPageDisappearing(this);
        }

        /// <summary>The page shown inside this one (a stack's top, a tab's page), if any.</summary>
        internal virtual Page CurrentChild => null;

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task<bool> DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var dialog = new PageDialog(this, title, message, accept, cancel, null, null);
            Dialogs.Add(dialog);
            return (bool)await dialog.Answer;
        }

        public async Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var dialog = new PageDialog(this, title, null, null, cancel, destruction, buttons);
            Dialogs.Add(dialog);
            return (string)await dialog.Answer;
        }

        /// <summary>
        /// This only raises LayoutChanged, and LayoutChildren above has an empty body, so no sizes
        /// or positions are computed. In Xamarin.Forms, ForceLayout runs a new layout pass that
        /// places the children inside Padding.
        /// </summary>
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);
    }

    public interface ILayout { }

    [ContentProperty("Content")]
    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild((Element)o, (Element)n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class TemplatedPage : Page
    {
        public static readonly BindableProperty ControlTemplateProperty = BindableProperty.Create(nameof(ControlTemplate), typeof(ControlTemplate), typeof(TemplatedPage), null);
        public ControlTemplate ControlTemplate { get => (ControlTemplate)GetValue(ControlTemplateProperty); set => SetValue(ControlTemplateProperty, value); }
    }

    public class NavigationPage : Page, IPageContainer<Page>
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage), null);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild((Element)o, (Element)n));
        public static readonly BindableProperty TitleIconImageSourceProperty = BindableProperty.CreateAttached("TitleIconImageSource", typeof(ImageSource), typeof(NavigationPage), null);
        public static readonly BindableProperty IconColorProperty = BindableProperty.CreateAttached("IconColor", typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarBackgroundProperty = BindableProperty.Create(nameof(BarBackground), typeof(Brush), typeof(NavigationPage), null);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);

        readonly List<Page> stack = new List<Page>();

        public NavigationPage() { StackNavigation = new StackNav(this); }

        public NavigationPage(Page root) : this()
        {
            PushPage(root);
        }

        internal INavigation StackNavigation { get; }
        internal override INavigation NavigationProxy => StackNavigation;

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Brush BarBackground { get => (Brush)GetValue(BarBackgroundProperty); set => SetValue(BarBackgroundProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Page RootPage => stack.FirstOrDefault();
        public Page CurrentPage => stack.LastOrDefault();
        internal override Page CurrentChild => CurrentPage;
        public IReadOnlyList<Page> Pages => stack;

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
        public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
        public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);

        void PushPage(Page page)
        {
            stack.Add(page);
            AddLogicalChild(page);
            OnPropertyChanged(nameof(CurrentPage));
        }

        public Task PushAsync(Page page) => StackNavigation.PushAsync(page);
        public Task<Page> PopAsync() => StackNavigation.PopAsync();
        public Task PopToRootAsync() => StackNavigation.PopToRootAsync();

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage?.SendBackButtonPressed() == true) return true;
            if (stack.Count > 1)
            {
                _ = StackNavigation.PopAsync();
                return true;
            }
            return false;
        }

        sealed class StackNav : INavigation
        {
            readonly NavigationPage owner;
            public StackNav(NavigationPage owner) { this.owner = owner; }

            public IReadOnlyList<Page> NavigationStack => owner.stack.ToList();
            public IReadOnlyList<Page> ModalStack => Application.Current?.ModalPages ?? new List<Page>();

            public Task PushAsync(Page page) => PushAsync(page, true);
            /// <summary>
            /// The animated flag is ignored and the returned task has already completed, because
            /// the stack changes at once; in Xamarin.Forms the flag is passed on to the platform
            /// renderer, and the task finishes only when the renderer has done the push.
            /// </summary>
            public Task PushAsync(Page page, bool animated)
            {
                var visible = owner.HasAppeared;
                if (visible) owner.CurrentPage?.SendDisappearing();
                owner.PushPage(page);
                if (visible) page.SendAppearing();
                owner.Pushed?.Invoke(owner, new NavigationEventArgs(page));
                return Task.CompletedTask;
            }

            public Task<Page> PopAsync() => PopAsync(true);
            public Task<Page> PopAsync(bool animated)
            {
                if (owner.stack.Count <= 1) return Task.FromResult<Page>(null);
                var page = owner.CurrentPage;
                page.SendDisappearing();
                owner.stack.Remove(page);
                owner.RemoveLogicalChild(page);
                owner.OnPropertyChanged(nameof(CurrentPage));
                if (owner.HasAppeared) owner.CurrentPage.SendAppearing();
                owner.Popped?.Invoke(owner, new NavigationEventArgs(page));
                return Task.FromResult(page);
            }

            public Task PopToRootAsync() => PopToRootAsync(true);
            /// <summary>
            /// Pages above the root are dropped without SendDisappearing, and only the top one
            /// receives it, as in Xamarin.Forms. Unlike Xamarin.Forms, the animated flag is ignored
            /// and the task has already completed when it is returned.
            /// </summary>
            public Task PopToRootAsync(bool animated)
            {
                if (owner.stack.Count <= 1) return Task.CompletedTask;
                owner.CurrentPage.SendDisappearing();
                foreach (var page in owner.stack.Skip(1).ToList())
                {
                    owner.stack.Remove(page);
                    owner.RemoveLogicalChild(page);
                }
                owner.OnPropertyChanged(nameof(CurrentPage));
                if (owner.HasAppeared) owner.CurrentPage.SendAppearing();
                owner.PoppedToRoot?.Invoke(owner, new NavigationEventArgs(owner.RootPage));
                return Task.CompletedTask;
            }

            public Task PushModalAsync(Page page) => Application.Current.Navigation.PushModalAsync(page);
            public Task PushModalAsync(Page page, bool animated) => Application.Current.Navigation.PushModalAsync(page);
            public Task<Page> PopModalAsync() => Application.Current.Navigation.PopModalAsync();
            public Task<Page> PopModalAsync(bool animated) => Application.Current.Navigation.PopModalAsync();

            public void InsertPageBefore(Page page, Page before)
            {
                // No check is made here, so a before page that is not on the stack makes IndexOf
                // return -1, and Insert then throws ArgumentOutOfRangeException. A page already on
                // the stack is added a second time. In Xamarin.Forms, both cases throw
                // ArgumentException.
                owner.stack.Insert(owner.stack.IndexOf(before), page);
                owner.AddLogicalChild(page);
            }

            public void RemovePage(Page page)
            {
                // The page is taken out of the list with no other steps. Removing the current page
                // sends no appearing or disappearing calls and raises no CurrentPage change, and
                // removing the root or a page that is not on the stack throws nothing. In
                // Xamarin.Forms, removing the current page pops it, removing a root that is also
                // the current page throws InvalidOperationException, and a page that is not on the
                // stack throws ArgumentException.
                owner.stack.Remove(page);
                owner.RemoveLogicalChild(page);
            }
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) { Page = page; }
        public Page Page { get; }
    }

    public interface IPageContainer<out T> where T : Page
    {
        T CurrentPage { get; }
    }

    public abstract class MultiPage<T> : Page, IPageContainer<T> where T : Page
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(MultiPage<>), null, BindingMode.TwoWay);

        T current;
        readonly ObservableCollection<T> children = new ObservableCollection<T>();

        protected MultiPage()
        {
            children.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (T p in e.OldItems) RemoveLogicalChild(p);
                if (e.NewItems != null) foreach (T p in e.NewItems) AddLogicalChild(p);
                if (current == null && children.Count > 0) CurrentPage = children[0];
                PagesChanged?.Invoke(this, e);
            };
        }

        public IList<T> Children => children;
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public T CurrentPage
        {
            get => current;
            set
            {
                if (current == value) return;
                OnPropertyChanging();
                var old = current;
                var visible = HasAppeared;
                if (visible) old?.SendDisappearing();
                current = value;
                if (visible) current?.SendAppearing();
                OnPropertyChanged();
                OnCurrentPageChanged();
            }
        }

        internal override Page CurrentChild => current;

        public event EventHandler CurrentPageChanged;
        public event NotifyCollectionChangedEventHandler PagesChanged;

        protected virtual void OnCurrentPageChanged() => CurrentPageChanged?.Invoke(this, EventArgs.Empty);
    }

    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty UnselectedTabColorProperty = BindableProperty.Create(nameof(UnselectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public Color UnselectedTabColor { get => (Color)GetValue(UnselectedTabColorProperty); set => SetValue(UnselectedTabColorProperty, value); }
    }

    public interface IAppLinkEntry
    {
        Uri AppLinkUri { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        bool IsLinkActive { get; set; }
        ImageSource Thumbnail { get; set; }
        IDictionary<string, string> KeyValues { get; }
    }

    public class AppLinkEntry : Element, IAppLinkEntry
    {
        public Uri AppLinkUri { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsLinkActive { get; set; }
        public ImageSource Thumbnail { get; set; }
        public IDictionary<string, string> KeyValues { get; } = new Dictionary<string, string>();
        public static AppLinkEntry FromUri(Uri uri) => new AppLinkEntry { AppLinkUri = uri };
        public override string ToString() => AppLinkUri?.ToString();
    }

    public interface IAppLinks
    {
        void RegisterLink(IAppLinkEntry appLink);
        void DeregisterLink(IAppLinkEntry appLink);
        void DeregisterLink(Uri appLinkUri);
    }

    /// <summary>The app links the platform indexes (the stand-in keeps them in a list).</summary>
    public sealed class AppLinksRegistry : IAppLinks
    {
        public List<IAppLinkEntry> Links { get; } = new List<IAppLinkEntry>();
        public void RegisterLink(IAppLinkEntry appLink) { DeregisterLink(appLink.AppLinkUri); Links.Add(appLink); }
        public void DeregisterLink(IAppLinkEntry appLink) => Links.Remove(appLink);
        public void DeregisterLink(Uri appLinkUri) => Links.RemoveAll(l => l.AppLinkUri == appLinkUri);
    }

    public class Application : Element
    {
        static Application current;
        Page mainPage;
        ResourceDictionary resources;
        readonly List<Page> modals = new List<Page>();

        public Application()
        {
            current = this;
            Navigation = new AppNavigation(this);
        }

        public static Application Current { get => current; set => current = value; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                if (mainPage == value) return;
                var visible = mainPage?.HasAppeared == true;
                mainPage?.SendDisappearing();
                RemoveLogicalChild(mainPage);
                mainPage = value;
                AddLogicalChild(value);
                if (visible || Started) VisibleRoot?.SendAppearing();
                OnPropertyChanged();
            }
        }

        public ResourceDictionary Resources
        {
            get => resources ??= new ResourceDictionary();
            set { resources = value; OnAncestorChanged(); }
        }

        internal override ResourceDictionary OwnResources => resources;

        public IAppLinks AppLinks { get; set; } = new AppLinksRegistry();
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        /// <summary>
        /// In this stub the theme is a settable value that starts as Light, and setting it never
        /// raises RequestedThemeChanged. In Xamarin.Forms, RequestedTheme is read-only and follows
        /// the device theme or UserAppTheme.
        /// </summary>
        public OSAppTheme RequestedTheme { get; set; } = OSAppTheme.Light;
        public INavigation Navigation { get; }
        internal List<Page> ModalPages => modals;
        internal bool Started { get; private set; }

        /// <summary>The page on top: the last modal page, else the main page.</summary>
        internal Page VisibleRoot => modals.Count > 0 ? modals[modals.Count - 1] : mainPage;

        public event EventHandler<Page> PageAppearing;
        public event EventHandler<Page> PageDisappearing;
        public event EventHandler<ModalPushedEventArgs> ModalPushed;
        public event EventHandler<ModalPoppedEventArgs> ModalPopped;
        public event EventHandler<AppThemeChangedEventArgs> RequestedThemeChanged;

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
        protected virtual void OnAppLinkRequestReceived(Uri uri) { }

        public void SendStart()
        {
            Started = true;
            VisibleRoot?.SendAppearing();
            OnStart();
        }

        public void SendSleep() => OnSleep();
        public void SendResume() => OnResume();
        public void SendOnAppLinkRequestReceived(Uri uri) => OnAppLinkRequestReceived(uri);

        internal void SendPageAppearing(Page page) => PageAppearing?.Invoke(this, page);
        internal void SendPageDisappearing(Page page) => PageDisappearing?.Invoke(this, page);

        sealed class AppNavigation : INavigation
        {
            readonly Application app;
            public AppNavigation(Application app) { this.app = app; }

            public IReadOnlyList<Page> NavigationStack => (app.MainPage as NavigationPage)?.Pages ?? new List<Page> { app.MainPage };
            public IReadOnlyList<Page> ModalStack => app.modals.ToList();

            public Task PushAsync(Page page) => PushAsync(page, true);
            public Task PushAsync(Page page, bool animated) =>
                app.MainPage is NavigationPage nav ? nav.PushAsync(page) : throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            public Task<Page> PopAsync() => PopAsync(true);
            public Task<Page> PopAsync(bool animated) => app.MainPage is NavigationPage nav ? nav.PopAsync() : Task.FromResult<Page>(null);
            public Task PopToRootAsync() => PopToRootAsync(true);
            public Task PopToRootAsync(bool animated) => app.MainPage is NavigationPage nav ? nav.PopToRootAsync() : Task.CompletedTask;

            public Task PushModalAsync(Page page) => PushModalAsync(page, true);
            /// <summary>
            /// As with the stack navigation, the animated flag is ignored and the task is already
            /// complete when it is returned, while Xamarin.Forms leaves the push and its completion
            /// to the platform.
            /// </summary>
            public Task PushModalAsync(Page page, bool animated)
            {
                var under = app.VisibleRoot;
                var visible = under?.HasAppeared == true;
                under?.SendDisappearing();
                app.modals.Add(page);
                app.AddLogicalChild(page);
                if (visible || app.Started) page.SendAppearing();
                app.ModalPushed?.Invoke(app, new ModalPushedEventArgs(page));
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync() => PopModalAsync(true);
            public Task<Page> PopModalAsync(bool animated)
            {
                if (app.modals.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
                var page = app.modals[app.modals.Count - 1];
                page.SendDisappearing();
                app.modals.RemoveAt(app.modals.Count - 1);
                app.RemoveLogicalChild(page);
                if (app.Started) app.VisibleRoot?.SendAppearing();
                app.ModalPopped?.Invoke(app, new ModalPoppedEventArgs(page));
                return Task.FromResult(page);
            }

            public void InsertPageBefore(Page page, Page before) => (app.MainPage as NavigationPage)?.Navigation.InsertPageBefore(page, before);
            public void RemovePage(Page page) => (app.MainPage as NavigationPage)?.Navigation.RemovePage(page);
        }
    }

    public class ModalPushedEventArgs : EventArgs
    {
        public ModalPushedEventArgs(Page modal) { Modal = modal; }
        public Page Modal { get; }
    }

    public class ModalPoppedEventArgs : EventArgs
    {
        public ModalPoppedEventArgs(Page modal) { Modal = modal; }
        public Page Modal { get; }
    }

    public class AppThemeChangedEventArgs : EventArgs
    {
        public AppThemeChangedEventArgs(OSAppTheme appTheme) { RequestedTheme = appTheme; }
        public OSAppTheme RequestedTheme { get; }
    }
}
