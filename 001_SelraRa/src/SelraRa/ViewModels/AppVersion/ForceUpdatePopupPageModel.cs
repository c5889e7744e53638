/*
 * Backs a forced-update popup. The app-version service is resolved through DependencyService when
 * the model is built, and its one command asks that service to update the app without closing any
 * popup.
 */
using MvvmHelpers;
using System;
using Xamarin.Forms;
using SelraRa.Services.AppVersion;
using System.Windows.Input;

namespace SelraRa.ViewModels.AppVersion
{
    public class ForceUpdatePopupPageModel : BaseViewModel
    {

        private IAppVersionService appVersionService;

        public ForceUpdatePopupPageModel()
        {
            appVersionService = DependencyService.Resolve<IAppVersionService>();
        }

        public ICommand UpdateClicked => new Command(async () =>
        {
            await appVersionService.UpdateApp();
        });
    }
}
