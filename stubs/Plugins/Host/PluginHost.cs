// Stand-in seam: where the plug-in stand-ins send what the device would show (launched URLs, shares, e-mails,
// toasts, store requests, log lines) and where the host sets the device facts. Not part of any real plug-in.
using System;
using System.IO;

namespace SelraRa.StandIns
{
    public static class PluginHost
    {
        /// <summary>Each line the device would show or log; the host prints them, tests read them.</summary>
        public static Action<string> Output = line => Console.WriteLine(line);

        public static string AppDataDirectory = Path.Combine(Path.GetTempPath(), "selrara-data");
        public static string PackageName = "ie.fenratec.app";
        public static string AppName = "SelraRa";
        public static string VersionString = "1.0.0";
        public static string BuildString = "1";
        public static bool Tablet;
        public static bool Online = true;

        public static void Write(string line) => Output?.Invoke(line);
    }
}
