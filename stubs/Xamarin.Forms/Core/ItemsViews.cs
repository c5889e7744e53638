// Stand-in for Xamarin.Forms: templates and items views (items realised through their templates for the host's screen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class ElementTemplate
    {
        Func<object> loadTemplate;

        protected ElementTemplate() { }
        protected ElementTemplate(Type type) { loadTemplate = () => Activator.CreateInstance(type); }
        protected ElementTemplate(Func<object> loadTemplate) { this.loadTemplate = loadTemplate; }

        internal Func<object> LoadTemplate { get => loadTemplate; set => loadTemplate = value; }

        public object CreateContent() => loadTemplate?.Invoke();
    }

    [ContentProperty("LoadTemplate")]
    public class DataTemplate : ElementTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Type type) : base(type) { }
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }

        public IDictionary<BindableProperty, BindingBase> Bindings { get; } = new Dictionary<BindableProperty, BindingBase>();
        public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();

        public void SetBinding(BindableProperty property, BindingBase binding) => Bindings[property] = binding;
        public void SetValue(BindableProperty property, object value) => Values[property] = value;

        /// <summary>The template's view for <paramref name="item"/>, bound to it (what the platform does when it realises a row).</summary>
        internal static object Realise(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, container);
            var content = template?.CreateContent();
            if (content is BindableObject b)
            {
                foreach (var pair in template.Values) b.SetValue(pair.Key, pair.Value);
                foreach (var pair in template.Bindings) b.SetBinding(pair.Key, pair.Value);
                b.BindingContext = item;
            }
            return content;
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var result = OnSelectTemplate(item, container);
            if (result is DataTemplateSelector) throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return result;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public static class BindableLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => Refresh(b));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => Refresh(b));
        public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.CreateAttached("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => Refresh(b));
        /// <summary>
        /// In this stub nothing reads this property, so an empty or null source leaves the layout
        /// with no children. Xamarin.Forms instead shows this view in the layout when the source
        /// has no items.
        /// </summary>
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.CreateAttached("EmptyView", typeof(object), typeof(Layout<View>), null);

        public static void SetItemsSource(BindableObject b, IEnumerable value) => b.SetValue(ItemsSourceProperty, value);
        public static IEnumerable GetItemsSource(BindableObject b) => (IEnumerable)b.GetValue(ItemsSourceProperty);
        public static void SetItemTemplate(BindableObject b, DataTemplate value) => b.SetValue(ItemTemplateProperty, value);
        public static DataTemplate GetItemTemplate(BindableObject b) => (DataTemplate)b.GetValue(ItemTemplateProperty);
        public static void SetItemTemplateSelector(BindableObject b, DataTemplateSelector value) => b.SetValue(ItemTemplateSelectorProperty, value);

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<BindableObject, NotifyCollectionChangedEventHandler> hooks = new System.Runtime.CompilerServices.ConditionalWeakTable<BindableObject, NotifyCollectionChangedEventHandler>();

        static void Refresh(BindableObject b)
        {
            if (!(b is Layout<View> layout)) return;
            var source = GetItemsSource(b);
            if (hooks.TryGetValue(b, out var old))
            {
                hooks.Remove(b);
                foreach (var n in new[] { source }.OfType<INotifyCollectionChanged>()) n.CollectionChanged -= old;
            }
            layout.Children.Clear();
            if (source == null) return;
            var template = (DataTemplate)b.GetValue(ItemTemplateSelectorProperty) ?? GetItemTemplate(b);
            foreach (var item in source)
            {
                var view = template != null ? DataTemplate.Realise(template, item, b) as View : new Label { Text = item?.ToString() };
                if (view != null) layout.Children.Add(view);
            }
            if (source is INotifyCollectionChanged ncc)
            {
                NotifyCollectionChangedEventHandler h = null;
                // Any change notification clears the layout and builds every child view again from
                // the whole source. Xamarin.Forms adds, removes, moves or replaces only the
                // children that the change touches, so in the real class views of untouched items
                // keep their state.
                h = (s, e) => { ncc.CollectionChanged -= h; hooks.Remove(b); Refresh(b); };
                ncc.CollectionChanged += h;
                hooks.Add(b, h);
            }
        }
    }

    public abstract class ItemsLayout : BindableObject, IItemsLayout
    {
        protected ItemsLayout(ItemsLayoutOrientation orientation) { Orientation = orientation; }
        public ItemsLayoutOrientation Orientation { get; set; }
    }

    public class LinearItemsLayout : ItemsLayout
    {
        public LinearItemsLayout() : base(ItemsLayoutOrientation.Vertical) { }
        public LinearItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
        public static readonly IItemsLayout Vertical = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
        public static readonly IItemsLayout Horizontal = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);
        public double ItemSpacing { get; set; }
        public SnapPointsType SnapPointsType { get; set; }
        public SnapPointsAlignment SnapPointsAlignment { get; set; }
        public static implicit operator LinearItemsLayout(string s) => new LinearItemsLayout((ItemsLayoutOrientation)Enum.Parse(typeof(ItemsLayoutOrientation), s, true));
    }

    public class GridItemsLayout : ItemsLayout
    {
        public GridItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
        public int Span { get; set; } = 1;
    }

    public interface IItemsLayout { }
    public enum SnapPointsType { None, Mandatory, MandatorySingle }
    public enum SnapPointsAlignment { Start, Center, End }

    /// <summary>What an items view shows: one view per item, made from the template (or the selector) and bound to the item.</summary>
    public abstract class ItemsView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).Realised = null);
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild(o as Element, n as Element));
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }

        public event EventHandler<ScrollToRequestEventArgs> ScrollToRequested;

        internal List<(object item, View view)> Realised;

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
            Invalidate();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Invalidate();

        void Invalidate()
        {
            if (Realised != null) foreach (var (_, view) in Realised) RemoveLogicalChild(view);
            Realised = null;
            OnPropertyChanged("RealisedItems");
        }

        /// <summary>The item views (made on first use), each a logical child of this view.</summary>
        public IReadOnlyList<(object item, View view)> RealiseItems()
        {
            if (Realised != null) return Realised;
            var list = new List<(object, View)>();
            if (ItemsSource != null)
            {
                foreach (var item in ItemsSource.Cast<object>().ToList())
                {
                    var content = ItemTemplate != null ? DataTemplate.Realise(ItemTemplate, item, this) : null;
                    var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                    if (content is ViewCell cell) AddLogicalChild(cell);
                    if (view.Parent == null) AddLogicalChild(view);
                    if (content is Cell c) c.BindingContext = item;
                    list.Add((item, view));
                }
            }
            Realised = list;
            return list;
        }

        public void ScrollTo(int index, int groupIndex = -1, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) =>
            ScrollToRequested?.Invoke(this, new ScrollToRequestEventArgs(index, groupIndex, position, animate));
        public void ScrollTo(object item, object group = null, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) =>
            ScrollToRequested?.Invoke(this, new ScrollToRequestEventArgs(item, group, position, animate));
    }

    public class ScrollToRequestEventArgs : EventArgs
    {
        public ScrollToRequestEventArgs(int index, int groupIndex, ScrollToPosition position, bool animate) { Index = index; GroupIndex = groupIndex; ScrollToPosition = position; IsAnimated = animate; }
        public ScrollToRequestEventArgs(object item, object group, ScrollToPosition position, bool animate) { Item = item; Group = group; ScrollToPosition = position; IsAnimated = animate; }
        public int Index { get; }
        public int GroupIndex { get; }
        public object Item { get; }
        public object Group { get; }
        public ScrollToPosition ScrollToPosition { get; }
        public bool IsAnimated { get; }
    }

    public class StructuredItemsView : ItemsView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(StructuredItemsView), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild(o as Element, n as Element));
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(StructuredItemsView), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild(o as Element, n as Element));
        public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(nameof(ItemsLayout), typeof(IItemsLayout), typeof(StructuredItemsView), LinearItemsLayout.Vertical);
        public static readonly BindableProperty ItemSizingStrategyProperty = BindableProperty.Create(nameof(ItemSizingStrategy), typeof(ItemSizingStrategy), typeof(StructuredItemsView), ItemSizingStrategy.MeasureAllItems);

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public IItemsLayout ItemsLayout { get => (IItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
        public ItemSizingStrategy ItemSizingStrategy { get => (ItemSizingStrategy)GetValue(ItemSizingStrategyProperty); set => SetValue(ItemSizingStrategyProperty, value); }
    }

    public class SelectableItemsView : StructuredItemsView
    {
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SelectableItemsView), SelectionMode.None);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectableItemsView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var view = (SelectableItemsView)b;
                view.SelectionChanged?.Invoke(view, new SelectionChangedEventArgs(o, n));
                if (view.SelectionChangedCommand?.CanExecute(view.SelectionChangedCommandParameter) == true) view.SelectionChangedCommand.Execute(view.SelectionChangedCommandParameter);
            });
        public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SelectableItemsView), null);
        public static readonly BindableProperty SelectionChangedCommandParameterProperty = BindableProperty.Create(nameof(SelectionChangedCommandParameter), typeof(object), typeof(SelectableItemsView), null);

        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ICommand SelectionChangedCommand { get => (ICommand)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }
        public object SelectionChangedCommandParameter { get => GetValue(SelectionChangedCommandParameterProperty); set => SetValue(SelectionChangedCommandParameterProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object previous, object current)
        {
            PreviousSelection = previous == null ? new List<object>() : new List<object> { previous };
            CurrentSelection = current == null ? new List<object>() : new List<object> { current };
        }
        public IReadOnlyList<object> PreviousSelection { get; }
        public IReadOnlyList<object> CurrentSelection { get; }
    }

    public class GroupableItemsView : SelectableItemsView
    {
        /// <summary>
        /// In this stub this is a plain auto-property with no backing BindableProperty, so it
        /// cannot be the target of a binding, style or trigger. Xamarin.Forms backs it with
        /// IsGroupedProperty, and there turning it on makes the view treat ItemsSource as a list of
        /// groups.
        /// </summary>
        public bool IsGrouped { get; set; }
    }

    public class CollectionView : GroupableItemsView { }

    public class RefreshView : ContentView
    {
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(RefreshView), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var view = (RefreshView)b;
                if (!(bool)n) return;
                view.Refreshing?.Invoke(view, EventArgs.Empty);
                if (view.Command?.CanExecute(view.CommandParameter) == true) view.Command.Execute(view.CommandParameter);
            });
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RefreshView), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(RefreshView), null);
        public static readonly BindableProperty RefreshColorProperty = BindableProperty.Create(nameof(RefreshColor), typeof(Color), typeof(RefreshView), Color.Default);

        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public Color RefreshColor { get => (Color)GetValue(RefreshColorProperty); set => SetValue(RefreshColorProperty, value); }

        public event EventHandler Refreshing;
    }

    public abstract class Cell : Element
    {
        /// <summary>
        /// In this stub this is a plain auto-property, so bindings and styles cannot reach it and
        /// changing it raises no property-changed notification. In Xamarin.Forms it is backed by
        /// Cell.IsEnabledProperty.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public IList<MenuItem> ContextActions { get; } = new List<MenuItem>();
        public event EventHandler Tapped;
        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        protected virtual void OnAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
        protected virtual void OnDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);
        protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View view;
        public View View
        {
            get => view;
            set { ReplaceLogicalChild(view, value); view = value; }
        }
    }

    public class ListView : ItemsView
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, ((ListView)b).IndexOf(n))));
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild(o as Element, n as Element));
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceLogicalChild(o as Element, n as Element));
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView), null);

        public ListView() { }
        public ListView(ListViewCachingStrategy strategy) { CachingStrategy = strategy; }

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public ListViewCachingStrategy CachingStrategy { get; }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        int IndexOf(object item) => ItemsSource?.Cast<object>().ToList().IndexOf(item) ?? -1;

        /// <summary>A tap on a row (the host calls it).</summary>
        public void SendItemTapped(object item)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, IndexOf(item)));
            SelectedItem = item;
        }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class SelectedPositionChangedEventArgs : EventArgs
    {
        public SelectedPositionChangedEventArgs(int selectedPosition) { SelectedPosition = selectedPosition; }
        public object SelectedPosition { get; }
    }

    public enum SwipeMode { Reveal, Execute }

    [ContentProperty("Content")]
    public class SwipeView : ContentView
    {
        public SwipeItems LeftItems { get; set; } = new SwipeItems();
        public SwipeItems RightItems { get => right; set { right = value; foreach (var i in value) AddLogicalChild(i as Element); } }
        SwipeItems right = new SwipeItems();
        public SwipeItems TopItems { get; set; } = new SwipeItems();
        public SwipeItems BottomItems { get; set; } = new SwipeItems();
        /// <summary>
        /// Both methods have empty bodies in this stub, so calling them neither opens nor closes
        /// any swipe items. In Xamarin.Forms they ask the platform renderer to reveal the chosen
        /// side's items or to close the open ones.
        /// </summary>
        public void Open(OpenSwipeItem item) { }
        public void Close() { }
    }

    public enum OpenSwipeItem { LeftItems, TopItems, RightItems, BottomItems }

    [ContentProperty("Items")]
    public class SwipeItems : Element, IList<ISwipeItem>
    {
        readonly List<ISwipeItem> items = new List<ISwipeItem>();
        public SwipeMode Mode { get; set; }
        public IList<ISwipeItem> Items => this;
        public ISwipeItem this[int index] { get => items[index]; set => items[index] = value; }
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public void Add(ISwipeItem item) { items.Add(item); if (Parent != null) Parent.AddLogicalChild(item as Element); }
        public void Clear() => items.Clear();
        public bool Contains(ISwipeItem item) => items.Contains(item);
        public void CopyTo(ISwipeItem[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);
        public IEnumerator<ISwipeItem> GetEnumerator() => items.GetEnumerator();
        public int IndexOf(ISwipeItem item) => items.IndexOf(item);
        public void Insert(int index, ISwipeItem item) => items.Insert(index, item);
        public bool Remove(ISwipeItem item) => items.Remove(item);
        public void RemoveAt(int index) => items.RemoveAt(index);
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public interface ISwipeItem { }

    public class SwipeItem : MenuItem, ISwipeItem
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(SwipeItem), Color.Default);
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public bool IsVisible { get; set; } = true;
        public event EventHandler<EventArgs> Invoked;
        public void OnInvoked() { Activate(); Invoked?.Invoke(this, EventArgs.Empty); }
    }
}
