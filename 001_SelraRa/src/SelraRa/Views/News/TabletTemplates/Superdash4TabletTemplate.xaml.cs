/*
 * Builds a tablet news block in code: a lead item, with a cropped image, optional live badges and
 * a formatted headline, sits above a row of three smaller items divided by hairline separators.
 * The lead grid and each small item bind their BindingContext to a NewsItem1–NewsItem4 path, so
 * their inner bindings resolve against that item. Tap commands and the block's background colour
 * bind to the nearest NewsSectionView ancestor. Resources are looked up in this view's dictionary
 * first and then in the application's.
 */
using SelraRa.Framework.Controls.AspectRatioView;
using SelraRa.Framework.Views.Converters;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraRa.Views.News.TabletTemplates {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Superdash4TabletTemplate : ContentView {
        public Superdash4TabletTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces Resources with a dictionary holding only the string converter, so it must run
        /// before CreateBadge asks for that converter. The lead grid splits its width 3:2, giving
        /// the image 3/5 and the text 2/5. The items grid puts items in columns 0, 2 and 4 and
        /// separators in columns 1 and 3, which are sized to their content.
        /// </summary>
        private void InitializeComponent() {
            StringNullOrEmptyBoolConverter stringNullOrEmptyBoolConverter = new StringNullOrEmptyBoolConverter();
            Resources = new ResourceDictionary();
            Resources.Add("StringNullOrEmptyBoolConverter", stringNullOrEmptyBoolConverter);
            SetValue(PaddingProperty, new Thickness(0.0));
            SetValue(BackgroundColorProperty, Color.Transparent);

            StackLayout stackLayout = new StackLayout();
            stackLayout.SetValue(StackLayout.SpacingProperty, 0.0);
            stackLayout.SetValue(MarginProperty, new Thickness(0.0, 0.0, 0.0, 12.0));
            stackLayout.SetBinding(BackgroundColorProperty, new Binding("SuperdashboardMainColor",
                converter: GetResource<IValueConverter>("StringToColorConverter"),
                source: CreateSectionViewSource()));

            Grid grid = new Grid();
            grid.SetBinding(BindingContextProperty, new Binding("NewsItem1"));
            grid.SetValue(VerticalOptionsProperty, LayoutOptions.StartAndExpand);
            grid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("3*,2*"));
            grid.SetValue(Grid.ColumnSpacingProperty, 8.0);
            grid.SetValue(PaddingProperty, new Thickness(20.0));
            grid.GestureRecognizers.Add(CreateCellTapRecognizer());

            Grid imageGrid = new Grid();
            imageGrid.SetValue(VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            imageGrid.SetValue(Layout.IsClippedToBoundsProperty, true);

            AspectRatioViewControl aspectRatioViewControl = new AspectRatioViewControl();
            aspectRatioViewControl.SetValue(AspectRatioViewControl.AspectRatioProperty, 0.56);

            Grid imageLayer = new Grid();

            CachedImage cachedImage = new CachedImage();
            cachedImage.SetValue(CachedImage.AspectProperty, Aspect.AspectFill);
            cachedImage.SetValue(CachedImage.DownsampleToViewSizeProperty, true);
            cachedImage.SetValue(CachedImage.LoadingPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ImagePlaceholder"));
            cachedImage.SetValue(CachedImage.ErrorPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ImagePlaceholder"));
            cachedImage.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrl") {
                TargetNullValue = "ImagePlaceholder"
            });
            imageLayer.Children.Add(cachedImage);

            imageLayer.Children.Add(CreateBadge("LabelsLiveTitle", "LabelsLiveColor", "LIVE"));
            imageLayer.Children.Add(CreateBadge("LabelsLiveSportTitle", "LabelsLiveSportColor", "LIVE SPORT"));

            aspectRatioViewControl.SetValue(ContentProperty, imageLayer);
            imageGrid.Children.Add(aspectRatioViewControl);
            grid.Children.Add(imageGrid);

            Label leadLabel = new Label();
            leadLabel.SetValue(Grid.RowProperty, 0);
            leadLabel.SetValue(Grid.ColumnProperty, 1);
            leadLabel.SetValue(MarginProperty, new Thickness(20.0, 0.0, 0.0, 0.0));
            leadLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);

            FormattedString fs = new FormattedString();
            fs.Spans.Add(CreateSpan("IsPremiumTitle", "IECustomFont", "SpanFontSizeTitle", "PremiumColor"));
            fs.Spans.Add(CreateSpan("LabelsLongreadTitle", "Montserrat-ExtraBold", "SpanFontSizeTitle", "LabelsLongreadColor"));
            fs.Spans.Add(CreateSpan("SuperdashboardTitle", "Montserrat-SemiBold", "SpanFontSizeTitle", "LeadColor"));
            fs.Spans.Add(CreateHeadlineSpan("SpanFontSizeTitle"));
            leadLabel.SetValue(Label.FormattedTextProperty, fs);
            grid.Children.Add(leadLabel);

            stackLayout.Children.Add(grid);

            BoxView boxView = new BoxView();
            boxView.Style = GetResource<Style>("HairlineSeparator");
            boxView.SetValue(MarginProperty, new Thickness(20.0, 0.0));
            boxView.SetValue(VisualElement.BackgroundColorProperty, new Color(0.6, 0.6, 0.6, 1.0));
            stackLayout.Children.Add(boxView);

            Grid itemsGrid = new Grid();
            itemsGrid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,auto,*,auto,*"));
            itemsGrid.SetValue(PaddingProperty, new Thickness(20.0));
            itemsGrid.Children.Add(CreateItem(0, "NewsItem2"));
            itemsGrid.Children.Add(CreateVerticalSeparator(1));
            itemsGrid.Children.Add(CreateItem(2, "NewsItem3"));
            itemsGrid.Children.Add(CreateVerticalSeparator(3));
            itemsGrid.Children.Add(CreateItem(4, "NewsItem4"));
            stackLayout.Children.Add(itemsGrid);

            SetValue(ContentProperty, stackLayout);
        }

        /// <summary>
        /// The badge inherits the lead item's context, so titlePath is read from NewsItem1, and the
        /// frame is visible only when that title is a non-empty string.
        /// </summary>
        private Frame CreateBadge(string titlePath, string colorKey, string text) {
            Frame frame = new Frame();
            // If this view's Resources lacks the key, GetResource falls back to the application
            // dictionary.
            frame.SetBinding(VisualElement.IsVisibleProperty, new Binding(titlePath,
                converter: GetResource<IValueConverter>("StringNullOrEmptyBoolConverter")));
            frame.BackgroundColor = GetResource<Color>(colorKey);
            frame.SetValue(Frame.HasShadowProperty, false);
            frame.SetValue(MarginProperty, new Thickness(12.0));
            frame.SetValue(HorizontalOptionsProperty, LayoutOptions.Start);
            frame.SetValue(VerticalOptionsProperty, LayoutOptions.Start);
            frame.SetValue(PaddingProperty, new Thickness(15.0, 6.0));

            Label label = new Label();
            // The text is a fixed literal rather than the bound title; the title binding only
            // controls visibility.
            label.SetValue(Label.TextProperty, text);
            label.SetValue(Label.TextTransformProperty, TextTransform.Uppercase);
            label.Style = GetResource<Style>("FontSizeMicro");
            label.SetValue(HorizontalOptionsProperty, LayoutOptions.Start);
            label.SetValue(VerticalOptionsProperty, LayoutOptions.Start);
            label.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
            label.SetValue(Label.TextColorProperty, new Color(1.0, 1.0, 1.0, 1.0));

            frame.SetValue(ContentProperty, label);
            return frame;
        }

        /// <summary>
        /// Binding to itemPath makes every span and the tap parameter refer to that item rather
        /// than the block's context.
        /// </summary>
        private Grid CreateItem(int column, string itemPath) {
            Grid itemGrid = new Grid();
            itemGrid.SetValue(Grid.ColumnProperty, column);
            itemGrid.SetBinding(BindingContextProperty, new Binding(itemPath));
            itemGrid.GestureRecognizers.Add(CreateCellTapRecognizer());

            Label label = new Label();
            label.SetValue(Grid.ColumnProperty, 0);
            label.SetValue(Label.TextColorProperty, Color.White);
            label.SetBinding(Label.TextProperty, new Binding("Headline"));

            FormattedString fs = new FormattedString();
            // The prefix spans bind to label titles, so a label shows only when its title is set,
            // and each shows in its own colour ahead of the white headline.
            fs.Spans.Add(CreateSpan("IsPremiumTitle", "IECustomFont", "SpanFontSizeAndroidSmallIosMedium", "PremiumColor"));
            fs.Spans.Add(CreateSpan("LabelsLiveTitle", "Montserrat-ExtraBold", "SpanFontSizeAndroidSmallIosMedium", "LabelsLiveColor"));
            fs.Spans.Add(CreateSpan("LabelsLiveSportTitle", "Montserrat-ExtraBold", "SpanFontSizeAndroidSmallIosMedium", "LabelsLiveSportColor"));
            fs.Spans.Add(CreateSpan("LabelsLongreadTitle", "Montserrat-ExtraBold", "SpanFontSizeAndroidSmallIosMedium", "LabelsLongreadColor"));
            fs.Spans.Add(CreateHeadlineSpan("SpanFontSizeAndroidSmallIosMedium"));
            label.SetValue(Label.FormattedTextProperty, fs);

            itemGrid.Children.Add(label);
            return itemGrid;
        }

        /// <summary>
        /// The 10-unit horizontal margin leaves space between the separator and the neighbouring
        /// items.
        /// </summary>
        private BoxView CreateVerticalSeparator(int column) {
            BoxView boxView = new BoxView();
            boxView.SetValue(Grid.ColumnProperty, column);
            boxView.Style = GetResource<Style>("HairlineVerticalSeparator");
            boxView.SetValue(MarginProperty, new Thickness(10.0, 0.0));
            boxView.SetValue(VisualElement.BackgroundColorProperty, new Color(0.6, 0.6, 0.6, 1.0));
            return boxView;
        }

        /// <summary>
        /// The style key selects the size, here the title size for the lead item and the smaller
        /// size for the row items.
        /// </summary>
        private Span CreateSpan(string textPath, string fontFamily, string styleKey, string colorKey) {
            Span span = new Span();
            span.SetBinding(Span.TextProperty, new Binding(textPath));
            span.Style = GetResource<Style>(styleKey);
            span.SetValue(Span.FontFamilyProperty, fontFamily);
            span.TextColor = GetResource<Color>(colorKey);
            return span;
        }

        private Span CreateHeadlineSpan(string styleKey) {
            Span span = new Span();
            span.SetValue(Span.TextColorProperty, Color.White);
            span.Style = GetResource<Style>(styleKey);
            span.SetValue(Span.FontFamilyProperty, "Montserrat-SemiBold");
            span.SetBinding(Span.TextProperty, new Binding("Headline"));
            return span;
        }

        /// <summary>
        /// A new recognizer is made for each cell because a gesture recognizer is attached to one
        /// view. The parameter "." passes the cell's own BindingContext, its NewsItemN, to the
        /// section's CellClicked command.
        /// </summary>
        private TapGestureRecognizer CreateCellTapRecognizer() {
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CellClicked", source: CreateSectionViewSource()));
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            tapGestureRecognizer.SetValue(TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
            return tapGestureRecognizer;
        }

        /// <summary>
        /// Each call yields a new relative source that finds the closest NewsSectionView up the
        /// visual tree.
        /// </summary>
        private static RelativeBindingSource CreateSectionViewSource() {
            return ((IMarkupExtension<RelativeBindingSource>)new RelativeSourceExtension {
                AncestorType = typeof(NewsSectionView)
            }).ProvideValue(null);
        }

        /// <summary>
        /// Returns default(T) when neither dictionary has the key. The cast throws if the stored
        /// value has another type.
        /// </summary>
        private T GetResource<T>(string key) {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (T)value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            return default(T);
        }
    }
}
