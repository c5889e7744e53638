/*
 * A TabbedPage with a TabReselected event, raised only when outside code calls
 * RaiseTabReselectedEvent.
 */
using System;
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.CustomTabbedView
{
    public class CustomTabbedViewControl : TabbedPage
    {
        public event EventHandler TabReselected;

        public void RaiseTabReselectedEvent()
        {
            TabReselected?.Invoke(this, EventArgs.Empty);
        }
    }
}
