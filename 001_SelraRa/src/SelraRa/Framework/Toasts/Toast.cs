/*
 * Shows a toast over the current main page and runs the call on the main thread, so callers on any
 * thread can use it.
 */
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace SelraRa.Framework.Toasts
{
    public static class Toast
    {
        public static Task ShowToast(string message)
        {
            return Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayToastAsync(message));
        }
    }
}
