/*
 * Maps consent preference groups from the consent service into one bindable view model per group,
 * and sends the user's choices back. LoadData first overwrites each group's status string with a
 * stored per-category consent where one exists, unless the status marks the group as always
 * active. It then orders the groups by SortOrder and derives the toggle and visibility flags from
 * that string. Confirm reads the current Status of every loaded group, so LoadData must run first;
 * accept-all sends nothing from the list. Both commands hold IsBusy during their service call and
 * log analytics only once it succeeds.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using SelraRa.Services.Consents;
using Microsoft.AppCenter.Analytics;
using MvvmHelpers;
using Xamarin.Forms;
using SelraRa.Models.Consents;

namespace SelraRa.ViewModels.Consents
{
    /// <summary>
    /// One row of the preferences list. Status is the toggle value that confirm sends back, and
    /// LoadData always sets IsVisible and AlwaysActiveIsVisible to opposite values.
    /// </summary>
    public class ConsentPreferencesGroupViewModel : BaseViewModel
    {
        private string groupName;
        public string GroupName
        {
            get => groupName;
            set => SetProperty(ref groupName, value);
        }

        private string groupId;
        public string GroupId
        {
            get => groupId;
            set => SetProperty(ref groupId, value);
        }

        private string groupDescription;
        public string GroupDescription
        {
            get => groupDescription;
            set => SetProperty(ref groupDescription, value);
        }

        private bool status;
        public bool Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        private bool isVisible;
        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }

        private bool alwaysActiveIsVisible;
        public bool AlwaysActiveIsVisible
        {
            get => alwaysActiveIsVisible;
            set => SetProperty(ref alwaysActiveIsVisible, value);
        }

        public ConsentPreferencesGroupViewModel()
        {

        }
    }

    public class ConsentPreferencesPageModel : BaseViewModel
    {
        private readonly IConsentService consentService = DependencyService.Resolve<IConsentService>();

        private string mainText;
        public string MainText
        {
            get => mainText;
            set => SetProperty(ref mainText, value);
        }

        private string mainInfotext;
        public string MainInfotext {
            get => mainInfotext;
            set => SetProperty(ref mainInfotext, value);
        }

        private string groupsSectionTitle;
        public string GroupsSectionTitle
        {
            get => groupsSectionTitle;
            set => SetProperty(ref groupsSectionTitle, value);
        }

        /// <summary>
        /// LoadData replaces the whole list; change notification comes only from reassigning it,
        /// not from editing its items.
        /// </summary>
        private List<ConsentPreferencesGroupViewModel> groups;
        public List<ConsentPreferencesGroupViewModel> Groups 
        {
            get => groups;
            set => SetProperty(ref groups, value);
        }

        private string confirmMyChoicesButtonText;
        public string ConfirmMyChoicesButtonText 
        { 
            get => confirmMyChoicesButtonText;
            set => SetProperty(ref confirmMyChoicesButtonText, value);
        }

        private string allowAllButtonText;
        public string AllowAllButtonText 
        {
            get => allowAllButtonText;
            set => SetProperty(ref allowAllButtonText, value);
        }

        public ICommand AcceptAllClicked => new Command(async () => 
        {
            try
            {
                IsBusy = true;

                await consentService.PreferencesAcceptAllClicked();

                Analytics.TrackEvent("Consents_Preferences_AcceptAll");
            }
            finally 
            { 
                IsBusy = false;
            }
        });

        public ICommand ConfirmMyChoicesClicked => new Command(async () =>
        {
            try
            {
                IsBusy = true;
                
                // Pairs each group id with its current toggle in list order, which is SortOrder
                // order after LoadData.
                await consentService.PreferencesConfirmChoicesClicked(Groups.Select(s => (s.GroupId, s.Status)).ToList());

                // Logs every choice as one comma-joined property: groups A on and B off give
                // "A=True,B=False", because bool formats as True or False.
                Analytics.TrackEvent("Consents_Preferences_ConfirmMyChoices", new Dictionary<string, string> { { "Consents", string.Join(",", Groups.Select(s => $"{s.GroupId}={s.Status}").ToList()) } });
            }
            finally 
            { 
                IsBusy = false;
            }
        });

        public ConsentPreferencesPageModel()
        {
        }

        public void LoadData()
        {
            var preferences = consentService.LoadPreferencesPageData();
            // Assigns Status on the service's own group objects, so the projection below sees the
            // stored consent.
            foreach (var group in preferences.Groups)
            {
                // A status containing "always" is kept as given; any other status is replaced when
                // a stored consent exists. For example, an empty status with a stored true becomes
                // "active".
                if ((string.IsNullOrEmpty(group.Status) || !group.Status.Contains("always")) && consentService.ConsentForCategoryExistsInPreferences(group.GroupId))
                {
                    group.Status = consentService.GetConsentForCategoryFromPreferences(group.GroupId) ? "active" : "inactive";
                }
            }

            MainText = preferences.MainText; 
            MainInfotext = preferences.MainInfotext;
            GroupsSectionTitle = preferences.GroupsSectionTitle;
            // Ordering happens after the overwrite above. The toggle is on when the string is
            // non-empty and lacks "inactive", because a check for "active" would also match
            // "inactive". So "always active" gives on with the toggle hidden, "inactive" gives
            // off, and null gives off with the toggle shown.
            Groups = preferences.Groups.OrderBy(o => o.SortOrder).Select(s => new ConsentPreferencesGroupViewModel
            {
                GroupId = s.GroupId,
                GroupName = s.GroupName.ToString().Trim(),
                GroupDescription = s.GroupDescription.ToString().Trim(),
                Status = !string.IsNullOrEmpty(s.Status) && !s.Status.Contains("inactive"), 
                IsVisible = !(!string.IsNullOrEmpty(s.Status) && s.Status.Contains("always")),
                AlwaysActiveIsVisible = !string.IsNullOrEmpty(s.Status) && s.Status.Contains("always")
            }).ToList();
            ConfirmMyChoicesButtonText = preferences.ConfirmMyChoicesButtonText;
            AllowAllButtonText = preferences.AllowAllButtonText;

            // Logged only after every property is filled, so a load that throws records no event.
            Analytics.TrackEvent("Consents_Preferences");
        }
    }
}
