/*
 * A Frame with an ImageSource bindable property that defaults to null. This class draws nothing
 * from it, so any tiling depends on whatever reads the property.
 */
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.TiledBackgroundView
{
    public class TiledBackgroundViewControl : Frame
    {
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create("ImageSource", typeof(ImageSource), typeof(TiledBackgroundViewControl), null);

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
    }
}
