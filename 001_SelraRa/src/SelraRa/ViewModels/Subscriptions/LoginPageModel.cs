/*
 * Backs the login modal: LoginDataModel holds the bound email and password, and LoginPageModel
 * hands that model to the account service. A successful login, like cancel, leaves through
 * PopModalToRoot, while a failed login leaves the form open. Forgot-password pushes a reset page
 * seeded with the typed email.
 */
using System;
using System.Windows.Input;
using SelraRa.Framework.Extensions;
using SelraRa.Services.Subscriptions;
using SelraRa.ViewModels.Subscriptions;
using SelraRa.Views.Subscriptions;
using MvvmHelpers;
using Xamarin.Forms;

namespace SelraRa.ViewModels.Subscriptions
{
    public class LoginDataModel : BaseViewModel
    {
        private string email;
        private string password;

        public string Email
        {
            get => this.email;
            set => SetProperty(ref this.email, value);
        }

        public string Password
        {
            get => this.password;
            set => SetProperty(ref this.password, value);
        }
    }

    public class LoginPageModel : BaseViewModel 
    { 
        private readonly ISubscriptionAccountService subscriptionAccountService;

        public LoginDataModel LoginData { get; set; } 

        public ICommand CancelClicked => new Command(async () => await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalToRoot());
        
        /// <summary>
        /// The null-conditional passes null as the default email if LoginData has been set to null.
        /// </summary>
        public ICommand ResetPasswordClicked => new Command(async () => await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new ResetPasswordPage(this.LoginData?.Email)));

        public ICommand LoginClicked => new Command(async () => 
        {
            try
            {
                // IsBusy is cleared in finally, so it drops back to false even when Login throws.
                this.IsBusy = true;
                if (await this.subscriptionAccountService.Login(this.LoginData))
                {
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalToRoot();                    
                }
            }
            finally
            {
                this.IsBusy = false;
            }
        });
        
        public LoginPageModel()
        { 
            this.subscriptionAccountService = DependencyService.Resolve<ISubscriptionAccountService>();
            // Created here so the bound form starts with a non-null model.
            this.LoginData = new LoginDataModel();
        }
    }
}
