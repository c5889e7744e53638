/*
 * Backs a popup that offers login or subscription. Both actions close every popup through
 * PopupNavigation and then refresh the shared SubscriptionStatus, so bound views pick up any
 * change.
 */
using MvvmHelpers;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using System.Windows.Input;
using SelraRa.Services.Subscriptions;
using Xamarin.Essentials;
using System;

namespace SelraRa.ViewModels.Subscriptions
{
    public class StoryVisitsLeftPopupPageModel : BaseViewModel
    {
        private readonly ISubscriptionAccountService subscriptionAccountService;
        private readonly ISubscriptionVisitsCounterService subscriptionVisitsCounterService;

        public StoryVisitsLeftPopupPageModel()
        {
            this.subscriptionAccountService = DependencyService.Resolve<ISubscriptionAccountService>();
            this.subscriptionVisitsCounterService = DependencyService.Resolve<ISubscriptionVisitsCounterService>();
        }

        /// <summary>
        /// Cancel closes all popups without refreshing status.
        /// </summary>
        public ICommand CancelClicked => new Command(async () => await PopupNavigation.Instance.PopAllAsync());

        public ICommand LoginClicked => new Command(async () => 
        {
            // The popup is closed only after OpenLogin completes. Any error from closing is
            // swallowed so the status refresh still runs.
            await this.subscriptionAccountService.OpenLogin();
            try 
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
            catch 
            {}
            SubscriptionStatus.Current.RefreshStatus();
        });

        public ICommand SubscribeClicked => new Command(async () => 
        {
            var url = await this.subscriptionAccountService.GetSubscribeUrl();
            // With an empty subscribe URL nothing opens and the popup stays up, but the status is
            // still refreshed.
            if (!string.IsNullOrEmpty(url)) 
            {
                await Launcher.OpenAsync(url);
                try 
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }
                catch 
                {}
            }
            SubscriptionStatus.Current.RefreshStatus();
        });
    }
}
