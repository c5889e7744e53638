/*
 * Android renderer for CustomTabbedViewControl that reports a tap on the already selected bottom
 * tab to the shared control. OnElementChanged keeps the attached element, and each OnLayout pass
 * searches the renderer's view tree for the BottomNavigationView and sets this renderer as its
 * reselect listener. The listener then calls RaiseTabReselectedEvent on the kept element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Runtime;
using Android.Views;
using SelraRa.Framework.Controls.CustomTabbedView;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Application = Xamarin.Forms.Application;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CustomTabbedViewControl), typeof(SelraRa.Droid.Renderers.CustomTabbedViewControlRenderer))]

namespace SelraRa.Droid.Renderers
{
    public class CustomTabbedViewControlRenderer : TabbedPageRenderer, BottomNavigationView.IOnNavigationItemReselectedListener
    {
        /// <summary>
        /// Null until an element is attached, and while it is null OnLayout skips the listener
        /// search.
        /// </summary>
        private CustomTabbedViewControl tabbedPage;

        public CustomTabbedViewControlRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TabbedPage> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // The ExportRenderer registration pairs this renderer with
                // CustomTabbedViewControl, which is what this cast expects.
                tabbedPage = (CustomTabbedViewControl)e.NewElement;
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            if (tabbedPage == null)
            {
                return;
            }

            try
            {
                // The listener is set again on every layout pass, each time replacing the previous
                // one; SingleOrDefault throws if more than one BottomNavigationView is found, and
                // that exception is logged below.
                if (getAllChildViews(ViewGroup).SingleOrDefault(x => x is BottomNavigationView) is BottomNavigationView bottomNavigationView)
                {
                    bottomNavigationView.SetOnNavigationItemReselectedListener(this);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"Tabbed page error setting Reselected listener: {e}");
            }
        }

        public void OnNavigationItemReselected(IMenuItem item)
        {
            tabbedPage?.RaiseTabReselectedEvent();
        }

        /// <summary>
        /// Walks the tree depth-first, listing each child before its descendants, and leaves out
        /// the root unless the root is not a ViewGroup. A root with children A, which holds C, and
        /// B gives [A, C, B].
        /// </summary>
        private List<View> getAllChildViews(View view)
        {
            if (!(view is ViewGroup vg))
                return new List<View>() { view };

            var result = new List<View>();
            for (int i = 0; i < vg.ChildCount; i++)
            {
                var child = vg.GetChildAt(i);
                var viewArrayList = new List<View>() { child };
                viewArrayList.AddRange(getAllChildViews(child));
                result.AddRange(viewArrayList);
            }

            return result.Distinct().ToList();
        }
    }
}
