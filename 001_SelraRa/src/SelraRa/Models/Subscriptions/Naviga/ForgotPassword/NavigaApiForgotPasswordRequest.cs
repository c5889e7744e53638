/*
 * Password-reset request carrying the login name and a return URL.
 */
namespace SelraRa.Models.Subscriptions.Naviga.ForgotPassword
{
    public class NavigaApiForgotPasswordRequest
    {
        public string LoginName { get; set; }

        public string ReturnUrl { get; set; }
    }
}
