/*
 * Reports whether test mode is on, reading the App_TestConfiguration preference and treating an
 * unset preference as false, so a fresh install counts as live.
 */
using SelraRa.Infrastructure;
using Xamarin.Essentials;
using static SelraRa.Infrastructure.Configuration.AppConfiguration;

namespace SelraRa.Infrastructure.Configuration
{
    public static class AppConfiguration
    {
        /// <summary>
        /// Example: with the preference never set, this returns liveKey.
        /// </summary>
        public static string GetLiveOrTestKey(string liveKey, string testKey)
        {
            if (Preferences.Get(Constants.App_TestConfiguration, false))
            {
                return testKey;
            } else
            {
                return liveKey;
            }
        }

        public static bool IsLive()
        {
            return !Preferences.Get(Constants.App_TestConfiguration, false);
        }

        public static bool IsTest()
        {
            return Preferences.Get(Constants.App_TestConfiguration, false);
        }
    }
}
