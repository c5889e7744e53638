/*
 * Declares an OIDC login returning an IdentityModel LoginResult, and a logout.
 */
using IdentityModel.OidcClient;
using System.Threading.Tasks;

namespace SelraRa.Services.Subscriptions
{
    public interface ISubscriptionAuth0Service
    {
        Task<LoginResult> Login();
        Task Logout();
    }
}
