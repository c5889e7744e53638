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

        /// <summary>The device's hosts file: web site hosts the host points at this machine (host name to base URL).</summary>
        public static readonly System.Collections.Generic.Dictionary<string, string> HostAliases = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The address a request for <paramref name="url"/> goes to, after the hosts file.</summary>
        public static string MapUrl(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !HostAliases.TryGetValue(uri.Host, out var target)) return url;
            return target.TrimEnd('/') + uri.PathAndQuery;
        }

        public static void Write(string line) => Output?.Invoke(line);
    }
}
