/*
 * Builds a three-column tablet news row in code, with no XAML markup. Each column is a card whose
 * binding context is one of NewsItem1, NewsItem2 or NewsItem3 on the row's context. Each card
 * shows an image, a title made of label spans and a section name. Tapping a card sends its item to
 * the CellClicked command of the nearest NewsSectionView ancestor. Colours, styles and converters
 * are looked up by key, first in this view's resources and then in the application's.
 */
using System;
using SelraRa.Framework.Controls.AspectRatioView;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsTripleTabletTemplate : ContentView
    {
        public NewsTripleTabletTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The three star columns split the width left after the 20 and 12 side margins equally.
        /// The first card always stays visible, while the second and third hide through a binding
        /// on their item.
        /// </summary>
        private void InitializeComponent()
        {
            Padding = new Thickness(0);
            BackgroundColor = Color.Transparent;

            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(20, 0, 12, 0),
                ColumnSpacing = 0
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            grid.Children.Add(CreateNewsItemView(0, "NewsItem1", false));
            grid.Children.Add(CreateNewsItemView(1, "NewsItem2", true));
            grid.Children.Add(CreateNewsItemView(2, "NewsItem3", true));

            Content = grid;
        }

        /// <summary>
        /// Each card has three rows: the image in row 0, the title in row 1 and the section name in
        /// the star row 2, which takes the height left over.
        /// </summary>
        private View CreateNewsItemView(int column, string itemPath, bool hideWhenEmpty)
        {
            var itemGrid = new Grid
            {
                Margin = new Thickness(0, 0, 8, 0),
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true
            };
            Grid.SetColumn(itemGrid, column);
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // Binding the card's BindingContext to itemPath makes every child binding below, such
            // as ImageUrl or Headline, resolve against that one item rather than the whole row.
            itemGrid.SetBinding(BindableObject.BindingContextProperty, new Binding(itemPath));
            itemGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindResource("Light_BackgroundItems"),
                (Color)FindResource("Dark_BackgroundItems"));

            if (hideWhenEmpty)
            {
                // The "." path binds to the card's own context, so visibility follows the item
                // through the NullToBoolConverter resource.
                itemGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("NullToBoolConverter")));
            }

            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The command is looked up on the nearest NewsSectionView ancestor. The parameter is
            // the card's item, so the handler receives the tapped article.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("CellClicked", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(NewsSectionView))));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            itemGrid.GestureRecognizers.Add(tapGesture);

            var image = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                LoadingPlaceholder = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ImagePlaceholder"),
                ErrorPlaceholder = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ImagePlaceholder")
            };
            // When ImageUrl is null, TargetNullValue supplies the placeholder name as the image
            // source.
            image.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl") { TargetNullValue = "ImagePlaceholder" });

            var aspectRatioView = new AspectRatioViewControl();
            // The image is placed inside the ratio control with a fixed ratio of 0.56, so its
            // frame comes from that control rather than from the loaded picture.
            aspectRatioView.SetValue(AspectRatioViewControl.AspectRatioProperty, 0.56);
            aspectRatioView.Content = image;
            itemGrid.Children.Add(aspectRatioView);

            var spanStyle = (Style)FindResource("SpanFontSizeAndroidSmallIosMedium");

            // The marker spans come before the headline in a single label, so markers and headline
            // wrap as one run of text. Each span takes its text from its own property.
            var formattedText = new FormattedString();
            formattedText.Spans.Add(CreateLabelSpan("IsPremiumTitle", "IECustomFont", "PremiumColor", spanStyle));
            formattedText.Spans.Add(CreateLabelSpan("LabelsLiveTitle", "Montserrat-ExtraBold", "LabelsLiveColor", spanStyle));
            formattedText.Spans.Add(CreateLabelSpan("LabelsLiveSportTitle", "Montserrat-ExtraBold", "LabelsLiveSportColor", spanStyle));
            formattedText.Spans.Add(CreateLabelSpan("LabelsLongreadTitle", "Montserrat-ExtraBold", "LabelsLongreadColor", spanStyle));

            var headlineSpan = new Span
            {
                Style = spanStyle,
                FontFamily = "Montserrat-SemiBold"
            };
            headlineSpan.SetBinding(Span.TextProperty, new Binding("Headline"));
            formattedText.Spans.Add(headlineSpan);

            var titleLabel = new Label
            {
                Margin = new Thickness(16, 12, 16, 8),
                FormattedText = formattedText
            };
            Grid.SetRow(titleLabel, 1);
            itemGrid.Children.Add(titleLabel);

            var sectionLabel = new Label
            {
                Margin = new Thickness(16, 0, 16, 12),
                Style = (Style)FindResource("FontSizeMicro"),
                VerticalTextAlignment = TextAlignment.End,
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)FindResource("TextColorGray")
            };
            // Row 2 stretches to fill the card. End alignment therefore pins the section name to
            // the card's bottom edge, even when titles differ in length.
            Grid.SetRow(sectionLabel, 2);
            sectionLabel.SetBinding(Label.TextProperty, new Binding("SectionTitle"));
            itemGrid.Children.Add(sectionLabel);

            return itemGrid;
        }

        private Span CreateLabelSpan(string textPath, string fontFamily, string colorKey, Style style)
        {
            var span = new Span
            {
                FontFamily = fontFamily,
                Style = style,
                TextColor = (Color)FindResource(colorKey)
            };
            span.SetBinding(Span.TextProperty, new Binding(textPath));
            return span;
        }

        /// <summary>
        /// Returns the first match for the key, looking in this view's Resources and then in
        /// Application.Current.Resources. It returns null when neither dictionary holds the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
