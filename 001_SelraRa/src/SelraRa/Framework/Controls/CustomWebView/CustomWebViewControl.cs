/*
 * Extends the Xamarin.Forms WebView with events that a host subscribes to, each paired with a
 * public method that invokes it. Code holding the control can use these methods to ask for a
 * startup script and a user agent string, and to report link clicks, navigation start and finish,
 * and scroll offsets.
 */
using System;
using Xamarin.Forms;

namespace SelraRa.Framework.Controls.CustomWebView
{
    public class CustomWebViewControl : WebView
    {
        public delegate string GetUserScriptToEvaluateAtStartEventHandler();
        public event GetUserScriptToEvaluateAtStartEventHandler GetUserScriptToEvaluateAtStartEvent;

        public string GetUserScriptToEvaluateAtStart()
        {
            // Returns null when nothing is subscribed; with several subscribers only the last
            // handler's string comes back.
            return GetUserScriptToEvaluateAtStartEvent?.Invoke();
        }

        public delegate string GetUserAgentEventHandler();
        public event GetUserAgentEventHandler GetUserAgentEvent;

        public string GetUserAgent()
        {
            return GetUserAgentEvent?.Invoke();
        }

        public delegate bool LinkClickedEventHandler(string url);
        public event LinkClickedEventHandler LinkClickedEvent;

        public bool RaiseLinkClickedEvent(string url)
        {
            // With no subscriber the result defaults to true, so only a handler returning false
            // makes this method return false.
            return LinkClickedEvent?.Invoke(url) ?? true;
        }

       public event EventHandler StartedNavigatingEvent;

        public void RaiseStartedNavigatingEvent()
        {
            StartedNavigatingEvent?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler FinishedNavigatingEvent;

        public void RaiseFinishedNavigatingEvent()
        {
            FinishedNavigatingEvent?.Invoke(this, EventArgs.Empty);
        }

        public delegate void ScrolledEventHandler(int offset);
        public event ScrolledEventHandler ScrolledEvent;
        
        public void RaiseScrolledEvent(int offset)
        {
            ScrolledEvent?.Invoke(offset);
        }
    }
}
