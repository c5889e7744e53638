/*
 * Tints TintedImageControl images on Android by applying a SrcIn color filter to the native image
 * view. The tint is reapplied on element change and whenever TintColor or Source changes.
 * Transparent means no tint and clears any existing filter.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using SelraRa.Framework.Controls.TintedImage;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(TintedImageControl), typeof(SelraRa.Droid.Renderers.TintedImageControlRenderer))]

namespace SelraRa.Droid.Renderers
{
    public class TintedImageControlRenderer : ImageRenderer
    {
        public TintedImageControlRenderer(Context context) : base(context)
        {
            AutoPackage = false;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            setTint();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "TintColor" || e.PropertyName == "Source")
            {
                setTint();
            }
        }

        private void setTint()
        {
            // Without a native view or element there is nothing to tint, and the next element or
            // property change tries again.
            if (Control == null || Element == null)
            {
                return;
            }

            var tintedImage = (TintedImageControl)Element;
            if (tintedImage.TintColor.Equals(Xamarin.Forms.Color.Transparent))
            {
                if (Control.ColorFilter != null)
                {
                    Control.ClearColorFilter();
                }
            }
            else
            {
                // SrcIn keeps the image's alpha and replaces its colors with the tint, so an
                // icon's opaque pixels all take TintColor while transparent pixels stay clear.
                var filter = new PorterDuffColorFilter(tintedImage.TintColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                Control.SetColorFilter(filter);
            }
        }
    }
}
