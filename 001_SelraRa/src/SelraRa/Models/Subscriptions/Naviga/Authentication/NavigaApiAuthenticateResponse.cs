/*
 * Authentication result: whether login succeeded, plus the customer registration id returned.
 */
namespace SelraRa.Models.Subscriptions.Naviga.Authentication
{
    public class NavigaApiAuthenticateResponse : NavigaApiResponseResult
    {
        public bool Authenticated { get; set; }

        public string CustomerRegistrationId { get; set; }
    }
}
