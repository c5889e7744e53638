/*
 * Holds a tab's title and color as plain settable properties, with no logic.
 */
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.TabView
{
    public class TabNavigationItem
    {
        public string Title { get; set; }

        public Color Color { get; set; }
    }
}
