// The Android host stand-in: the program a person starts (dotnet run --project stubs/Host).
using System;
using SelraRa.StandIns;

namespace SelraRa.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new DeviceOptions();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--tablet": options.Tablet = true; break;
                    case "--package": options.PackageName = args[++i]; break;
                    case "--store-version": options.StoreVersion = args[++i]; break;
                    case "--version": options.InstalledVersion = args[++i]; break;
                    case "--data": options.DataFolder = args[++i]; break;
                    case "--offline": options.Online = false; break;
                    case "--server": options.ServerUrl = args[++i]; break;
                    default:
                        Console.Error.WriteLine("usage: SelraRa.Host [--tablet] [--package NAME] [--store-version X] [--version X] [--data DIR] [--offline] [--server URL]");
                        return 2;
                }
            }

            var output = new object();
            PluginHost.Output = line => { lock (output) Console.WriteLine(line); };
            using (var device = new AndroidDevice(options))
            {
                device.Start();
                var commands = new Commands(device);
                device.Settle();
                Console.WriteLine($"SelraRa started ({options.PackageName}, {(options.Tablet ? "tablet" : "phone")}), server {device.ServerUrl}, data {PluginHost.AppDataDirectory}");
                Console.WriteLine(Commands.Help);
                Prompt(output);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase)) break;
                    try
                    {
                        var result = commands.Execute(line);
                        if (result != null) lock (output) Console.WriteLine(result);
                    }
                    catch (CommandException e)
                    {
                        lock (output) Console.WriteLine("! " + e.Message);
                    }
                    Prompt(output);
                }
            }
            return 0;
        }

        /// <summary>The line that says the last command is done and the next can be typed.</summary>
        static void Prompt(object output)
        {
            lock (output) Console.WriteLine(">");
        }
    }
}
