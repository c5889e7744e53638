/*
 * Declares three subscription API calls, each with its result wrapped in a generic response type.
 * They authenticate with login name and password, check digital access for a customer registration
 * id, and request a password reset with a return URL.
 */
using SelraRa.Models.Subscriptions.Naviga;
using SelraRa.Models.Subscriptions.Naviga.Authentication;
using SelraRa.Models.Subscriptions.Naviga.Authorization;
using SelraRa.Models.Subscriptions.Naviga.ForgotPassword;
using System.Threading.Tasks;

namespace SelraRa.Services.Subscriptions
{
    public interface ISubscriptionNavigaApiService
    {
        Task<NavigaApiResponse<NavigaApiAuthenticateResponse>> Authenticate(string loginName, string password);
        Task<NavigaApiResponse<NavigaApiDigitalAccessResponse>> GetDigitalAccess(string customerRegistrationId);
        Task<NavigaApiResponse<NavigaApiForgotPasswordResponse>> ForgotPassword(string loginName, string returnUrl);
    }
}
