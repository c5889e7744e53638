/*
 * Builds, entirely in code, the list cell for one section row. The row is a themed grid with a
 * thin colored bar on the left, then a stack holding a hairline separator above a single-line
 * title that has a premium badge beside it. Colors and styles come from the application resource
 * dictionary through FindResource. The bindings name SectionsCellViewModel properties, so they
 * resolve against whatever BindingContext the list gives the cell.
 */
using System.Windows.Input;
using SelraRa.Framework.Controls.CustomTabbedView;
using SelraRa.ViewModels.Sections;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SelraRa.Views.Sections
{
    /// <summary>
    /// The SectionsPage XAML Code Behind
    /// </summary>
    public partial class SectionsPage : ContentPage, IActivePage
    {
        /// <summary>
        /// Builds the cell shown for each section in the list
        /// </summary>
        private sealed class SubsectionCellTemplate
        {
            /// <summary>
            /// Each call builds a new view tree, so no views are shared between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                // The columns are a fixed 4-unit bar, a star column that fills the rest, and an
                // Auto column that stays empty here. Tablets get 20-unit side margins, and every
                // row requests a height of 46.
                var rowGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(4) },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    Margin = Device.Idiom == TargetIdiom.Tablet ? new Thickness(20, 0, 20, 0) : new Thickness(0),
                    HeightRequest = 46d
                };
                // The background switches between the light and dark resource colors when the app
                // theme changes. Both keys must exist, because unboxing a null result to Color
                // throws.
                rowGrid.SetAppThemeColor(
                    VisualElement.BackgroundColorProperty,
                    (Color)FindResource("Light_BackgroundItems"),
                    (Color)FindResource("Dark_BackgroundItems"));

                var colorBar = new BoxView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(colorBar, 0);
                // The bar's color follows each item's Color value.
                colorBar.SetBinding(VisualElement.BackgroundColorProperty, nameof(SectionsCellViewModel.Color));
                rowGrid.Children.Add(colorBar);

                var contentStack = new StackLayout();
                Grid.SetColumn(contentStack, 1);

                // The left margin of 28 matches the title's left margin, so the separator starts
                // where the text starts.
                var separator = new BoxView
                {
                    Margin = new Thickness(28, 0, 10, 0),
                    Style = (Style)FindResource("HairlineSeparator")
                };
                contentStack.Children.Add(separator);

                // The Auto column sizes to the title text, which puts the badge directly after the
                // title. The star column takes the leftover width.
                var titleGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var titleLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(28, 7, 8, 0)
                };
                Grid.SetColumn(titleLabel, 0);
                titleLabel.SetBinding(Label.TextProperty, nameof(SectionsCellViewModel.SectionTitle));
                titleGrid.Children.Add(titleLabel);

                // The glyph relies on the custom font family. The badge is shown only while
                // IsPremiumBadge is true.
                var premiumBadge = new Label
                {
                    Margin = new Thickness(0, 7, 0, 0),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = "IECustomFont",
                    Style = (Style)FindResource("FontSizeLarge"),
                    TextColor = (Color)FindResource("PremiumColor"),
                    Text = "! "
                };
                Grid.SetColumn(premiumBadge, 1);
                premiumBadge.SetBinding(VisualElement.IsVisibleProperty, nameof(SectionsCellViewModel.IsPremiumBadge));
                titleGrid.Children.Add(premiumBadge);

                contentStack.Children.Add(titleGrid);
                rowGrid.Children.Add(contentStack);

                cell.View = rowGrid;
                return cell;
            }

            /// <summary>
            /// Looks only in Application.Current.Resources and returns null when the key is
            /// missing.
            /// </summary>
            private static object FindResource(string key)
            {
                return Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
            }
        }
    }
}
