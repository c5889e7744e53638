/*
 * Builds the cells for a sectioned list. Each Create…Cell method returns fresh cell content,
 * either from a DataTemplate built in code or from a template class's LoadDataTemplate. The
 * in-code template for sections without subsections lays out a color strip, a title and a premium
 * badge, all bound to the item's properties. Its theme colors and styles come from FindResource
 * lookups made each time content is created.
 */
using SelraRa.Framework.Controls.CustomTabbedView;
using Xamarin.Forms;

namespace SelraRa.Views.Sections
{
    public partial class SectionsPage : ContentPage, IActivePage
    {
        /// <summary>
        /// CreateContent runs the template lambda below, so each call yields a new ViewCell with
        /// its own grid.
        /// </summary>
        object CreateSectionWithoutSubsectionsCell() => CreateSectionWithoutSubsectionsTemplate().CreateContent();

        object CreateSectionWithSubsectionsCell() => new SectionWithSubsectionsCellTemplate().LoadDataTemplate();

        object CreateSubsectionCell() => new SubsectionCellTemplate().LoadDataTemplate();

        object CreateSubsectionsExpanderCell() => CreateSectionCellTemplate().CreateContent();

        DataTemplate CreateSectionWithoutSubsectionsTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = new Grid();
                // Tablets get 20 on each side plus 8 on top, phones only 8 on top, and any other
                // idiom no margin.
                grid.Margin = Device.Idiom == TargetIdiom.Tablet
                    ? new Thickness(20, 8, 20, 0)
                    : Device.Idiom == TargetIdiom.Phone ? new Thickness(0, 8, 0, 0) : new Thickness();
                // The background follows the app theme, switching between the light and dark
                // resource colors.
                grid.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                    (Color)FindResource("Light_BackgroundItems"), (Color)FindResource("Dark_BackgroundItems"));

                // Column 0 is a fixed 4-unit strip, column 1 sizes to the title, and column 2
                // takes the remaining width.
                grid.ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition {Width = 4},
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = GridLength.Star}
                };

                grid.HeightRequest = 46;

                //Color
                BoxView colorblock = new BoxView()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(colorblock, 0);
                // Binding paths resolve against the cell's BindingContext, so "Color" fills the
                // strip from the list item.
                colorblock.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Color"));

                //SectionTitle
                Label title = new Label()
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalTextAlignment = (TextAlignment)(new TextAlignmentConverter()).ConvertFromInvariantString("Center"),
                    Margin = new Thickness(4, 0, 8, 0)
                };
                Grid.SetColumn(title, 1);
                title.SetBinding(Label.TextProperty, new Binding("SectionTitle"));

                //Premium
                Label premium = new Label()
                {
                    VerticalTextAlignment =
                        (TextAlignment)(new TextAlignmentConverter()).ConvertFromInvariantString("Center")
                };
                Grid.SetColumn(premium, 2);
                // The badge shows only when the item's IsPremiumBadge is true.
                premium.SetBinding(IsVisibleProperty, new Binding("IsPremiumBadge"));
                premium.SetValue(Label.FontFamilyProperty, "IECustomFont");
                premium.Style = (Style) FindResource("FontSizeLarge");
                premium.TextColor = (Color)FindResource("PremiumColor");
                premium.Text = "! ";

                // Each child sits in its own column, so the add order does not cause overlap.
                grid.Children.Add(colorblock);
                grid.Children.Add(title);
                grid.Children.Add(premium);

                ViewCell cell = new ViewCell
                {
                    View = grid
                };

                return cell;
            });
        }
    }
}
