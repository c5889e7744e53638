/*
 * Empty view model for the home page; its constructor does nothing.
 */
using SelraRa.Services.AppLinks;

using MvvmHelpers;

using Xamarin.Forms;

namespace SelraRa.ViewModels.Home
{
    public class MainPageModel
    {
        public MainPageModel()
        {
        }
    }
}
