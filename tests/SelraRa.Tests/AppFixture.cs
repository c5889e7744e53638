using System;
using System.Collections.Generic;
using System.IO;
using SelraRa.Host;
using SelraRa.StandIns;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>One app in this process, started through MainActivity against the in-process stand-in server, in a fresh data folder.</summary>
    public sealed class AppFixture : IDisposable
    {
        public readonly List<string> Output = new List<string>();
        public readonly AndroidDevice Device;

        public AppFixture()
        {
            PluginHost.Output = line => { lock (Output) Output.Add(line); };
            Device = new AndroidDevice(new DeviceOptions { DataFolder = Path.Combine(Path.GetTempPath(), "selrara-test-" + Guid.NewGuid().ToString("N")) });
            Device.Start();
            // the first start has loaded the manifest once its subscription settings are in force
            for (int i = 0; i < 100 && SelraRa.Services.Subscriptions.SubscriptionService.SubscriptionVisits == 0; i++) System.Threading.Thread.Sleep(200);
            Device.Settle();
        }

        public void Dispose() => Device.Dispose();
    }

    /// <summary>
    /// Test classes in the "app" collection share one AppFixture, and xUnit runs them one after
    /// another, never in parallel.
    /// </summary>
    [CollectionDefinition("app")]
    public sealed class AppCollection : ICollectionFixture<AppFixture> { }
}
