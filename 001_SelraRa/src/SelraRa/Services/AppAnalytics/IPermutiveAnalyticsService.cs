/*
 * Declares builders of web-view JavaScript from premium and paywall flags, and of a user-agent
 * string.
 */
namespace SelraRa.Services.AppAnalytics
{
    public interface IPermutiveAnalyticsService
    {
        string GetWebviewExternalDataJs(bool isPremium, bool isPaywallDisplayed);
        string GetPermutiveUserAgent();
    }
}
