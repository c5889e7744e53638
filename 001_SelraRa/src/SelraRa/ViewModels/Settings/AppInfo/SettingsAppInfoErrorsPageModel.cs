/*
 * Fetches error records from the diagnostics service and copies each into a flat display record,
 * in the order the service returns them. LoadData fills Errors and sets FirstItem on the first
 * record only.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmHelpers;
using SelraRa.Services.AppDiagnostics;

namespace SelraRa.ViewModels.Settings.AppInfo
{
    public class SettingsAppInfoError
    {
        /// <summary>
        /// True only for the record at index 0 after LoadData; every other record keeps false.
        /// </summary>
        public bool FirstItem { get; set; }

        public string Type { get; set; }

        public DateTime AppErrorTime { get; set; }

        public DateTime AppStartTime { get; set; }

        public string CrashId { get; set; }

        public string Exception { get; set; }

        public string Details { get; set; }

    }

    public class SettingsAppInfoErrorsPageModel : BaseViewModel
    {
        readonly IAppDiagnosticsService appDiagnosticsService;

        public SettingsAppInfoErrorsPageModel()
        {
            appDiagnosticsService = DependencyService.Resolve<IAppDiagnosticsService>();
            Title = "Recent errors";
        }

        List<SettingsAppInfoError> errors;
        public List<SettingsAppInfoError> Errors
        {
            get => errors;
            set => SetProperty(ref errors, value);
        }

        public async Task LoadData()
        {
            // Each service record is copied field by field into a new object, and every copy
            // starts with FirstItem false.
            var list = (await appDiagnosticsService.GetErrors()).Select(s => new SettingsAppInfoError()
            {
                Type = s.Type,
                Exception = s.Exception,
                AppErrorTime = s.AppErrorTime,
                AppStartTime = s.AppStartTime,
                CrashId = s.CrashId,
                Details = s.Details,
                FirstItem = false,
            }).ToList();

            // The guard is needed because an empty result has no index 0. With no errors, Errors
            // becomes an empty list rather than null.
            if (list.Count > 0)
            {
                list[0].FirstItem = true;
            }
            // A new list reference is assigned, so SetProperty sees a different value and raises
            // change notification.
            Errors = list;
        }
    }
}
