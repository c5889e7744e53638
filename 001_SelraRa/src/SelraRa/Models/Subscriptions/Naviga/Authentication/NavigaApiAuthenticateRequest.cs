/*
 * Request body carrying a login name and password for authentication.
 */
namespace SelraRa.Models.Subscriptions.Naviga.Authentication
{
    public class NavigaApiAuthenticateRequest
    {
        public string LoginName { get; set; }

        public string Password { get; set; }
    }
}
