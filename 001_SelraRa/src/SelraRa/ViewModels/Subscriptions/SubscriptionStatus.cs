/*
 * Keeps a bindable snapshot of subscription state in one shared static instance, Current. The
 * constructor seeds SubscriptionEnabled from a stored preference that defaults to false.
 * RefreshStatus later copies the static values from SubscriptionService.
 */
using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using SelraRa.Services.Subscriptions;

namespace SelraRa.ViewModels.Subscriptions
{
    public class SubscriptionStatus : BaseViewModel 
    {
        /// <summary>
        /// Built by the static initializer before the type is first used, which is when the
        /// preference is read.
        /// </summary>
        public static SubscriptionStatus Current = new SubscriptionStatus();

        private bool subscriptionEnabled;
        private bool isLoggedIn;
        private bool isLoggedInOrAndroid;

        public SubscriptionStatus()
        {
            this.SubscriptionEnabled = Preferences.Get("AppSetting_Subscriptions_Enabled", false);
        }

        public bool SubscriptionEnabled 
        {
            get => this.subscriptionEnabled;
            set => SetProperty(ref this.subscriptionEnabled, value);
        }

        public bool IsLoggedIn 
        {
            get => this.isLoggedIn;
            set => SetProperty(ref this.isLoggedIn, value);
        }

        public bool IsLoggedInOrAndroid 
        {
            get => this.isLoggedInOrAndroid;
            set => SetProperty(ref this.isLoggedInOrAndroid, value);
        }

        public void RefreshStatus() 
        {
            this.SubscriptionEnabled = SubscriptionService.SubscriptionEnabled;
            // When subscriptions are off, the login flags keep their last values. Example: on
            // Android while logged out, IsLoggedIn becomes false and IsLoggedInOrAndroid becomes
            // true.
            if (!SubscriptionService.SubscriptionEnabled) return;
            this.IsLoggedIn = SubscriptionService.IsLoggedIn;
            this.IsLoggedInOrAndroid = Device.RuntimePlatform == Device.Android || SubscriptionService.IsLoggedIn;
        }
    }
}
