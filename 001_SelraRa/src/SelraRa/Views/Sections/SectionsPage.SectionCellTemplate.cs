/*
 * Builds the row template for the sections list. Each row is a two-column grid: a narrow bar
 * colored from the bound item's Color, and beside it a hairline separator above a small centered
 * image bound to ImageSource. Themed background colors and the separator style come from
 * FindResource, which checks the page's resources before the application's.
 */
using AppCenter = Microsoft.AppCenter.AppCenter;
using Page = Xamarin.Forms.Page;
using ToolbarItem = Xamarin.Forms.ToolbarItem;
using Plugin.LatestVersion;
using SelraRa.Framework.Controls.CustomTabbedView;
using Xamarin.Forms;
using SelraRa.ViewModels.Sections;
using SelraRa.Views.Podcasts;
using SelraRa.ViewModels.Home;
using SelraRa.Views.Home;
using Microsoft.AppCenter.Analytics;

namespace SelraRa.Views.Sections
{
    public partial class SectionsPage : ContentPage, IActivePage
    {
        private DataTemplate CreateSectionCellTemplate()
        {
            // The factory runs once for each realized cell, so every row gets its own views, and
            // their bindings resolve against that cell's BindingContext.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(4) },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    Margin = Device.Idiom == TargetIdiom.Tablet ? new Thickness(20, 0, 20, 0) : new Thickness(0)
                };
                // Switches between the two looked-up colors with the light or dark theme; a
                // missing key passes null.
                grid.SetOnAppTheme(VisualElement.BackgroundColorProperty,
                    FindResource("Light_BackgroundItems"),
                    FindResource("Dark_BackgroundItems"));

                var colorBar = new BoxView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(colorBar, 0);
                colorBar.SetBinding(VisualElement.BackgroundColorProperty, nameof(SectionsCellViewModel.Color));
                grid.Children.Add(colorBar);

                var content = new StackLayout();
                Grid.SetColumn(content, 1);

                var separator = new BoxView
                {
                    Margin = new Thickness(4, 0, 16, 0),
                    Style = FindResource("HairlineSeparator") as Style
                };
                content.Children.Add(separator);

                var image = new Image
                {
                    HeightRequest = 14,
                    Margin = new Thickness(0, 8),
                    HorizontalOptions = LayoutOptions.Center
                };
                image.SetBinding(Image.SourceProperty, nameof(SectionsCellViewModel.ImageSource));
                content.Children.Add(image);

                grid.Children.Add(content);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// A key in the page's resources wins over the same key in the application's. When neither
        /// has it, the method returns null, so the separator's "as Style" cast yields null instead
        /// of throwing.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
                return pageValue;

            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out var appValue))
                return appValue;

            return null;
        }
    }
}
