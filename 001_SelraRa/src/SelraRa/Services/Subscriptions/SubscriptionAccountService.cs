/*
 * Stores login and subscription state in app settings and mirrors it into static fields on
 * SubscriptionService. Email login authenticates through ISubscriptionNavigaApiService, then asks
 * for digital access with the returned registration id. When SubscriptionService.SubscriptionType
 * selects the OIDC login, OpenLogin and Logout use ISubscriptionAuth0Service instead; otherwise
 * OpenLogin shows LoginPage modally and waits for it to close. Every write of the stored state
 * goes through saveLoginStatus.
 */
using SelraRa.Infrastructure;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.AppSettings;
using SelraRa.Services.Notifications;
using SelraRa.ViewModels.Subscriptions;
using SelraRa.Views.Subscriptions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelraRa.Services.Subscriptions
{
    public class SubscriptionAccountService : ISubscriptionAccountService
    {
        private readonly IAppSettingsService appSettingsService;
        private readonly ISubscriptionNavigaApiService subscriptionNavigaApiService;
        private readonly INotificationsService notificationsService;

        /// <summary>
        /// Resolve runs once here, so these services must be registered before this class is built.
        /// The OIDC service is instead fetched with DependencyService.Get at each use.
        /// </summary>
        public SubscriptionAccountService()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
            subscriptionNavigaApiService = DependencyService.Resolve<ISubscriptionNavigaApiService>();
            notificationsService = DependencyService.Resolve<INotificationsService>();
        }

        public async Task<bool> ResetUser(string loginType)
        {
            // This is read before anything is cleared, so the result is the state before the
            // reset. The OIDC logout needs a prior login and a loginType equal, after ToLower, to
            // the compared name; a null loginType skips it.
            bool wasLoggedIn = await appSettingsService.GetBoolValue(Constants.AppSetting_Subscriptions_Login);

            if (wasLoggedIn && loginType?.ToLower() == "auth0")
            {
                await DependencyService.Get<ISubscriptionAuth0Service>().Logout();
            }

            await saveLoginStatus(false, null, null, false);

            return wasLoggedIn;
        }

        public async Task LoadSavedSubscriptionsStatus()
        {
            SubscriptionService.IsLoggedIn = await appSettingsService.GetBoolValue(Constants.AppSetting_Subscriptions_Login);
            SubscriptionService.UserId = await appSettingsService.GetStringValue(Constants.AppSetting_Subscriptions_Login_UserId);
            SubscriptionService.UserName = await appSettingsService.GetStringValue(Constants.AppSetting_Subscriptions_Login_UserName);
            SubscriptionService.IsSubscribed = await appSettingsService.GetBoolValue(Constants.AppSetting_Subscriptions_Login_Subscribed);
            // The flag is set only after all four values are assigned. RefreshStatus then lets
            // SubscriptionStatus.Current see them.
            SubscriptionService.SavedSubscriptionStatusLoaded = true;

            SubscriptionStatus.Current.RefreshStatus();
        }

        public async Task OpenLogin()
        {
            if (SubscriptionService.SubscriptionType == SubscriptionService.SubscriptionTypes.Auth0)
            {
                var result = await DependencyService.Get<ISubscriptionAuth0Service>().Login();

                // On an error result nothing is stored. The id comes from the sub claim and the
                // name from the name claim, falling back to email; with no name claim, the email
                // is stored. Subscribed is always saved as false here.
                if (!result.IsError)
                {
                    var user = result.User;
                    await saveLoginStatus(true,
                        user.FindFirst("sub")?.Value,
                        user.FindFirst("name")?.Value ?? user.FindFirst("email")?.Value,
                        false);
                }

                return;
            }

            var loginPage = new LoginPage();
            var closed = new TaskCompletionSource<bool>();
            // The handler is first declared as null so the lambda can name itself to unsubscribe.
            // It is attached before the push and ignores other modals' pops. Once LoginPage leaves
            // the modal stack, it detaches and completes closed, so OpenLogin returns only after
            // the page is gone.
            EventHandler<ModalPoppedEventArgs> modalPopped = null;
            modalPopped = (s, e) =>
            {
                if (!Application.Current.MainPage.Navigation.ModalStack.Contains(loginPage))
                {
                    Application.Current.ModalPopped -= modalPopped;
                    closed.TrySetResult(true);
                }
            };
            Application.Current.ModalPopped += modalPopped;

            await Application.Current.MainPage.Navigation.PushModalAsync(loginPage);
            await closed.Task;
        }

        public async Task Logout()
        {
            if (SubscriptionService.SubscriptionType == SubscriptionService.SubscriptionTypes.Auth0)
            {
                await DependencyService.Get<ISubscriptionAuth0Service>().Logout();
            }

            await saveLoginStatus(false, null, null, false);
        }

        public async Task<string> GetSubscribeUrl()
        {
            // Every platform other than iOS reads the Android setting.
            return await appSettingsService.GetStringValue(Device.RuntimePlatform == Device.iOS
                ? Constants.AppSetting_Subscriptions_VisitsCounter_SubscribeUrlIos
                : Constants.AppSetting_Subscriptions_VisitsCounter_SubscribeUrlAndroid);
        }

        public async Task<bool> Login(LoginDataModel loginData)
        {
            try
            {
                // The email is trimmed both here and for the stored user name; the password is
                // sent as given.
                var authentication = await subscriptionNavigaApiService.Authenticate(loginData.Email?.Trim(), loginData.Password);

                // This check treats a null response, a null Result and Authenticated false alike.
                // The alert shows the first server error message, or the fallback text when there
                // is none.
                if (authentication?.Result == null || !authentication.Result.Authenticated)
                {
                    await Application.Current.MainPage.DisplayAlert("Sign In", errorMessage(authentication?.Errors?.FirstOrDefault()?.Message, "Incorrect email or password."), "OK");
                    return false;
                }

                var customerRegistrationId = authentication.Result.CustomerRegistrationId;
                var digitalAccess = await subscriptionNavigaApiService.GetDigitalAccess(customerRegistrationId);
                // A missing access answer counts as not subscribed but login still succeeds: it
                // saves true, the id, the email and false, then returns true.
                bool subscribed = digitalAccess?.Result?.IsAuthorized ?? false;

                await saveLoginStatus(true, customerRegistrationId, loginData.Email?.Trim(), subscribed);
                return true;
            }
            catch (Exception exc)
            {
                // Any exception, even one after authentication succeeded, leaves stored state
                // unchanged and returns false.
                AppDiagnosticsService.TrackError(exc, "Subscriptions", "Subscriptions_Login");
                await Application.Current.MainPage.DisplayAlert("Sign In", "Sign in is not available right now. Please try again later.", "OK");
                return false;
            }
        }

        public async Task<bool> ResetPassword(string email)
        {
            try
            {
                // The platform's subscribe URL is passed as the return URL.
                var response = await subscriptionNavigaApiService.ForgotPassword(email?.Trim(), await GetSubscribeUrl());

                if (response?.Result == null || !response.Result.PasswordResetLinkSent)
                {
                    await Application.Current.MainPage.DisplayAlert("Reset Password", errorMessage(response?.Errors?.FirstOrDefault()?.Message, "We could not find an account with that email."), "OK");
                    return false;
                }

                await Application.Current.MainPage.DisplayAlert("Reset Password", "We have sent you an email with a link to reset your password.", "OK");
                return true;
            }
            catch (Exception exc)
            {
                AppDiagnosticsService.TrackError(exc, "Subscriptions", "Subscriptions_ResetPassword");
                await Application.Current.MainPage.DisplayAlert("Reset Password", "Password reset is not available right now. Please try again later.", "OK");
                return false;
            }
        }

        private static string errorMessage(string serverMessage, string fallback)
        {
            // An empty server message counts as missing, so "" gives the fallback.
            return string.IsNullOrEmpty(serverMessage) ? fallback : serverMessage;
        }

        private async Task saveLoginStatus(bool loggedIn, string userId, string userName, bool subscribed)
        {
            // The settings are written first and then read back, so the static fields hold the
            // stored values, with a null id or name saved as "". The notifications service is told
            // last, with force at its default.
            await appSettingsService.SetBoolValue(Constants.AppSetting_Subscriptions_Login, loggedIn);
            await appSettingsService.SetStringValue(Constants.AppSetting_Subscriptions_Login_UserId, userId ?? "");
            await appSettingsService.SetStringValue(Constants.AppSetting_Subscriptions_Login_UserName, userName ?? "");
            await appSettingsService.SetBoolValue(Constants.AppSetting_Subscriptions_Login_Subscribed, subscribed);

            await LoadSavedSubscriptionsStatus();
            await notificationsService.SetUserSubscriptionStatus(loggedIn, subscribed);
        }
    }
}
