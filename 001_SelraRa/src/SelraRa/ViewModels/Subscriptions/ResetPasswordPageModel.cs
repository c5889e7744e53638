/*
 * Backs the reset-password modal. Email starts from the constructor value, the reset request goes
 * to the account service, and only a successful request closes the page.
 */
using System;
using System.Windows.Input;
using SelraRa.Framework.Extensions;
using SelraRa.Framework.Toasts;
using SelraRa.Services.Subscriptions;
using SelraRa.ViewModels.Subscriptions;
using SelraRa.Views.Subscriptions;
using MvvmHelpers;
using Xamarin.Forms;

namespace SelraRa.ViewModels.Subscriptions
{
    public class ResetPasswordPageModel : BaseViewModel 
    { 
        private readonly ISubscriptionAccountService subscriptionAccountService;

        private string email;

        public string Email
        {
            get => this.email;
            set => SetProperty(ref this.email, value);
        }

        /// <summary>
        /// Pops just the topmost modal, unlike the login page's cancel, so any modal beneath stays
        /// open.
        /// </summary>
        public ICommand CancelClicked => new Command(async () => 
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync());

        public ICommand ResetPasswordClicked => new Command(async () => 
        {
            try
            {
                // IsBusy is reset in finally, so a thrown exception still clears the busy state.
                this.IsBusy = true;
                if (await this.subscriptionAccountService.ResetPassword(this.Email))
                {
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                }
            }
            finally
            {
                this.IsBusy = false;
            }            
        });

        public ResetPasswordPageModel(string defaultEmail)
        { 
            this.subscriptionAccountService = DependencyService.Resolve<ISubscriptionAccountService>();
            // defaultEmail may be null, since LoginPageModel passes LoginData?.Email.
            this.Email = defaultEmail;
        }
    }
}
