/*
 * Renderer for NoBorderEntryControl that sets a transparent background on the native Entry,
 * replacing the underline drawable. It also sets zero margins on both renderer and control,
 * removes padding from the renderer and puts 25-pixel padding inside the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Views;
using SelraRa.Framework.Controls.NoBorderEntry;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(NoBorderEntryControl), typeof(SelraRa.Droid.Renderers.NoBorderEntryControlRenderer))]

namespace SelraRa.Droid.Renderers
{
    public class NoBorderEntryControlRenderer : EntryRenderer
    {
        public NoBorderEntryControlRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null && Control != null)
            {
                // Building the margin parameters from the control's current parameters keeps its
                // width and height; the renderer and the control share the same instance.
                var layoutParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                layoutParams.SetMargins(0,0,0,0);
                LayoutParameters = layoutParams;
                Control.LayoutParameters = layoutParams;
                // These are raw pixels, so the visible padding depends on screen density.
                Control.SetPadding(25,25,25,25);
                SetPadding(0,0,0,0);
                Control.SetBackgroundColor(Color.Transparent);
            }
        }
    }
}
