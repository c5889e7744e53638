/*
 * Records errors and crashes both to App Center and to a local AppDiagnosticsError table, trims
 * and lists that table, and keeps a crash-free session counter in app settings. TrackError is
 * static, so any code can call it without an instance; SaveLastSessionCrash copies the previous
 * session's crash report into the same table. The static CrashFreeCounterUpdated flag lets
 * UpdateCrashFreeCounter count a session at most once per process after a complete run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelraRa.Models.Database.AppDiagnostics;
using SelraRa.Services.AppSettings;
using MvvmHelpers;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace SelraRa.Services.AppDiagnostics
{
    public class AppDiagnosticsService : IAppDiagnosticsService
    {
        public static bool CrashFreeCounterUpdated;

        private readonly IAppSettingsService appSettingsService;

        public AppDiagnosticsService()
        {
            appSettingsService = DependencyService.Resolve<IAppSettingsService>();
        }

        /// <summary>
        /// Group and Name always lead the attachment map, and extra entries follow; an extra key
        /// named Group or Name makes Dictionary.Add throw. The local save is not awaited:
        /// SafeFireAndForget runs it and writes any exception to the console, so TrackError returns
        /// before the row is stored. Details flattens the map, e.g. "Group=Api, Name=Load".
        /// </summary>
        public static void TrackError(
            Exception exc,
            string group,
            string name,
            Dictionary<string, string> extraAttachments = null)
        {
            var attachments = new Dictionary<string, string>
                              {
                                  {"Group", group},
                                  {"Name", name}
                              };
            if (extraAttachments != null)
            {
                foreach (var kvp in extraAttachments)
                {
                    attachments.Add(kvp.Key, kvp.Value);
                }
            }

            Crashes.TrackError(exc, attachments);

            App.Database.SaveEntityAsync(new AppDiagnosticsError
                                           {
                                               Type = "ERROR",
                                               Exception = exc.ToString(),
                                               AppErrorTime = DateTime.Now.ToUniversalTime(),
                                               AppStartTime = App.StartDateTime.ToUniversalTime(),
                                               CrashId = "",
                                               Details = string.Join(", ", attachments.Select(s => s.Key + "=" + s.Value).ToList())
                                           }).SafeFireAndForget(o => { Console.WriteLine(o); });
        }

        /// <summary>
        /// Saves a CRASH row only when the last session crashed and a report is returned, using the
        /// report's Id as CrashId and its stack trace as the exception text.
        /// </summary>
        public async Task SaveLastSessionCrash()
        {
            bool hasCrashed = await Crashes.HasCrashedInLastSessionAsync();
            if (hasCrashed)
            {
                ErrorReport errorReport = await Crashes.GetLastSessionCrashReportAsync();
                if (errorReport != null)
                {
                    await App.Database.SaveEntityAsync(new AppDiagnosticsError
                                                {
                                                    Type = "CRASH",
                                                    Exception = errorReport.StackTrace,
                                                    AppErrorTime = errorReport.AppErrorTime.DateTime,
                                                    AppStartTime = errorReport.AppStartTime.DateTime,
                                                    CrashId = errorReport.Id
                                                });
                }
            }
        }

        public async Task ClearOldCrashesAndErrors()
        {
            // Rows whose AppErrorTime lies more than 14 days before now are deleted.
            DateTime olderThan = DateTime.Now.AddDays(-14);
            await (await App.Database.Collection<AppDiagnosticsError>())
                  .Where(w => w.AppErrorTime < olderThan)
                  .DeleteAsync();
        }

        public async Task<List<AppDiagnosticsError>> GetErrors()
        {
            return await (await App.Database.Collection<AppDiagnosticsError>())
                         .OrderByDescending(o => o.AppErrorTime)
                         .ToListAsync();
        }

        /// <summary>
        /// Resets the counter to 0 after a crashed previous session, otherwise adds one; e.g. a
        /// stored 4 with no crash becomes 5. An analytics event records which branch ran.
        /// </summary>
        public async Task UpdateCrashFreeCounter()
        {
            if (CrashFreeCounterUpdated)
            {
                return;
            }

            bool hasCrashed = await Crashes.HasCrashedInLastSessionAsync();
            if (hasCrashed)
            {
                await appSettingsService.SetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter", 0);
                Analytics.TrackEvent("AppDiagnostics_UpdateCrashFreeCounter_Error");
            }
            else
            {
                int counter = await appSettingsService.GetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter", 0);
                await appSettingsService.SetIntValue("AppSetting_AppDiagnostics_CrashFreeCounter", ++counter);
                Analytics.TrackEvent("AppDiagnostics_UpdateCrashFreeCounter_Ok");
            }

            // Set only after the update succeeds, so if an await above throws the flag stays false
            // and a later call tries again.
            CrashFreeCounterUpdated = true;
        }
    }
}
