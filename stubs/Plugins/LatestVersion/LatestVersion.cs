// Stand-in for Plugin.LatestVersion: the store's latest version is what the host or a test sets (by default the installed one);
// opening the store is printed.
using System.Threading.Tasks;
using Plugin.LatestVersion.Abstractions;
using SelraRa.StandIns;

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        static StoreLatestVersion current;
        public static ILatestVersion Current => current ??= new StoreLatestVersion();
        /// <summary>The version the store offers; null means the installed one.</summary>
        public static string StoreVersion;

        sealed class StoreLatestVersion : ILatestVersion
        {
            public Task<string> GetLatestVersionNumber() => Task.FromResult(StoreVersion ?? PluginHost.VersionString);
            public Task OpenAppInStore() { PluginHost.Write("[store] open " + PluginHost.PackageName); return Task.CompletedTask; }
        }
    }
}

namespace Plugin.LatestVersion.Abstractions
{
    public interface ILatestVersion
    {
        Task<string> GetLatestVersionNumber();
        Task OpenAppInStore();
    }
}
