/*
 * Builds the item template for a section list, binding each row's background colour, title text
 * and badge visibility by property name to SectionsCellViewModel.
 */
using SelraRa.Framework.Controls;
using CustomTabbedView = SelraRa.Framework.Controls.CustomTabbedView;
using SelraRa.ViewModels.Sections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Sections {
    public partial class SectionsPage : ContentPage, CustomTabbedView.IActivePage {
        /// <summary>
        /// The lambda runs once per created row, so each row gets its own Grid, Label and Image.
        /// </summary>
        private static DataTemplate CreateBasicSectionCellTemplate() {
            return new DataTemplate(() => {
                var cell = new Grid();
                cell.SetBinding(VisualElement.BackgroundColorProperty, nameof(SectionsCellViewModel.Color));

                var title = new Label();
                title.SetBinding(Label.TextProperty, nameof(SectionsCellViewModel.SectionTitle));
                cell.Children.Add(title);

                // With no row or column set, the badge shares the title's Grid cell, and End/Start
                // pins it to the top-right corner.
                var premiumBadge = new Image {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start
                };
                premiumBadge.SetBinding(VisualElement.IsVisibleProperty, nameof(SectionsCellViewModel.IsPremiumBadge));
                cell.Children.Add(premiumBadge);

                // The Grid is wrapped in a ViewCell because the template must produce a Cell.
                return new ViewCell { View = cell };
            });
        }
    }
}
