/*
 * Contract for a tab's root page to react when its tab becomes current.
 */
namespace SelraRa.Framework.Controls.CustomTabbedView
{
    public interface IActivePage
    {
        void TabAppearing();
    }
}
