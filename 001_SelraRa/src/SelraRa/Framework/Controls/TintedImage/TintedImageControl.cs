/*
 * An Image with a TintColor bindable property that defaults to Transparent. This class applies no
 * tint itself; the colouring is left to whatever reads TintColor.
 */
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.TintedImage
{
    public class TintedImageControl : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create("TintColor", typeof(Color), typeof(TintedImageControl), Color.Transparent);

        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }
    }
}
