/*
 * Builds the section list cell in code: a ViewCell whose three-column grid shows a color strip,
 * the section title and a premium badge, bound to the item's Color, SectionTitle and
 * IsPremiumBadge properties. Colors and styles come from the application resources through
 * FindResource, and the margin depends on the device idiom.
 */
using SelraRa.Framework.Controls;
using CustomTabbedView = SelraRa.Framework.Controls.CustomTabbedView;
using SelraRa.Models;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.Sections
{
	public partial class SectionsPage : ContentPage, CustomTabbedView.IActivePage
	{
		private sealed partial class SectionWithSubsectionsCellTemplate
		{
			internal object LoadDataTemplate()
			{
				// Columns are a fixed 4-unit strip, a title column as wide as its text, and a
				// badge column taking the remaining width.
				var grid = new Grid
				{
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(4) },
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Star }
					},
					Margin = GetIdiomMargin(),
					HeightRequest = 42d
				};
				// Switches the background between the light and dark resource when the app theme
				// changes.
				grid.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
					FindResource("Light_BackgroundItems"),
					FindResource("Dark_BackgroundItems"));

				var colorBox = new BoxView
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				Grid.SetColumn(colorBox, 0);
				colorBox.SetBinding(VisualElement.BackgroundColorProperty, "Color");
				grid.Children.Add(colorBox);

				var titleLabel = new Label
				{
					LineBreakMode = LineBreakMode.NoWrap,
					VerticalTextAlignment = TextAlignment.Center,
					Margin = new Thickness(4d, 0d, 8d, 0d)
				};
				Grid.SetColumn(titleLabel, 1);
				// With NoWrap, a long title widens the Auto column and leaves less room for the
				// badge.
				titleLabel.SetBinding(Label.TextProperty, "SectionTitle");
				grid.Children.Add(titleLabel);

				var premiumLabel = new Label
				{
					VerticalTextAlignment = TextAlignment.Center,
					FontFamily = "IECustomFont",
					Style = (Style)FindResource("FontSizeLarge"),
					TextColor = (Color)FindResource("PremiumColor"),
					Text = "! "
				};
				Grid.SetColumn(premiumLabel, 2);
				premiumLabel.SetBinding(VisualElement.IsVisibleProperty, "IsPremiumBadge");
				grid.Children.Add(premiumLabel);

				return new ViewCell { View = grid };
			}

			/// <summary>
			/// Tablets get 20-unit side insets and phones only an 8-unit top gap; any other idiom
			/// gets no margin.
			/// </summary>
			private static Thickness GetIdiomMargin()
			{
				switch (Device.Idiom)
				{
					case TargetIdiom.Tablet:
						return new Thickness(20d, 8d, 20d, 0d);
					case TargetIdiom.Phone:
						return new Thickness(0d, 8d, 0d, 0d);
					default:
						return default(Thickness);
				}
			}

			/// <summary>
			/// Callers cast the result to Style or Color, so each key must hold a value of that
			/// type.
			/// </summary>
			private static object FindResource(string key)
			{
				return Application.Current.Resources[key];
			}
		}
	}
}
