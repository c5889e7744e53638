/*
 * A behavior that, each time a TabbedPage's selected tab changes, calls TabAppearing on the new
 * tab's root page when that tab is a NavigationPage whose root implements IActivePage.
 */
using System;
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.CustomTabbedView
{
    public class ActivePageTabbedPageBehavior : Behavior<TabbedPage>
    {
        protected override void OnAttachedTo(TabbedPage tabbedPage)
        {
            base.OnAttachedTo(tabbedPage);
            tabbedPage.CurrentPageChanged += onTabbedPageCurrentPageChanged;
        }

        protected override void OnDetachingFrom(TabbedPage tabbedPage)
        {
            base.OnDetachingFrom(tabbedPage);
            tabbedPage.CurrentPageChanged -= onTabbedPageCurrentPageChanged;
        }

        private void onTabbedPageCurrentPageChanged(object sender, EventArgs e)
        {
            // Any other kind of tab, such as a plain page or a root without IActivePage, is
            // skipped silently by the null-conditional chain below.
            var tabbedPage = (TabbedPage)sender;

            ((tabbedPage.CurrentPage as NavigationPage)?.RootPage as IActivePage)?.TabAppearing();
        }
    }
}
