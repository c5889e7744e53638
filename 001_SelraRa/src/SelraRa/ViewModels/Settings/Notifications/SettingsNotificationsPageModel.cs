/*
 * Drives the push notification settings page. LoadNotificationData first reads whether the system
 * allows notifications and shows the turn-on button only when it does not. It then fetches the
 * categories and wraps each one in a row view model, flagging the first. The command opens the
 * app's system settings screen through Xamarin.Essentials.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Collections.Generic;
using MvvmHelpers;
using SelraRa.Services.Notifications;
using SelraRa.Infrastructure;
using Microsoft.AppCenter.Analytics;

namespace SelraRa.ViewModels.Settings.Notifications
{
    public class SettingsNotificationsPageModel : BaseViewModel
    {
        readonly INotificationsService notificationsService;

        public SettingsNotificationsPageModel()
        {
            notificationsService = DependencyService.Resolve<INotificationsService>();
            AppTitle = Constants.App_AppTitle;
            Title = "Push Notifications";
        }

        string appTitle;
        public string AppTitle
        {
            get => appTitle;
            set => SetProperty(ref appTitle, value);
        }

        List<SettingsNotificationsCellViewModel> notificationCategories;
        public List<SettingsNotificationsCellViewModel> NotificationCategories
        {
            get => notificationCategories;
            set => SetProperty(ref notificationCategories, value);
        }

        bool notificationsEnabled;
        public bool NotificationsEnabled
        {
            get => notificationsEnabled;
            set => SetProperty(ref notificationsEnabled, value);
        }

        bool turnOnNotificationsButtonVisible;
        public bool TurnOnNotificationsButtonVisible
        {
            get => turnOnNotificationsButtonVisible;
            set => SetProperty(ref turnOnNotificationsButtonVisible, value);
        }

        /// <summary>
        /// The property is expression-bodied, so every read creates a new Command instance.
        /// </summary>
        public Command OpenNotificationsSettings => new Command(() =>
        {
            Xamarin.Essentials.AppInfo.ShowSettingsUI();
        });

        /// <summary>
        /// async void means callers cannot await completion. The two system-setting flags are set
        /// before the await, so they update before the categories arrive.
        /// </summary>
        public async void LoadNotificationData()
        {
            Analytics.TrackEvent("Settings_Notifications_Load");

            NotificationsEnabled = notificationsService.NotificationsEnabledInSystemSettings();
            TurnOnNotificationsButtonVisible = !NotificationsEnabled;
            // Each category's Status becomes the row's initial value, so building the rows
            // triggers no service writes.
            var allItems = await notificationsService.GetNotificationCategories();

            var list = allItems.Select(s => new SettingsNotificationsCellViewModel(s.Name, s.Title, s.Description, s.Status, false)).ToList();
            // Only index 0 gets FirstStory. With no categories, the page receives an empty list.
            if (list != null && list.Count > 0)
            {
                list[0].FirstStory = true;
            }
            NotificationCategories = list;
        }
    }
}
