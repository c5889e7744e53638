/*
 * Forwards shared-code push requests to the static MPushConnector of the push SDK and is
 * registered with the Xamarin.Forms DependencyService. Each method is a single call. The
 * single-argument event and tag overloads send an empty string as the value, and calls that need
 * an Android context pass either the current activity or the application context from
 * CrossCurrentActivity.
 */
using System.Collections.Generic;
using Android.Content;
using SelraRa.Services.Notifications;
using static IE.Imobile.Extremepush.PushConnector;
using JavaObject = Java.Lang.Object;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(SelraRa.Droid.Infrastructure.PushNotifications.XPushDelegate))]

namespace SelraRa.Droid.Infrastructure.PushNotifications
{
    public class XPushDelegate : JavaObject, IXPushDelegate
    {
        public void HitEvent(string eventName)
        {
            MPushConnector.HitEvent(eventName, "");
        }

        public void HitEvent(string eventName, string eventValue)
        {
            MPushConnector.HitEvent(eventName, eventValue);
        }

        public void HitTag(string tagName)
        {
            MPushConnector.HitTag(tagName, "");
        }

        public void HitTag(string tagName, string tagValue)
        {
            MPushConnector.HitTag(tagName, tagValue);
        }

        public void OpenInbox()
        {
            var act = CrossCurrentActivity.Current.Activity;
            MPushConnector.OpenInbox(act);
        }

        public void SetSubscription(bool sub)
        {
            MPushConnector.SetSubscription(sub);
        }

        public void SetExternalId(string ext)
        {
            MPushConnector.SetExternalId(CrossCurrentActivity.Current.Activity, ext);
        }

        public void SetUser(string user)
        {
            MPushConnector.SetUser(user);
        }

        public IDictionary<string, string> GetDeviceInfo()
        {
            // The null-conditional makes this return null instead of throwing when MPushConnector
            // is null, and the current activity is passed as the context.
            return MPushConnector?.GetDeviceInfo(CrossCurrentActivity.Current.Activity);
        }

        public void GetPushList(uint offset, uint limit)
        {
            MPushConnector.GetPushlist(CrossCurrentActivity.Current.AppContext, (int)offset, (int)limit);
        }

        public bool GetSubscription()
        {
            // The SDK reports the subscription state as a string, and only exactly "1" counts as
            // subscribed. Any other value, including different casing or surrounding whitespace,
            // yields false.
            return MPushConnector.GetSubscription(CrossCurrentActivity.Current.AppContext).Equals("1");
        }

        public void MarkPushAsRead(string messageId)
        {
            MPushConnector.MarkPushAsRead(messageId);
        }
    }
}
