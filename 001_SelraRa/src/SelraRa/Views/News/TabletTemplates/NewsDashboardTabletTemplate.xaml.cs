/*
 * Builds a tablet news-dashboard cell in code, with a wide lead item on the left and two stacked
 * smaller items on the right, in a two-to-one star-width grid. Each item grid binds its
 * BindingContext to a path (NewsItem1, NewsItem2, NewsItem3) on the template's own context, so the
 * image, title spans and section label inside it resolve against that item. Taps on an item go to
 * the CellClicked command of the nearest ancestor NewsSectionView, with the item as parameter. All
 * colors, styles and converters come from application resources, so those keys must exist before
 * the template is constructed.
 */
using System;
using SelraRa.Framework.Controls.AspectRatioView;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsDashboardTabletTemplate : ContentView
    {
        public NewsDashboardTabletTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lays out the lead item in rows 0 to 3: image, title, deck and section label, with the
        /// star row taking any leftover height. Side items have no deck, so their section label
        /// sits in row 2.
        /// </summary>
        private void InitializeComponent()
        {
            Padding = new Thickness(0);
            BackgroundColor = Color.Transparent;

            var mainGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                VerticalOptions = LayoutOptions.StartAndExpand,
                ColumnSpacing = 8,
                Margin = new Thickness(20, 0, 16, 0)
            };

            var mainItem = new Grid
            {
                RowDefinitions = CreateRows(GridLength.Auto, GridLength.Auto, GridLength.Auto, GridLength.Star)
            };
            Grid.SetColumn(mainItem, 0);
            mainItem.SetBinding(BindingContextProperty, "NewsItem1");
            SetItemBackground(mainItem);
            mainItem.RowSpacing = 0;
            mainItem.VerticalOptions = LayoutOptions.FillAndExpand;
            mainItem.IsClippedToBounds = true;
            mainItem.GestureRecognizers.Add(CreateCellTap());
            mainItem.Children.Add(CreateImage());
            mainItem.Children.Add(CreateTitleLabel("SpanFontSizeTitle"));

            var deckLabel = new Label { Margin = new Thickness(16, 0, 16, 12) };
            Grid.SetRow(deckLabel, 2);
            deckLabel.SetBinding(Label.TextProperty, "Deck");
            mainItem.Children.Add(deckLabel);

            mainItem.Children.Add(CreateSectionLabel(3));
            mainGrid.Children.Add(mainItem);

            var sideColumn = new StackLayout { Spacing = 0 };
            Grid.SetColumn(sideColumn, 1);
            sideColumn.Children.Add(CreateSideItem("NewsItem2", new Thickness(0, 0, 4, 4)));
            sideColumn.Children.Add(CreateSideItem("NewsItem3", new Thickness(0, 4, 4, 0)));
            mainGrid.Children.Add(sideColumn);

            Content = mainGrid;
        }

        /// <summary>
        /// Each side item's margin gives 4 units on one vertical edge, so the two stacked items end
        /// up 4 + 4 = 8 apart, the same as the grid's column spacing.
        /// </summary>
        private static Grid CreateSideItem(string itemPath, Thickness margin)
        {
            var item = new Grid
            {
                RowDefinitions = CreateRows(GridLength.Auto, GridLength.Auto, GridLength.Star)
            };
            item.SetBinding(BindingContextProperty, itemPath);
            SetItemBackground(item);
            item.RowSpacing = 0;
            item.Margin = margin;
            item.VerticalOptions = LayoutOptions.FillAndExpand;
            item.IsClippedToBounds = true;
            // Only side items get this visibility binding; it runs the item itself through the
            // NullToBoolConverter resource, while the lead item is always shown.
            item.SetBinding(IsVisibleProperty, new Binding(".", converter: GetResource<IValueConverter>("NullToBoolConverter")));
            item.GestureRecognizers.Add(CreateCellTap());
            item.Children.Add(CreateImage());
            item.Children.Add(CreateTitleLabel("SpanFontSizeAndroidSmallIosMedium"));
            item.Children.Add(CreateSectionLabel(2));
            return item;
        }

        /// <summary>
        /// Adds one row per height in the given order, so (Auto, Auto, Star) sizes rows 0 and 1 to
        /// their content and gives row 2 the remaining height.
        /// </summary>
        private static RowDefinitionCollection CreateRows(params GridLength[] heights)
        {
            var rows = new RowDefinitionCollection();
            foreach (var height in heights)
                rows.Add(new RowDefinition { Height = height });
            return rows;
        }

        private static void SetItemBackground(Grid item)
        {
            item.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                GetResource<Color>("Light_BackgroundItems"),
                GetResource<Color>("Dark_BackgroundItems"));
        }

        private static TapGestureRecognizer CreateCellTap()
        {
            var tap = new TapGestureRecognizer();
            // The command is looked up by walking up to an ancestor NewsSectionView; outside one,
            // the binding finds no source and the tap has no command to run.
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("CellClicked", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(NewsSectionView))));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            tap.NumberOfTapsRequired = 1;
            return tap;
        }

        private static AspectRatioViewControl CreateImage()
        {
            var ratioView = new AspectRatioViewControl();
            // The image box keeps a fixed ratio of 0.56 whatever width the column gives it.
            ratioView.SetValue(AspectRatioViewControl.AspectRatioProperty, 0.56);

            var image = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                LoadingPlaceholder = "ImagePlaceholder",
                ErrorPlaceholder = "ImagePlaceholder"
            };
            // A null ImageUrl falls back to the placeholder, which is also shown while loading and
            // on failure.
            image.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl") { TargetNullValue = "ImagePlaceholder" });

            ratioView.Content = image;
            return ratioView;
        }

        private static Label CreateTitleLabel(string spanStyleKey)
        {
            var label = new Label { Margin = new Thickness(16, 12, 16, 12) };
            Grid.SetRow(label, 1);

            var titleText = new FormattedString();
            // Tag spans come before the headline; each shows its bound tag text in its own font
            // and color, and an empty tag adds nothing before the headline.
            titleText.Spans.Add(CreateTagSpan("IsPremiumTitle", "IECustomFont", spanStyleKey, "PremiumColor"));
            titleText.Spans.Add(CreateTagSpan("LabelsLiveTitle", "Montserrat-ExtraBold", spanStyleKey, "LabelsLiveColor"));
            titleText.Spans.Add(CreateTagSpan("LabelsLiveSportTitle", "Montserrat-ExtraBold", spanStyleKey, "LabelsLiveSportColor"));
            titleText.Spans.Add(CreateTagSpan("LabelsLongreadTitle", "Montserrat-ExtraBold", spanStyleKey, "LabelsLongreadColor"));

            var headline = new Span { Style = GetResource<Style>(spanStyleKey), FontFamily = "Montserrat-SemiBold" };
            headline.SetBinding(Span.TextProperty, "Headline");
            titleText.Spans.Add(headline);

            label.FormattedText = titleText;
            return label;
        }

        private static Span CreateTagSpan(string textPath, string fontFamily, string styleKey, string colorKey)
        {
            var span = new Span();
            span.SetBinding(Span.TextProperty, textPath);
            span.FontFamily = fontFamily;
            span.Style = GetResource<Style>(styleKey);
            span.TextColor = GetResource<Color>(colorKey);
            return span;
        }

        private static Label CreateSectionLabel(int row)
        {
            var label = new Label { Margin = new Thickness(16, 0, 16, 16) };
            Grid.SetRow(label, row);
            label.SetBinding(Label.TextProperty, "SectionTitle");
            label.Style = GetResource<Style>("FontSizeMicro");
            label.FontAttributes = FontAttributes.Bold;
            label.TextColor = GetResource<Color>("TextColorGray");
            return label;
        }

        private static T GetResource<T>(string key)
        {
            // A missing key or a value of another type makes the cast throw instead of returning a
            // default.
            return (T)Application.Current.Resources[key];
        }
    }
}
