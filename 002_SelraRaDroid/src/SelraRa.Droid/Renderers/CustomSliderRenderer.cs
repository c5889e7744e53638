/*
 * Gives Xamarin.Forms sliders 20 pixels of horizontal padding on their native control, applied
 * when a new element is attached and the native control exists.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Slider), typeof(SelraRa.Droid.Renderers.CustomSliderRenderer))]

namespace SelraRa.Droid.Renderers
{
    public class CustomSliderRenderer : SliderRenderer
    {
        public CustomSliderRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Slider> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null && Control != null)
            {

                Control.SetPadding(20, 0, 20, 0);
            }
        }
    }
}
