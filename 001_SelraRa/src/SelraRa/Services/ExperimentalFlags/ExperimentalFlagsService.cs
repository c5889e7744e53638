/*
 * Reads and writes on/off experimental feature flags kept in Xamarin.Essentials Preferences under
 * "EXPERIMENTALFLAG-" plus the flag's name, with off as the default. The listing methods walk the
 * values of the ExperimentalFlags enum, so a value stored under a name that is not an enum member
 * is never reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace SelraRa.Services.ExperimentalFlags
{
    public partial class ExperimentalFlagsService : IExperimentalFlagsService
    {
        /// <summary>
        /// Sorted by name, so [("Beta", true), ("Alpha", false)] comes back with Alpha first.
        /// </summary>
        public List<(string, bool)> GetAllExperimentalFlagsWithStatus()
        {
            List<(string, bool)> result = new List<(string, bool)>();
            var flags = Enum.GetValues(typeof(ExperimentalFlags));

            foreach (ExperimentalFlags flag in flags)
            {
                bool status = GetExperimentalFlagStatus(flag);
                result.Add((flag.ToString(), status));
            }

            result = result.OrderBy(o => o.Item1).ToList();

            return result;
        }

        /// <summary>
        /// Takes a plain string, so the name must equal the enum member's ToString for the getters
        /// to find it.
        /// </summary>
        public void SetExperimentalFlagStatus(string name, bool status)
        {
            Preferences.Set("EXPERIMENTALFLAG-" + name, status);
        }

        public static bool GetExperimentalFlagStatus(ExperimentalFlags flag)
        {
            return Preferences.Get($"EXPERIMENTALFLAG-{flag}", false);
        }
        
        /// <summary>
        /// Not sorted: flags appear in enum order, one "Name: Yes" or "Name: No" line each, joined
        /// by newlines.
        /// </summary>
        public string GetAppInfoExperimentalFlagsStatus()
        {
            List<string> result = new List<string>();
            var flags = Enum.GetValues(typeof(ExperimentalFlags));

            foreach (ExperimentalFlags flag in flags)
            {
                bool status = GetExperimentalFlagStatus(flag);
                result.Add(flag + ": " + (status ? "Yes" : "No"));
            }

            return string.Join("\n", result);
        }
    }
}
