// Stand-in for Microsoft.AppCenter (+Analytics, Crashes): events and errors are written to the host's output;
// a crash of the last session is what the host recorded in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SelraRa.StandIns;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Microsoft.AppCenter.Crashes.Crashes.StartSession();
            Microsoft.AppCenter.Analytics.Analytics.Started |= services.Contains(typeof(Microsoft.AppCenter.Analytics.Analytics));
            PluginHost.Write("[appcenter] started " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>Whether AppCenter.Start was given Analytics; until then events are dropped, as the SDK does.</summary>
        internal static bool Started;

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (Started) PluginHost.Write("[analytics] " + name + (properties == null || properties.Count == 0 ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value))));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog
    {
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog { Text = text, FileName = fileName };
        public string Text { get; private set; }
        public string FileName { get; private set; }
    }

    public class ErrorReport
    {
        public string Id { get; set; }
        public DateTimeOffset AppStartTime { get; set; }
        public DateTimeOffset AppErrorTime { get; set; }
        public string StackTrace { get; set; }
    }

    public static class Crashes
    {
        /// <summary>The crash of the last session (one line each: id, start, error time; then the stack trace).</summary>
        static string CrashFile => Path.Combine(PluginHost.AppDataDirectory, "last-session-crash.txt");

        /// <summary>A crash of this session, reported by the next one.</summary>
        static string CurrentCrashFile => Path.Combine(PluginHost.AppDataDirectory, "session-crash.txt");

        /// <summary>What the SDK does when it starts: the crash the previous session recorded becomes the last session's.</summary>
        internal static void StartSession()
        {
            if (File.Exists(CrashFile)) File.Delete(CrashFile);
            if (File.Exists(CurrentCrashFile)) File.Move(CurrentCrashFile, CrashFile);
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments) =>
            PluginHost.Write("[crashes] " + exception.GetType().Name + ": " + exception.Message);

        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(File.Exists(CrashFile));

        public static Task<ErrorReport> GetLastSessionCrashReportAsync()
        {
            if (!File.Exists(CrashFile)) return Task.FromResult<ErrorReport>(null);
            var lines = File.ReadAllLines(CrashFile);
            return Task.FromResult(new ErrorReport
            {
                Id = lines[0],
                AppStartTime = DateTimeOffset.Parse(lines[1]),
                AppErrorTime = DateTimeOffset.Parse(lines[2]),
                StackTrace = string.Join("\n", lines.Skip(3))
            });
        }

        /// <summary>What the crash handler does when the app dies: the next start reports it.</summary>
        public static void RecordCrash(Exception exception, DateTimeOffset appStartTime)
        {
            Directory.CreateDirectory(PluginHost.AppDataDirectory);
            File.WriteAllText(CurrentCrashFile, string.Join("\n", Guid.NewGuid().ToString(), appStartTime.ToString("o"), DateTimeOffset.Now.ToString("o"), exception.ToString()));
        }
    }
}
