/*
 * Builds the settings screen from manifest groups and items, then adds built-in entries. These
 * depend on the rate-app service, the consent service, a notifications app setting and the
 * subscription state. Taps are routed by each item's Type string. LoadItems skips rebuilding once
 * loaded, unless the login/subscription state string has changed; sign-in and sign-out call it
 * again. Two consecutive taps on the version label open the app info page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Windows.Input;
using MvvmHelpers;
using SelraRa.Views.Settings;
using SelraRa.Views.Settings.AppInfo;
using SelraRa.Services.Consents;
using SelraRa.Services.Manifests;
using SelraRa.Services.Subscriptions;
using Microsoft.AppCenter.Analytics;
using SelraRa.Services.RateApp;
using SelraRa.Views.Settings.Notifications;
using SelraRa.Services.AppSettings;
using SelraRa.Services.TrackingConsent;

namespace SelraRa.ViewModels.Settings
{
    public class SettingsPageModel : BaseViewModel
    {
        readonly IConsentService consentService;
        readonly IManifestService manifestService;
        readonly ISubscriptionAccountService subscriptionAccountService;
        readonly IRateAppService rateAppService;
        readonly IAppSettingsService appSettingsService;
        readonly ITrackingConsentService trackingConsentService;

        private bool loaded;
        private string currentState;

        public SettingsPageModel()
        {
            consentService = DependencyService.Resolve<IConsentService>();
            manifestService = DependencyService.Resolve<IManifestService>();
            subscriptionAccountService = DependencyService.Resolve<ISubscriptionAccountService>();
            rateAppService = DependencyService.Resolve<IRateAppService>();
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
            trackingConsentService = DependencyService.Resolve<ITrackingConsentService>();

            Title = "Settings";
            AppName = Xamarin.Essentials.AppInfo.Name;
            // For example, version 2.1 with build 45 shows as "2.1 (45)".
            AppVersion = VersionTracking.CurrentVersion + " (" + VersionTracking.CurrentBuild + ")";
            // Defaults to true when this preference has never been stored.
            IsNotificationsSettingsVisible = Preferences.Get("ONETRUST_C0003", true);

            // With loaded false, the early return in LoadItems cannot apply, so the first call
            // always builds the groups.
            loaded = false;
            currentState = "";
        }

        string appName;
        public string AppName
        {
            get => appName;
            set => SetProperty(ref appName, value);
        }

        string appVersion;
        public string AppVersion
        {
            get => appVersion;
            set => SetProperty(ref appVersion, value);
        }

        /// <summary>
        /// Each tap toggles the flag, and only every second tap pushes the app info page. The flag
        /// then resets, so the next push again needs two taps. The flag persists between taps,
        /// however far apart they are.
        /// </summary>
        bool appVersionTapped = false;
        public ICommand AppVersionClicked => new Command(() =>
        {
            if (appVersionTapped)
            {
                appVersionTapped = false;
                Application.Current.MainPage.Navigation.PushAsync(new SettingsAppInfoPage());
            }
            else
            {
                appVersionTapped = true;
            }
        });

        List<SettingsGroupViewModel> groups;
        public List<SettingsGroupViewModel> Groups
        {
            get => groups;
            set => SetProperty(ref groups, value);
        }

        bool isNotificationsSettingsVisible;
        public bool IsNotificationsSettingsVisible
        {
            get => isNotificationsSettingsVisible;
            set => SetProperty(ref isNotificationsSettingsVisible, value);
        }

        /// <summary>
        /// Dispatches on the tapped row's Type string. A Type not listed here does nothing.
        /// </summary>
        public ICommand SettingsItemClicked => new Command(async (item) =>
        {
            SettingsGroupItemViewModel settingsItem = item as SettingsGroupItemViewModel;

            if (settingsItem.Type == "web" || settingsItem.Type == "html")
            {
                // The navigation is handed to the tracking consent service as a callback rather
                // than run directly.
                await trackingConsentService.ShowTrackingConsent(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SettingsWebViewPage(settingsItem));
                });
            }
            else if (settingsItem.Type == "push_notifications")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new SettingsNotificationsPage());
            }
            else if (settingsItem.Type == "manage_consent")
            {
                consentService.ShowConsentWindowFromSettings();
            }
            else if (settingsItem.Type == "subscription_signin")
            {
                await trackingConsentService.ShowTrackingConsent(async () =>
                {
                    await subscriptionAccountService.OpenLogin();
                    // The reload is posted to the main thread because LoadItems assigns Groups,
                    // which raises change notification.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        LoadItems();
                    });
                });
            }
            else if (settingsItem.Type == "subscription_signout")
            {
                await subscriptionAccountService.Logout();
                // LoadItems rebuilds only if getCurrentState now differs from the stored state.
                LoadItems();
            }
            else if (settingsItem.Type == "feedback_rate")
            {
                rateAppService.RateApp();
            }
        });

        public async void LoadItems()
        {
            // This stops repeated calls from rebuilding. For example, after a build while logged
            // in and subscribed, currentState is "TrueTrue", and any call made while still in that
            // state returns here.
            if (loaded && currentState == getCurrentState())
            {
                return;
            }

            Analytics.TrackEvent("Settings_Load");

            // Items are matched to groups by GroupName and ordered by Order within each group.
            // Groups keep the manifest's order, and items whose GroupName matches no group are
            // dropped.
            var allGroups = await manifestService.GetManifestSettingsGroups();
            var allItems = await manifestService.GetManifestSettingsItems();

            var groupsTemp = allGroups.Select(group => new SettingsGroupViewModel()
            {
                GroupName = group.GroupName,
                GroupTitle = group.GroupTitle,
                Items = allItems.Where(w => w.GroupName == group.GroupName).OrderBy(o => o.Order).Select(item => new SettingsGroupItemViewModel()
                {
                    Type = item.Type,
                    ItemTitle = item.Title,
                    Html = item.Html,
                    Url = item.Url,
                }).ToList(),
            }).ToList();

            // Each missing section below is inserted at index 0, so later sections end up above
            // earlier ones. If none exist, the list starts with main, notifications, privacy,
            // feedback, followed by the manifest groups.
            if (await rateAppService.IsEnabled())
            {
                var feedbackGroup = addEmptyGroupIfNotExists(groupsTemp, "feedback", "FEEDBACK");
                feedbackGroup?.Items.Add(new SettingsGroupItemViewModel()
                {
                    ItemTitle = "Rate this app",
                    Type = "feedback_rate",
                });
            }

            if (await consentService.ShouldShowSettingsConsentItem())
            {
                var privacyGroup = addEmptyGroupIfNotExists(groupsTemp, "privacy", "PRIVACY");
                privacyGroup?.Items.Add(new SettingsGroupItemViewModel()
                {
                    ItemTitle = "Manage my consents",
                    Type = "manage_consent",
                });
            }

            if (await appSettingsService.GetBoolValue("AppSetting_Notifications_Enabled", false))
            {
                var notificationsGroup = addEmptyGroupIfNotExists(groupsTemp, "notifications", "");
                notificationsGroup?.Items.Add(new SettingsGroupItemViewModel()
                {
                    ItemTitle = "Push Notifications",
                    Type = "push_notifications",
                });
            }

            if (SubscriptionService.SubscriptionEnabled)
            {
                var mainGroup = addEmptyGroupIfNotExists(groupsTemp, "main", "");

                if (mainGroup != null)
                {
                    // A logged-in user gets a sign-out row showing the user name and "Active" or
                    // "Inactive". Otherwise a sign-in row is added. Each row uses its Type as its
                    // Template.
                    if (SubscriptionService.IsLoggedIn)
                    {
                        mainGroup.Items.Add(new SettingsGroupItemViewModel()
                        {
                            Type = "subscription_signout",
                            Template = "subscription_signout",
                            Title = SubscriptionService.UserName,
                            Details = SubscriptionService.IsSubscribed ? "Active" : "Inactive"
                        });
                    }
                    else
                    {
                        mainGroup.Items.Add(new SettingsGroupItemViewModel()
                        {
                            Type = "subscription_signin",
                            Template = "subscription_signin"
                        });
                    }
                }
            }

            // Groups is assigned once, after all additions, so change notification fires with the
            // complete list.
            Groups = groupsTemp;

            loaded = true;
            currentState = getCurrentState();
        }

        private string getCurrentState()
        {
            // Concatenates the two booleans; for example, logged in but not subscribed gives
            // "TrueFalse".
            return $"{SubscriptionService.IsLoggedIn}{SubscriptionService.IsSubscribed}";
        }

        /// <summary>
        /// Inserts an empty group at index 0 only when no group has this name, then returns the
        /// first group with that name. If the name already exists, the title argument is ignored
        /// and items go into the existing group.
        /// </summary>
        private SettingsGroupViewModel addEmptyGroupIfNotExists(List<SettingsGroupViewModel> groupsTemp, string name, string title)
        {
            if (!groupsTemp.Any(w => w.GroupName == name))
            {
                groupsTemp.Insert(0, new SettingsGroupViewModel()
                {
                    GroupName = name,
                    GroupTitle = title,
                    Items = new List<SettingsGroupItemViewModel>()
                });
            }

            return groupsTemp.Where(w => w.GroupName == name).FirstOrDefault();
        }
    }
}
