/*
 * Password-reset result with a flag telling whether a reset link was sent.
 */
namespace SelraRa.Models.Subscriptions.Naviga.ForgotPassword
{
    public class NavigaApiForgotPasswordResponse : NavigaApiResponseResult
    {
        public bool PasswordResetLinkSent { get; set; }
    }
}
