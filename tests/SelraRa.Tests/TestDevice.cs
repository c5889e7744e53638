using System;
using System.Collections.Generic;
using System.IO;
using SelraRa.StandIns;

namespace SelraRa.Tests
{
    /// <summary>A fresh data folder and device facts for one test; collects what the device would show.</summary>
    public sealed class TestDevice : IDisposable
    {
        public readonly List<string> Output = new List<string>();
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "selrara-test-" + Guid.NewGuid().ToString("N"));

        public TestDevice()
        {
            Directory.CreateDirectory(DataFolder);
            PluginHost.AppDataDirectory = DataFolder;
            PluginHost.Output = line => { lock (Output) Output.Add(line); };
        }

        public void Dispose()
        {
            PluginHost.Output = null;
        }
    }
}
