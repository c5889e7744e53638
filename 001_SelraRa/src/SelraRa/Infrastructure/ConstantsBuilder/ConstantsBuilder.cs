/*
 * Chooses the app's constants set by installed package name on the first read of AppConstants and
 * caches it.
 */
using MvvmHelpers.Interfaces;
using System;
using Xamarin.Essentials;

namespace SelraRa.Infrastructure.ConstantsBuilder
{
	public static class ConstantsBuilder
	{
        private static IAppConstants appConstants;
        public static IAppConstants AppConstants
        {
            get
            {
                if (appConstants == null) {
                    // Example: a package named ie.vallevo.app gets the ValleVo set, and any other
                    // name gets FenraTec.
                    if (AppInfo.PackageName.StartsWith("ie.vallevo.")) { appConstants = new AppValleVoConstants(); }
                    else { appConstants = new AppFenraTecConstants(); };
                }

                return appConstants;
            }
        }
    }
}
