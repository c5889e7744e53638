/*
 * Declares the consent flow. It covers loading the consent library with an API key or reloading
 * it, optionally forced. It covers showing the consent window at large or from settings, and the
 * data and button handlers for the banner and preferences pages. It also covers per-category
 * lookups in stored preferences, and status, version, subject and detail strings. Finally, it
 * holds a web-view consent script beside a method to load it.
 */
using SelraRa.Models.Consents;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelraRa.Services.Consents
{
    public interface IConsentService
    {
        void LoadConsentLibrary(string apiKey);
        Task ReloadConsentLibrary(bool force = false);
        void ShowConsentWindow();
        Task<bool> ShouldShowSettingsConsentItem();
        void ShowConsentWindowFromSettings();
        bool ConsentForCategoryExistsInPreferences(string categoryId);
        bool GetConsentForCategoryFromPreferences(string categoryId);
        ConsentBanner LoadConsentBannerPageData();
        Task BannerManageMySettingsClicked();
        Task BannerAcceptAllClicked();
        ConsentPreferences LoadPreferencesPageData();
        Task PreferencesAcceptAllClicked();
        Task PreferencesConfirmChoicesClicked(List<(string id, bool value)> categories);
        Task<string> GetConsentStatus();
        Task<string> GetConsentVersion();
        string GetSubjectId();
        Task<string> GetConsentDetails();
        string WebViewConsentJs { get; }
        void LoadWebViewConsentJs();
    }
}
