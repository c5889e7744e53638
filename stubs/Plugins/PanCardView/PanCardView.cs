// Stand-in for PanCardView: the cards views keep their items, selected index and current view; no swiping is drawn.
using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using PanCardView.EventArgs;
using Xamarin.Forms;

namespace PanCardView
{
    [ContentProperty("Children")]
    public class CardsView : ItemsView
    {
        /// <summary>Views laid over the cards (indicators, arrows).</summary>
        public System.Collections.Generic.IList<View> Children { get; }

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CardsView)b).OnSelectedIndexChanged((int)o, (int)n));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CardsView), null, BindingMode.TwoWay);
        /// <summary>
        /// IsVerticalSwipeEnabled, IsViewReusingEnabled, MoveSizePercentage and IsCyclical are only
        /// stored and nothing here reads them, so they change no behaviour, whereas PanCardView
        /// uses them to steer its pan gestures, card looping and view reuse.
        /// </summary>
        public static readonly BindableProperty IsVerticalSwipeEnabledProperty = BindableProperty.Create(nameof(IsVerticalSwipeEnabled), typeof(bool), typeof(CardsView), true);
        public static readonly BindableProperty IsViewReusingEnabledProperty = BindableProperty.Create(nameof(IsViewReusingEnabled), typeof(bool), typeof(CardsView), true);
        public static readonly BindableProperty MoveSizePercentageProperty = BindableProperty.Create(nameof(MoveSizePercentage), typeof(double), typeof(CardsView), .325);
        public static readonly BindableProperty IsCyclicalProperty = BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CardsView), false);
        public static readonly BindableProperty ItemAppearingCommandProperty = BindableProperty.Create(nameof(ItemAppearingCommand), typeof(ICommand), typeof(CardsView), null);
        public static readonly BindableProperty ItemDisappearingCommandProperty = BindableProperty.Create(nameof(ItemDisappearingCommand), typeof(ICommand), typeof(CardsView), null);
        public static readonly BindableProperty CurrentViewProperty = BindableProperty.Create(nameof(CurrentView), typeof(View), typeof(CardsView), null);

        public CardsView()
        {
            var children = new System.Collections.ObjectModel.ObservableCollection<View>();
            children.CollectionChanged += (s, e) => { if (e.NewItems != null) foreach (View v in e.NewItems) v.Parent = this; };
            Children = children;
            PropertyChanged += (s, e) =>
            {
                // as CardsView does: the first card is selected when items arrive, none when there are none
                if (e.PropertyName == "RealisedItems")
                {
                    var count = RealiseItems().Count;
                    if (count == 0 ? SelectedIndex != -1 : SelectedIndex < 0) SelectedIndex = count == 0 ? -1 : 0;
                }
                if (e.PropertyName == "RealisedItems" || e.PropertyName == nameof(ItemsSource) || e.PropertyName == nameof(ItemTemplate)) ShowSelected();
            };
        }

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool IsVerticalSwipeEnabled { get => (bool)GetValue(IsVerticalSwipeEnabledProperty); set => SetValue(IsVerticalSwipeEnabledProperty, value); }
        public bool IsViewReusingEnabled { get => (bool)GetValue(IsViewReusingEnabledProperty); set => SetValue(IsViewReusingEnabledProperty, value); }
        public double MoveSizePercentage { get => (double)GetValue(MoveSizePercentageProperty); set => SetValue(MoveSizePercentageProperty, value); }
        public bool IsCyclical { get => (bool)GetValue(IsCyclicalProperty); set => SetValue(IsCyclicalProperty, value); }
        public ICommand ItemAppearingCommand { get => (ICommand)GetValue(ItemAppearingCommandProperty); set => SetValue(ItemAppearingCommandProperty, value); }
        public ICommand ItemDisappearingCommand { get => (ICommand)GetValue(ItemDisappearingCommandProperty); set => SetValue(ItemDisappearingCommandProperty, value); }
        public View CurrentView { get => (View)GetValue(CurrentViewProperty); private set => SetValue(CurrentViewProperty, value); }

        public event CardsViewItemAppearingHandler ItemAppearing;
        public event CardsViewItemAppearedHandler ItemAppeared;
        public event CardsViewItemDisappearingHandler ItemDisappearing;

        void OnSelectedIndexChanged(int oldIndex, int newIndex) => ShowSelected();

        void ShowSelected()
        {
            var items = RealiseItems();
            if (items.Count == 0 || SelectedIndex < 0) { CurrentView = null; return; }
            var index = Math.Min(SelectedIndex, items.Count - 1);
            var (item, view) = items[index];
            if (CurrentView == view) return;
            var old = CurrentView;
            if (old != null)
            {
                ItemDisappearing?.Invoke(this, new ItemDisappearingEventArgs(index));
                ItemDisappearingCommand?.Execute(null);
            }
            SelectedItem = item;
            CurrentView = view;
            ItemAppearing?.Invoke(this, new ItemAppearingEventArgs(index, item));
            if (ItemAppearingCommand?.CanExecute(item) == true) ItemAppearingCommand.Execute(item);
            ItemAppeared?.Invoke(this, new ItemAppearedEventArgs(index, item));
        }
    }

    public class CarouselView : CardsView { }

    public class CoverFlowView : CarouselView
    {
        /// <summary>
        /// PositionShiftValue is only stored; no cover-flow layout is drawn from it, unlike
        /// PanCardView's CoverFlowView.
        /// </summary>
        public static readonly BindableProperty PositionShiftValueProperty = BindableProperty.Create(nameof(PositionShiftValue), typeof(double), typeof(CoverFlowView), 0d);
        public double PositionShiftValue { get => (double)GetValue(PositionShiftValueProperty); set => SetValue(PositionShiftValueProperty, value); }
    }

    public delegate void CardsViewItemAppearingHandler(CardsView view, ItemAppearingEventArgs args);
    public delegate void CardsViewItemAppearedHandler(CardsView view, ItemAppearedEventArgs args);
    public delegate void CardsViewItemDisappearingHandler(CardsView view, ItemDisappearingEventArgs args);
}

namespace PanCardView.EventArgs
{
    public class ItemAppearingEventArgs : System.EventArgs
    {
        public ItemAppearingEventArgs(int index, object item) { Index = index; Item = item; }
        public int Index { get; }
        public object Item { get; }
    }

    public class ItemAppearedEventArgs : System.EventArgs
    {
        public ItemAppearedEventArgs(int index, object item) { Index = index; Item = item; }
        public int Index { get; }
        public object Item { get; }
    }

    public class ItemDisappearingEventArgs : System.EventArgs
    {
        public ItemDisappearingEventArgs(int index) { Index = index; }
        public int Index { get; }
    }
}

namespace PanCardView.Controls
{
    /// <summary>
    /// Shows no indicators: it adds no children and never reads its two styles, while PanCardView's
    /// IndicatorsControl draws one indicator per item and styles the selected one apart.
    /// </summary>
    public class IndicatorsControl : StackLayout
    {
        public static readonly BindableProperty SelectedIndicatorStyleProperty = BindableProperty.Create(nameof(SelectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl), null);
        public static readonly BindableProperty UnselectedIndicatorStyleProperty = BindableProperty.Create(nameof(UnselectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl), null);
        public Style SelectedIndicatorStyle { get => (Style)GetValue(SelectedIndicatorStyleProperty); set => SetValue(SelectedIndicatorStyleProperty, value); }
        public Style UnselectedIndicatorStyle { get => (Style)GetValue(UnselectedIndicatorStyleProperty); set => SetValue(UnselectedIndicatorStyleProperty, value); }
    }
}
