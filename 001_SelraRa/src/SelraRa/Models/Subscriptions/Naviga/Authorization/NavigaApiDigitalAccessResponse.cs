/*
 * Access-check result: whether access is authorized, plus an access level string.
 */
namespace SelraRa.Models.Subscriptions.Naviga.Authorization
{
    public class NavigaApiDigitalAccessResponse : NavigaApiResponseResult
    {
        public bool IsAuthorized { get; set; }

        public string AccessLevel { get; set; }
    }
}
