/*
 * Makes a view's height follow its width. After each layout pass it sets HeightRequest to width
 * times AspectRatio, so the ratio is height over width.
 */
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.AspectRatioView
{
    public class AspectRatioViewControl : ContentView
    {
        public static readonly BindableProperty AspectRatioProperty =
            BindableProperty.Create("AspectRatio", typeof(double), typeof(AspectRatioViewControl), 0d);

        public double AspectRatio
        {
            get { return (double)GetValue(AspectRatioProperty); }
            set { SetValue(AspectRatioProperty, value); }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // A ratio of zero (the default), a negative ratio or a zero width leaves the height
            // alone. Example: width 320 and ratio 0.5625 give a height of 180.
            if (AspectRatio > 0 && width > 0)
            {
                HeightRequest = width * AspectRatio;
            }
        }
    }
}
