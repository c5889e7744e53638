/*
 * Declares account actions: reset a user by login type, load saved status, open login, log out,
 * get the subscribe URL, log in and reset a password.
 */
using SelraRa.ViewModels.Subscriptions;
using System.Threading.Tasks;

namespace SelraRa.Services.Subscriptions
{
    public interface ISubscriptionAccountService
    {
        Task<bool> ResetUser(string loginType);
        Task LoadSavedSubscriptionsStatus();
        Task OpenLogin();
        Task Logout();
        Task<string> GetSubscribeUrl();
        Task<bool> Login(LoginDataModel loginData);
        Task<bool> ResetPassword(string email);
    }
}
