/*
 * Builds the row shown in the settings list when no user is signed in: a tappable strip with a
 * user icon, a bold "Sign in" label, a right arrow and a hairline separator below. Tapping it runs
 * the SettingsItemClicked command of Root's binding context and passes the row's own binding
 * context as the parameter.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Item = SelraRa.ViewModels.Settings.SettingsGroupItemViewModel;

namespace SelraRa.Views.Settings
{
  /// <summary>
  /// Settings page implementation.
  /// </summary>
  public partial class SettingsPage : ContentPage
  {
    #region Data Template

    // --------------------------------------------------------------------------
    private object LoadDataTemplate()
    {
      var tapGestureRecognizer =
        new TapGestureRecognizer
        {
          NumberOfTapsRequired = 1
        };
      // The row's binding context is its item, not the page's view model, so the command path is
      // resolved through Root instead.
      tapGestureRecognizer.SetBinding(
        TapGestureRecognizer.CommandProperty,
        new Binding (
          "BindingContext.SettingsItemClicked",
          source: Root));
      // "." binds to the row's own binding context, so the command receives the tapped item.
      tapGestureRecognizer.SetBinding(
        TapGestureRecognizer.CommandParameterProperty,
        new Binding ("."));

      // The recognizer sits on the outer stack, so a tap anywhere in the row, separator included,
      // triggers it.
      var result =
        new StackLayout
        {
          Spacing = 0,

          GestureRecognizers =
          {
            tapGestureRecognizer
          },

          Children =
          {
            new StackLayout
            {
              Orientation = StackOrientation.Horizontal,
              Spacing = 12,
              Margin = new Thickness(16, 12),

              Children =
              {
                new Image
                {
                  Source = ImageSource.FromFile("UserIcon"),
                  HeightRequest = 60
                },

                new Label
                {
                  Text = "Sign in",
                  FontAttributes = FontAttributes.Bold,
                  LineBreakMode = LineBreakMode.NoWrap,
                  HorizontalOptions = LayoutOptions.FillAndExpand,
                  VerticalTextAlignment = TextAlignment.Center,
                  VerticalOptions = LayoutOptions.FillAndExpand
                },

                new Image
                {
                  Source = ImageSource.FromFile("ArrowRight"),
                  HeightRequest = 18
                }
              }
            },

            // Hairline separator
            new BoxView
            {
              Style = (Style)Application.Current.Resources["HairlineSeparator"]
            }
          }
        };

      // The colour follows the light or dark app theme. Both resource keys must exist and hold
      // Color values, or this lookup or cast throws.
      result.SetAppThemeColor(
        VisualElement.BackgroundColorProperty,
        (Color)Application.Current.Resources["Light_BackgroundItems"],
        (Color)Application.Current.Resources["Dark_BackgroundItems"]);

      // Each call creates a new layout and recognizer, so rows never share them.
      return result;
    }
    #endregion

  }
}
