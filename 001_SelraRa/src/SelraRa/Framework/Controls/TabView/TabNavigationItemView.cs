/*
 * A tab header view: a bold title label stacked above a thin underline that only a selected tab
 * shows. Each bindable property reacts through a change callback. A title change is copied into
 * the label. A change to either color or to IsSelected runs updateColors, which recomputes the
 * label color and the underline from all three current values. The label and line are built in the
 * constructor, before any callback can use them.
 */
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.TabView
{
    public class TabNavigationItemView : ContentView
    {
        private readonly Label titleLabel;
        private readonly BoxView selectedLine;

        /// <summary>
        /// The getter reads the stored bindable value, while the callback pushes each new value
        /// into the label.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(TabNavigationItemView), null,
            propertyChanged: (b, o, n) => ((TabNavigationItemView)b).titleLabel.Text = (string)n);

        /// <summary>
        /// All three appearance properties share updateColors, so changing any one of them recolors
        /// the view using the current values of the other two.
        /// </summary>
        public static readonly BindableProperty SelectedColorProperty =
            BindableProperty.Create("SelectedColor", typeof(Color), typeof(TabNavigationItemView), null,
            propertyChanged: (b, o, n) => ((TabNavigationItemView)b).updateColors());

        public static readonly BindableProperty UnselectedColorProperty =
            BindableProperty.Create("UnselectedColor", typeof(Color), typeof(TabNavigationItemView), null,
            propertyChanged: (b, o, n) => ((TabNavigationItemView)b).updateColors());

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create("IsSelected", typeof(bool), typeof(TabNavigationItemView), false,
            propertyChanged: (b, o, n) => ((TabNavigationItemView)b).updateColors());

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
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

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public TabNavigationItemView()
        {
            titleLabel = new Label { FontAttributes = FontAttributes.Bold, Margin = new Thickness(12, 8) };
            // The line starts hidden, matching IsSelected's default of false. No callback fires
            // until a value actually changes, so setting IsSelected to false on a fresh view
            // leaves the label at its default text color until a color is set.
            selectedLine = new BoxView { HeightRequest = 3, IsVisible = false };
            Content = new StackLayout { Spacing = 0, Children = { titleLabel, selectedLine } };
        }

        private void updateColors()
        {
            titleLabel.TextColor = IsSelected ? SelectedColor : UnselectedColor;
            // The line always carries the selected color; only its visibility follows IsSelected.
            selectedLine.BackgroundColor = SelectedColor;
            selectedLine.IsVisible = IsSelected;
        }
    }
}
