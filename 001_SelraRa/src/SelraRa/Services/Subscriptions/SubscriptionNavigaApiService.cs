/*
 * Sends the subscription API calls as JSON POSTs through IRestService. Each public method builds a
 * request object and passes it to post with an operation name. post appends that name to a base
 * URL read from app settings and adds an authorization header from Constants plus four code
 * headers read from settings. It then deserializes the reply into the typed response wrapper, and
 * a null reply string yields a null result.
 */
using SelraRa.Infrastructure;
using SelraRa.Models.Subscriptions.Naviga;
using SelraRa.Models.Subscriptions.Naviga.Authentication;
using SelraRa.Models.Subscriptions.Naviga.Authorization;
using SelraRa.Models.Subscriptions.Naviga.ForgotPassword;
using SelraRa.Services.AppSettings;
using SelraRa.Services.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelraRa.Services.Subscriptions
{
    public class SubscriptionNavigaApiService : ISubscriptionNavigaApiService
    {
        private readonly IAppSettingsService appSettingsService;
        private readonly IRestService restService;

        public SubscriptionNavigaApiService()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
            restService = DependencyService.Resolve<IRestService>();
        }

        public async Task<NavigaApiResponse<NavigaApiAuthenticateResponse>> Authenticate(string loginName, string password)
        {
            return await post<NavigaApiAuthenticateResponse>("Authenticate", new NavigaApiAuthenticateRequest
            {
                LoginName = loginName,
                Password = password
            });
        }

        public async Task<NavigaApiResponse<NavigaApiDigitalAccessResponse>> GetDigitalAccess(string customerRegistrationId)
        {
            // The entitlement code is read from settings on every call. Device carries the runtime
            // platform name, such as "iOS" or "Android".
            return await post<NavigaApiDigitalAccessResponse>("DigitalAccess", new NavigaApiDigitalAccessRequest
            {
                CustomerRegistrationId = customerRegistrationId,
                EntitlementCode = await appSettingsService.GetStringValue(Constants.AppSetting_Subscriptions_NavigaApi_EntitlementCode),
                Device = Device.RuntimePlatform
            });
        }

        public async Task<NavigaApiResponse<NavigaApiForgotPasswordResponse>> ForgotPassword(string loginName, string returnUrl)
        {
            return await post<NavigaApiForgotPasswordResponse>("ForgotPassword", new NavigaApiForgotPasswordRequest
            {
                LoginName = loginName,
                ReturnUrl = returnUrl
            });
        }

        private async Task<NavigaApiResponse<T>> post<T>(string operation, object request)
            where T : NavigaApiResponseResult
        {
            // TrimEnd strips every trailing slash before one is added, so a base ending "api//" or
            // "api" both give "api/Authenticate". A null base string would throw here.
            var url = (await appSettingsService.GetStringValue(Constants.AppSetting_Subscriptions_NavigaApi_Url)).TrimEnd('/') + "/" + operation;

            // All header values are read on each request, so changed settings apply to the next
            // call; values are sent as read, even when empty.
            var headers = new Dictionary<string, string>
            {
                { "Authorization", Constants.NavigaKey },
                { "X-MediaGroupCode", await appSettingsService.GetStringValue(Constants.AppSetting_Subscriptions_NavigaApi_MediaGroupCode) },
                { "X-ClientCode", await appSettingsService.GetStringValue(Constants.AppSetting_Subscriptions_NavigaApi_ClientCode) },
                { "X-PaperCode", await appSettingsService.GetStringValue(Constants.AppSetting_Subscriptions_NavigaApi_PaperCode) },
                { "X-SourceSystem", await appSettingsService.GetStringValue(Constants.AppSetting_Subscriptions_NavigaApi_SourceSystem) }
            };

            // The request object is serialized with Json.NET's default settings, and isJson is
            // passed as true.
            var response = await restService.PostAsync(url, JsonConvert.SerializeObject(request), true, headers);

            return response == null ? null : JsonConvert.DeserializeObject<NavigaApiResponse<T>>(response);
        }
    }
}
