/*
 * Sets up app-wide services when the process starts and acts as the listener for the push
 * library's callbacks. OnCreate registers itself for activity lifecycle callbacks, starts App
 * Center with Crashes and, when the stored consent key is true, Analytics, and builds the push
 * connector unless consent is stored as false. The lifecycle callbacks keep CrossCurrentActivity
 * pointed at the activity that was last created, started or resumed. PushListReceived turns valid
 * inbox messages into NotificationsNewsItem objects and hands them to INotificationsService.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using SelraRa.Infrastructure.Configuration;
using SelraRa.Services.AppDiagnostics;
using SelraRa.Services.Notifications;
using Java.Lang.Ref;
using IE.Imobile.Extremepush;
using IE.Imobile.Extremepush.Api.Model;
using Android.Content;
using SelraRa.Models.Notifications;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using Plugin.CurrentActivity;
using AndroidX.Preference;
using SelraRa.Services.Consents;
using Xamarin.Forms;

namespace SelraRa.Droid.FenraTec
{
    //You can specify additional application information in this attribute
    [Application(Debuggable = false)]
    public class MainApplication : Android.App.Application, Android.App.Application.IActivityLifecycleCallbacks, IMessageResponseListener, IInboxBadgeUpdateListener, IPushListListener
    {
        /// <summary>
        /// Xamarin Forms Binding Constructor
        /// </summary>
        /// <param name="handle">Handle.</param>
        /// <param name="transer">Transer.</param>
        public MainApplication(System.IntPtr handle, JniHandleOwnership transer)
            : base(handle, transer)
        {
        }

        /// <summary>
        /// Each part is logged only when it is not null.
        /// </summary>
        public void MessageResponseReceived(IE.Imobile.Extremepush.Api.Model.Message p0, IDictionary<string, string> p1, WeakReference p2)
        {
            if (p0 != null)
            {
                Log.Debug("MessageResponseReceived", p0.ToJson());
            }
            if (p1 != null)
            {
                foreach (var item in p1)
                {
                    Log.Debug("MessageResponseReceived", item.Key + " - " + item.Value);
                }
            }
        }

        public void InboxBadgeUpdated(int i, WeakReference activityHolder)
        {
            Log.Debug("Inbox Badge is : ", i.ToString() ?? "");
        }

        /// <summary>
        /// A message is kept only if it has a non-empty Id and Text and a "u" data entry, which
        /// becomes the Url; a null Title becomes "". A message with Id "a", Text "b" and no "u" is
        /// skipped.
        /// </summary>
        public void PushListReceived(IList<IE.Imobile.Extremepush.Api.Model.Message> pushList, WeakReference uiReference)
        {
            try
            {
                List<NotificationsNewsItem> notificationsNewsItems = new List<NotificationsNewsItem>();
                foreach (var message in pushList)
                {
                    if (!string.IsNullOrEmpty(message.Id) && !string.IsNullOrEmpty(message.Text) && message.Data.Contains("u"))
                    {
                        notificationsNewsItems.Add(new NotificationsNewsItem { Id = message.Id, Title = message.Title ?? "", Description = message.Text, Url = message.Data["u"].ToString() });
                    }
                }
                // The list, possibly empty, is passed on without awaiting, and an asynchronous
                // failure is reported through the error callback.
                Utils.SafeFireAndForget(DependencyService.Resolve<INotificationsService>().AddNotificationsNews(notificationsNewsItems), exc => {
                    AppDiagnosticsService.TrackError(exc, "PushListCallback", "App_PushNotifications");
                });
            }
            catch (System.Exception exc)
            {
                // Exceptions thrown while building the list are tracked under the same tags as
                // asynchronous failures.
                AppDiagnosticsService.TrackError(exc, "PushListCallback", "App_PushNotifications");
            }
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Setup Activity Callbacks
            RegisterActivityLifecycleCallbacks(this);

            // Plugin Setup
            CrossCurrentActivity.Current.Init(this);

            // See if the user has opted into the analytics drop down. Currently the only way to determine if a first time user has consented is if the key exists. Key itself is either 1 or 0.
            bool userConsentAnalyticsFlag = PreferenceManager.GetDefaultSharedPreferences(this).GetBoolean("ONETRUST_C0003", true);

            // Setup Crash Reporting
            List<System.Type> appCenterList = new List<System.Type>();
            // Crash reporting starts whether or not the user has consented.
            appCenterList.Add(typeof(Crashes));
            // analytics only once the user has answered (the key exists) and opted in
            if (PreferenceManager.GetDefaultSharedPreferences(this).GetBoolean("ONETRUST_C0003", false))
            {
                // Here the key defaults to false, while the flag above defaults to true: with no
                // stored key, the push connector starts but Analytics does not.
                appCenterList.Add(typeof(Analytics));
            }
            if(appCenterList.Count > 0)
            {
                // Chooses the live or test App Center secret and starts every service collected
                // above.
                AppCenter.Start(AppConfiguration.GetLiveOrTestKey("YOUR_APPCENTER_SECRET", "YOUR_APPCENTER_SECRET_DEBUG"), appCenterList.ToArray());
            }

            // The connector routes message-response, inbox-badge and push-list callbacks to this
            // class, with notification badges turned off.
            if (userConsentAnalyticsFlag)
            {
                // only init the push analytics if user has opted in to consent collection
                new PushConnector.Builder(AppConfiguration.GetLiveOrTestKey("YOUR_XTREMEPUSH_APP_KEY", "YOUR_XTREMEPUSH_APP_KEY_DEBUG"), "YOUR_FCM_SENDER_ID")
                .SetNotificationBadge(false)
                .SetMessageResponseListener(this)
                .SetInboxBadgeUpdateListener(this)
                .SetPushListListener(this)
                .Create(this);
            }
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            // Stops this instance from receiving activity lifecycle callbacks.
            UnregisterActivityLifecycleCallbacks(this);
        }

        // IActivityLifecycleCallbacks
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            // Created, started and resumed all set the current activity, so it follows whichever
            // activity came to the front last; paused, stopped and destroyed leave it unchanged.
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
