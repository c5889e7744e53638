/*
 * Backs an optional-update popup. The app-version service is resolved when the model is built, and
 * both commands end by clearing the whole popup stack.
 */
using MvvmHelpers;
using System;
using Xamarin.Forms;
using SelraRa.Services.AppVersion;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;

namespace SelraRa.ViewModels.AppVersion
{
    public class SuggestUpdatePopupPageModel : BaseViewModel
    {

        private IAppVersionService appVersionService;

        public SuggestUpdatePopupPageModel()
        {
            appVersionService = DependencyService.Resolve<IAppVersionService>();
        }

        public ICommand UpdateClicked => new Command(async () =>
        {
            await appVersionService.UpdateApp();
            // Runs only after UpdateApp completes, so the popup stays open while the update call
            // is pending.
            await PopupNavigation.Instance.PopAllAsync();
        });

        public ICommand CancelClicked => new Command(async () =>
        {
            await PopupNavigation.Instance.PopAllAsync();
        });
    }
}
