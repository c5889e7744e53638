/*
 * Subclasses the Xamarin.Forms Entry without adding any members or behaviour.
 */
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.NoBorderEntry
{
    public class NoBorderEntryControl : Entry
    {
        public NoBorderEntryControl()
        {
        }
    }

}
