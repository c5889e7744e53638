/*
 * Request asking whether a registered customer has a given entitlement code on a device.
 */
namespace SelraRa.Models.Subscriptions.Naviga.Authorization
{
    public class NavigaApiDigitalAccessRequest
    {
        public string CustomerRegistrationId { get; set; }

        public string EntitlementCode { get; set; }

        public string Device { get; set; }
    }
}
