using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace SelraRa.Tests
{
    /// <summary>The app as a person runs it: the host program, fed typed commands; its own data folder and a stand-in server in this process.</summary>
    public sealed class HostSession : IDisposable
    {
        /// <summary>
        /// The shared server is created when a session first needs it and is then used by all
        /// sessions; tests that change server data use their own copy instead.
        /// </summary>
        static readonly Lazy<StandInServer.StandInServer> sharedServer = new Lazy<StandInServer.StandInServer>(() => new StandInServer.StandInServer());

        readonly Process process;
        readonly List<string> lines = new List<string>();
        readonly object locker = new object();
        /// <summary>
        /// Counts the "&gt;" prompt lines seen so far; it is read and written only while holding
        /// locker.
        /// </summary>
        int prompts;

        public string DataFolder { get; }
        public StandInServer.StandInServer Server => sharedServer.Value;

        public HostSession(string arguments = "", string dataFolder = null, string serverUrl = null)
        {
            // Without a data folder, each session gets a new empty one; passing a folder lets a
            // test restart the app over the state an earlier session left.
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "selrara-host-" + Guid.NewGuid().ToString("N"));
            var host = Path.Combine(AppContext.BaseDirectory, "SelraRa.Host.dll");
            // The extra arguments go last, for example "--version 0.9.0"; the host and data paths
            // are quoted, but the server URL is not.
            var start = new ProcessStartInfo("dotnet", $"\"{host}\" --data \"{DataFolder}\" --server {serverUrl ?? Server.BaseUrl} {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8
            };
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) =>
            {
                if (e.Data == null) return;
                lock (locker)
                {
                    if (e.Data == ">") prompts++;
                    else lines.Add(e.Data);
                    // Wakes WaitForPrompt as soon as a line or a prompt arrives.
                    Monitor.PulseAll(locker);
                }
            };
            // Error lines go into the same list with a prefix, but they do not pulse the lock; the
            // waiter picks them up within its 200 ms timeout.
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (locker) lines.Add("stderr: " + e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // The constructor returns only after the host has printed its first prompt and is
            // ready for commands.
            WaitForPrompt(1);
        }

        /// <summary>A copy of the stand-in server's data that a test may change.</summary>
        public static string CopyOfServerData()
        {
            var from = Path.Combine(AppContext.BaseDirectory, "data");
            var to = Path.Combine(Path.GetTempPath(), "selrara-server-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Keeping the relative path preserves subfolders such as ie/ie_manifest.json in
                // the copy.
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return to;
        }

        /// <summary>Raises one of the brand manifest's numbers (reconsentNumber, reloginNumber) from 1 to 2 in a new manifest version.</summary>
        public static void RaiseManifestNumber(string data, string name)
        {
            // These are plain text replacements, so they match only the exact spacing shown; if
            // the text is missing, the file is written back unchanged without any error.
            foreach (var (file, from, to) in new[] { ("ie/ie_manifest.json", $"\"{name}\": 1", $"\"{name}\": 2"), ("ie/ie_manifest.json", "\"version\": 3", "\"version\": 5"), ("ie/ie_manifest_version.json", "3", "5") })
                File.WriteAllText(Path.Combine(data, file), File.ReadAllText(Path.Combine(data, file)).Replace(from, to));
        }

        /// <summary>A host whose first start is past the consent banner and shows the first section's stories.</summary>
        public static HostSession Started(string arguments = "", string serverUrl = null)
        {
            var host = new HostSession(arguments, serverUrl: serverUrl);
            host.WaitForScreen("Accept all");
            host.Type("tap Accept all");
            host.WaitForScreen("City council approves new cycle lanes");
            return host;
        }

        /// <summary>
        /// Counts the request entries ending in a space and the path, locking the server's shared
        /// list while it counts.
        /// </summary>
        public int Requests(string path) { lock (Server.Requests) return Server.Requests.Count(r => r.EndsWith(" " + path)); }

        /// <summary>Everything the host printed so far.</summary>
        public string Log { get { lock (locker) return string.Join("\n", lines); } }

        void WaitForPrompt(int count)
        {
            // Allows 90 seconds before giving up.
            var until = DateTime.UtcNow.AddSeconds(90);
            lock (locker)
                while (prompts < count)
                {
                    if (process.HasExited) throw new Exception("the host stopped:\n" + string.Join("\n", lines));
                    if (DateTime.UtcNow > until) throw new TimeoutException("no prompt from the host:\n" + string.Join("\n", lines));
                    // Waiting releases the lock and wakes at least every 200 ms, so the exit and
                    // deadline checks run even when no output arrives.
                    Monitor.Wait(locker, 200);
                }
        }

        /// <summary>Types one command and returns what it printed.</summary>
        public string Type(string command)
        {
            int before, expected;
            // The line count and the expected prompt count are read before the command is written,
            // so any output that follows the write falls after "before".
            lock (locker) { before = lines.Count; expected = prompts + 1; }
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            WaitForPrompt(expected);
            // Returns only the lines printed after the command was typed; the ">" prompt itself is
            // never stored.
            lock (locker) return string.Join("\n", lines.Skip(before));
        }

        public string Screen() => Type("screen");

        /// <summary>Shows the screen until it contains <paramref name="text"/>.</summary>
        public string WaitForScreen(string text, int seconds = 20)
        {
            string screen = null;
            var until = DateTime.UtcNow.AddSeconds(seconds);
            // Each check issues its own "screen" command, with 250 ms between checks; if the time
            // runs out, the last screen and the whole log go into the exception.
            while (DateTime.UtcNow < until)
            {
                screen = Screen();
                if (screen.Contains(text)) return screen;
                Thread.Sleep(250);
            }
            throw new Exception($"\"{text}\" never showed; last screen:\n{screen}\nlog:\n{Log}");
        }

        public void Dispose()
        {
            try
            {
                // The host is asked to quit; if it has not exited after 5 s, it is killed together
                // with its child processes. Errors from a pipe that has already closed are
                // ignored.
                if (!process.HasExited)
                {
                    process.StandardInput.WriteLine("quit");
                    if (!process.WaitForExit(5000)) process.Kill(true);
                }
            }
            catch (Exception) { }
            process.Dispose();
        }
    }
}
