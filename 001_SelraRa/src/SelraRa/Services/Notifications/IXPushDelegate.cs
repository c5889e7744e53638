/*
 * Declares a push-messaging bridge: events and tags with optional values, opening an inbox, and
 * setters for subscription, external id and user. It also gives device info as string pairs, a
 * push list paged by offset and limit that returns nothing, a subscription read-back, and marking
 * a message read.
 */
using System.Collections.Generic;

namespace SelraRa.Services.Notifications
{
    public interface IXPushDelegate
    {
        void HitEvent(string eventName);
        void HitEvent(string eventName, string eventValue);
        void HitTag(string tagName);
        void HitTag(string tagName, string tagValue);
        void OpenInbox();
        void SetSubscription(bool sub);
        void SetExternalId(string ext);
        void SetUser(string user);
        IDictionary<string, string> GetDeviceInfo();
        void GetPushList(uint offset, uint limit);
        bool GetSubscription();
        void MarkPushAsRead(string messageId);
    }
}
