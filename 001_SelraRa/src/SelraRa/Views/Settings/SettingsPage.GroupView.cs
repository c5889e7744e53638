/*
 * Builds the view for one settings group in code: a title label, a hairline separator and a stack
 * of item views, all bound by property name to a SettingsGroupViewModel binding context. Styles, a
 * color, a converter and the item template selector are looked up by key, page resources first,
 * then application resources, and are null when not found.
 */
using SelraRa.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Settings
{
    public partial class SettingsPage : ContentPage
    {
        private View CreateSettingsGroupView()
        {
            var groupLayout = new StackLayout
            {
                Spacing = 0d,
                Margin = new Thickness(0d, 22d, 0d, 0d)
            };

            var titleLabel = new Label
            {
                Margin = new Thickness(16d, 0d, 16d, 8d),
                LineBreakMode = LineBreakMode.NoWrap,
                Style = FindStaticResource("FontSizeSmall") as Style
            };
            titleLabel.SetBinding(Label.TextProperty, nameof(SettingsGroupViewModel.GroupTitle));
            // The pattern match skips the color when the key is missing or holds no Color, so the
            // label keeps its default text color.
            if (FindStaticResource("TextColorGray") is Color textColor)
            {
                titleLabel.TextColor = textColor;
            }
            // Visibility follows GroupTitle through the converter found under that key; if none is
            // found, the binding has no converter.
            titleLabel.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(
                    nameof(SettingsGroupViewModel.GroupTitle),
                    converter: FindStaticResource("StringNullOrEmptyBoolConverter") as IValueConverter));
            groupLayout.Children.Add(titleLabel);

            var separator = new BoxView
            {
                Style = FindStaticResource("HairlineSeparator") as Style
            };
            groupLayout.Children.Add(separator);

            var itemsLayout = new StackLayout
            {
                Spacing = 0d
            };
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(SettingsGroupViewModel.Items));
            // This sets the selector once rather than binding it, so later changes to the resource
            // do not reach this layout.
            itemsLayout.SetValue(BindableLayout.ItemTemplateSelectorProperty, FindStaticResource("TemplateSelector"));
            groupLayout.Children.Add(itemsLayout);

            return groupLayout;
        }

        /// <summary>
        /// A key in the page's resources shadows the same key in the application's; null comes back
        /// when neither has it or there is no current Application.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
