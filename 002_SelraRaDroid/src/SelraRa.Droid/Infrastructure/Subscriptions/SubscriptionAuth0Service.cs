/*
 * Provides Auth0 login and logout for subscriptions, creating the Auth0 client lazily from the
 * domain and client id in app settings. Both public methods await createClient first, so the
 * client exists before it is used. It is built once and reused for this service instance, so
 * setting changes after the first call are not picked up.
 */
using System.Threading.Tasks;
using Auth0.OidcClient;
using SelraRa.Services.AppSettings;
using SelraRa.Services.Subscriptions;
using IdentityModel.OidcClient;
using Xamarin.Forms;


[assembly: Xamarin.Forms.Dependency(typeof(SelraRa.Droid.Infrastructure.Subscriptions.SubscriptionAuth0Service))]

namespace SelraRa.Droid.Infrastructure.Subscriptions
{
    public class SubscriptionAuth0Service : ISubscriptionAuth0Service
    {
        private readonly IAppSettingsService appSettingsService;
        private Auth0Client auth0Client;


        public SubscriptionAuth0Service()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
        }

        private async Task createClient()
        {
            if (auth0Client == null)
            {
                // Missing settings fall back to an empty string, which is passed to Auth0 as is.
                var domain = await appSettingsService.GetStringValue("AppSetting_Subscriptions_Auth0_Domain", "");
                var clientId = await appSettingsService.GetStringValue("AppSetting_Subscriptions_Auth0_ClientId", "");
                auth0Client = new Auth0Client(new Auth0ClientOptions
                {
                    Domain = domain,
                    ClientId = clientId,
                    Scope = "openid profile",
                });
            }
        }
        
        public async Task<LoginResult> Login()
        {
            await createClient();
            return await auth0Client.LoginAsync();
        }

        public async Task Logout()
        {
            await createClient();
            await auth0Client.LogoutAsync();
        }
    }
}
