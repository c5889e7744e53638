/*
 * Builds an editable list of experimental flags. The page model asks the flags service for every
 * flag name with its status, wraps each pair in a per-flag view model, and marks the first one.
 * Changing a wrapper's Status writes the new value back through the service under that flag's
 * name. Until LoadData runs, AllFlags is null and EmptyView is false.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Collections.Generic;
using MvvmHelpers;
using SelraRa.Services.ExperimentalFlags;
using Microsoft.AppCenter.Analytics;

namespace SelraRa.ViewModels.Settings.AppInfo
{
    public class SettingsAppInfoExperimentalFlag : BaseViewModel
    {
        /// <summary>
        /// The constructor writes the backing fields directly, so building a wrapper raises no
        /// change notification and never calls the service.
        /// </summary>
        public SettingsAppInfoExperimentalFlag(string name, bool status, bool firstItem)
        {
            this.name = name;
            this.status = status;
            this.firstItem = firstItem;
        }

        readonly IExperimentalFlagsService experimentalFlagsService = DependencyService.Resolve<IExperimentalFlagsService>();

        string name;
        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        bool status;
        public bool Status
        {
            get => status;
            set
            {
                // Only a real change is sent to the service. Setting the current value again skips
                // both the notification and the write.
                if (status != value)
                {
                    SetProperty(ref status, value);
                    // Name is used as the key, so a wrapper whose Name was changed after
                    // construction writes to that new name.
                    experimentalFlagsService.SetExperimentalFlagStatus(Name, value);
                }
            }
        }

        bool firstItem;
        public bool FirstItem
        {
            get => firstItem;
            set => SetProperty(ref firstItem, value);
        }
    }

    public class SettingsAppInfoExperimentalFlagsPageModel : BaseViewModel
    {
        readonly IExperimentalFlagsService experimentalFlagsService;

        public SettingsAppInfoExperimentalFlagsPageModel()
        {
            experimentalFlagsService = DependencyService.Resolve<IExperimentalFlagsService>();
            Title = "Experimental flags";
        }

        List<SettingsAppInfoExperimentalFlag> allFlags;
        public List<SettingsAppInfoExperimentalFlag> AllFlags
        {
            get => allFlags;
            set => SetProperty(ref allFlags, value);
        }

        bool emptyView;
        public bool EmptyView
        {
            get => emptyView;
            set => SetProperty(ref emptyView, value);
        }

        public void LoadData()
        {
            Analytics.TrackEvent("Settings_AppInfo_ExperimentalFlags_Load");

            // Item1 is used as the flag name and Item2 as its initial status. Every wrapper starts
            // with FirstItem false.
            var list = experimentalFlagsService.GetAllExperimentalFlagsWithStatus().Select(s => new SettingsAppInfoExperimentalFlag(s.Item1, s.Item2, false)).ToList();

            if (list.Count > 0)
            {
                list[0].FirstItem = true;
            }

            AllFlags = list;

            // This is computed from the list just assigned, so it is true exactly when the service
            // returned no flags.
            EmptyView = AllFlags.Count == 0;
        }
    }
}
