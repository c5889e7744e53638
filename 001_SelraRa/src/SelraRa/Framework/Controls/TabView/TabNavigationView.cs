/*
 * Shows a horizontally scrolling strip of tab views built from the bindable Tabs collection, and
 * keeps one tab selected. Replacing Tabs, or editing the current collection, adds, removes or
 * rebuilds views in both stackLayout and the parallel tabsViews list. A tap goes through
 * TabItemTappedCommand to onTabItemTapped, which calls updateSelectedIndex to mark the views,
 * write SelectedIndex and scroll the chosen tab toward the centre. Any write of a new non-negative
 * SelectedIndex fires selectedIndexPropertyChanged, which raises SelectedTabIndexChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Collections.Specialized;
using Xamarin.Forms;
using System.Collections.Generic;

namespace SelraRa.Framework.Controls.TabView
{
    public class TabNavigationView : ContentView
    {
        /// <summary>
        /// Holds the tab views in the same order as stackLayout's children, so an index here is the
        /// tab index used by SelectedIndex and by taps.
        /// </summary>
        private readonly ObservableCollection<TabNavigationItemView> tabsViews = new ObservableCollection<TabNavigationItemView>();
        private StackLayout stackLayout;
        private ScrollView scrollView;

        public static readonly BindableProperty TabsProperty =
            BindableProperty.Create("Tabs", typeof(ObservableCollection<TabNavigationItem>), typeof(TabNavigationView), null,
            BindingMode.TwoWay, null, tabsPropertyChanged, defaultValueCreator: bindable => new ObservableCollection<TabNavigationItem>());

        /// <summary>
        /// -1 means no tab is selected; selectedIndexPropertyChanged ignores negative values.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create("SelectedIndex", typeof(int), typeof(TabNavigationView), -1,
            BindingMode.TwoWay, null, selectedIndexPropertyChanged);

        public static readonly BindableProperty SelectedColorProperty =
            BindableProperty.Create("SelectedColor", typeof(Color), typeof(TabNavigationItemView), null,
            BindingMode.TwoWay);

        public static readonly BindableProperty UnselectedColorProperty =
            BindableProperty.Create("UnselectedColor", typeof(Color), typeof(TabNavigationItemView), null,
            BindingMode.TwoWay);

        public ObservableCollection<TabNavigationItem> Tabs
        {
            get { return (ObservableCollection<TabNavigationItem>)GetValue(TabsProperty); }
            set { SetValue(TabsProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public Color UnselectedColor 
        { 
            get { return (Color)GetValue(UnselectedColorProperty); }
            set { SetValue(UnselectedColorProperty, value); }
        }

        /// <summary>
        /// Shared by every tab's tap recognizer; the tapped view arrives as the command parameter.
        /// </summary>
        private ICommand TabItemTappedCommand { get; }

        /// <summary>
        /// Raised with the selected index whenever SelectedIndex changes to a non-negative value,
        /// and also when the already selected tab is tapped again.
        /// </summary>
        public event EventHandler<SelectedPositionChangedEventArgs> SelectedTabIndexChanged;

        public TabNavigationView()
        {
            SelectedIndex = -1;
            TabItemTappedCommand = new TabNavigationTapCommand(onTabItemTapped);
            // Subscribed by hand because the default collection from defaultValueCreator does not
            // pass through tabsPropertyChanged.
            Tabs.CollectionChanged += onTabsCollectionChanged;
            stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            scrollView = new ScrollView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Orientation = ScrollOrientation.Horizontal,
                Content = stackLayout
            };
            Content = scrollView;
        }

        /// <summary>
        /// Moves the change subscription from the old collection to the new one, then rebuilds all
        /// tab views from it and selects the first tab.
        /// </summary>
        private static void tabsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (TabNavigationView)bindable;

            if (oldValue != null)
            {
                ((ObservableCollection<TabNavigationItem>)oldValue).CollectionChanged -= view.onTabsCollectionChanged;
            }
            if (newValue != null)
            {
                ((ObservableCollection<TabNavigationItem>)newValue).CollectionChanged += view.onTabsCollectionChanged;
                view.removeAllTabs();
                foreach (var tab in (ObservableCollection<TabNavigationItem>)newValue)
                {
                    view.tabAdded(tab);
                }
                // If the new collection is empty, updateSelectedIndex returns at once and
                // SelectedIndex keeps its old value.
                view.updateSelectedIndex(0);
            }
        }

        private void removeAllTabs()
        {
            stackLayout.Children.Clear();
            tabsViews.Clear();
        }

        /// <summary>
        /// Add and Remove touch only the affected views, while other actions rebuild everything.
        /// Each case then reapplies SelectedIndex so it is clamped to the new tab count.
        /// </summary>
        private void onTabsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (TabNavigationItem tabItem in e.NewItems)
                    {
                        tabAdded(tabItem);
                    }
                    updateSelectedIndex(SelectedIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (TabNavigationItem tabItem in e.OldItems)
                    {
                        tabRemoved(tabItem);
                    }
                    updateSelectedIndex(SelectedIndex);
                    break;
                default:
                    // Reset, Replace and Move: show the collection as it is now
                    removeAllTabs();
                    foreach (var tab in Tabs)
                    {
                        tabAdded(tab);
                    }
                    updateSelectedIndex(SelectedIndex);
                    break;
            }
        }

        /// <summary>
        /// The view takes its selected colour from the item's Color and its unselected colour from
        /// this control's UnselectedColor, and gets the shared tap command.
        /// </summary>
        private void tabAdded(TabNavigationItem tabItem)
        {
            var newTabView = new TabNavigationItemView
            {
                Title = tabItem.Title,
                SelectedColor = tabItem.Color,
                UnselectedColor = UnselectedColor,
            };
            stackLayout.Children.Add(newTabView);
            stackLayout.RaiseChild(newTabView);
            addTapCommand(newTabView);
            tabsViews.Add(newTabView);
        }

        private void tabRemoved(TabNavigationItem tabItem)
        {
            if(stackLayout.Children.Count == 0)
            {
                return;
            }
            // Views are matched by title, so with duplicate titles the first view with that title
            // is removed, which may not be the one built for this item.
            TabNavigationItemView tabView = tabsViews.Where(w => w.Title == tabItem.Title).FirstOrDefault();
            tabsViews.Remove(tabView);
            stackLayout.Children.Remove(tabView);
        }

        private void addTapCommand(TabNavigationItemView tabItem)
        {
            tabItem.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = TabItemTappedCommand,
                CommandParameter = tabItem
            });
        }

        private void onTabItemTapped(object tappedItem)
        {
            var tabIndex = tabsViews.IndexOf((TabNavigationItemView)tappedItem);
            var sameTab = tabIndex == SelectedIndex;
            updateSelectedIndex(tabIndex);
            // a new index raises the event from selectedIndexPropertyChanged
            if (sameTab)
            {
                raiseSelectedTabIndexChanged(new SelectedPositionChangedEventArgs(tabIndex));
            }
        }

        /// <summary>
        /// Negative indexes return early: the views keep their current marks and no event is
        /// raised.
        /// </summary>
        private static void selectedIndexPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var view = (TabNavigationView)bindable;
            var tabIndex = (int)newvalue;
            if (tabIndex < 0)
            {
                return;
            }
            view.updateSelectedIndex(tabIndex);
            view.raiseSelectedTabIndexChanged(new SelectedPositionChangedEventArgs(tabIndex));
        }

        private void raiseSelectedTabIndexChanged(SelectedPositionChangedEventArgs e)
        {
            SelectedTabIndexChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Clamps the index, marks each view as selected or not, stores the index in SelectedIndex
        /// and, for a valid index, scrolls. With 3 tabs, an index of 5 becomes 2.
        /// </summary>
        private void updateSelectedIndex(int selectedIndex)
        {
            if(tabsViews.Count == 0)
            {
                return;
            }
            if (selectedIndex >= tabsViews.Count)
            {
                selectedIndex = tabsViews.Count - 1;
            }
            for (var i = 0; i < tabsViews.Count; i++)
            {
                tabsViews[i].IsSelected = selectedIndex == i;
            }
            // When the value differs, this re-enters through selectedIndexPropertyChanged, which
            // calls this method again with the same index and raises SelectedTabIndexChanged.
            SelectedIndex = selectedIndex;
            if (tabsViews.Count == 0 || 
                selectedIndex < 0 ||
                selectedIndex >= tabsViews.Count)
            {
                return;
            }
            var tappedItem = tabsViews[selectedIndex];
            var lastItem = tabsViews[tabsViews.Count - 1];
            // This offset centres the chosen view. With Width 300 and a view at X 400 that is 100
            // wide, 400 - (300 - 100) / 2 = 300.
            double scrollPos = tappedItem.X - (Width - tappedItem.Width) / 2;
            // Caps the offset so the last view's right edge is not scrolled past the strip's right
            // edge. A last view at X 600 that is 100 wide gives 600 - 200 = 400, so 300 stays.
            scrollPos = Math.Min(scrollPos, lastItem.X - (Width - lastItem.Width));
            // Stops the offset from going below the start, which centring an early tab would
            // otherwise ask for.
            scrollPos = Math.Max(scrollPos, 0);
            scrollView.ScrollToAsync(scrollPos, 0, true);
        }
    }
}
