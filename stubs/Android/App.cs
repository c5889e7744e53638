// Stand-in for Android.App and AndroidX/Material: the application and activity lifecycle the host drives.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
        public string DataHost { get; set; }
        public string[] DataHosts { get; set; }
        public string DataPathPrefix { get; set; }
        public bool AutoVerify { get; set; }
    }

    public class Application : Context
    {
        static Application current;
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { current = this; }
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { current = this; }

        public static Context Context => current;
        internal static Application Current => current;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Remove(callback);
        internal IEnumerable<IActivityLifecycleCallbacks> Callbacks => callbacks.ToArray();

        /// <summary>What Android does when the process starts (the host calls it).</summary>
        public void DispatchCreate() => OnCreate();
        public void DispatchTerminate() => OnTerminate();

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : Context
    {
        public Activity() { Window = new Android.Views.Window(this); }

        public Intent Intent { get; set; } = new Intent(Intent.ActionMain);
        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
        public Android.Views.Window Window { get; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }

        IEnumerable<Application.IActivityLifecycleCallbacks> Callbacks => Application.Current?.Callbacks ?? new Application.IActivityLifecycleCallbacks[0];

        // What Android does to an activity (the host calls these).
        public void DispatchCreate(Bundle savedInstanceState)
        {
            // Here the registered lifecycle callbacks run only after the whole OnCreate override
            // has returned, and skipping base.OnCreate changes nothing. In Android, the base
            // onCreate is what notifies the callbacks, so they run in the middle of the override,
            // and an activity that does not call it throws SuperNotCalledException. DispatchStart,
            // DispatchResume, DispatchPause, DispatchStop and DispatchDestroy follow the same
            // order.
            OnCreate(savedInstanceState);
            foreach (var c in Callbacks) c.OnActivityCreated(this, savedInstanceState);
        }

        public void DispatchStart()
        {
            OnStart();
            foreach (var c in Callbacks) c.OnActivityStarted(this);
        }

        public void DispatchResume()
        {
            OnResume();
            foreach (var c in Callbacks) c.OnActivityResumed(this);
        }

        public void DispatchPause()
        {
            OnPause();
            foreach (var c in Callbacks) c.OnActivityPaused(this);
        }

        public void DispatchStop()
        {
            OnStop();
            foreach (var c in Callbacks) c.OnActivityStopped(this);
        }

        public void DispatchDestroy()
        {
            OnDestroy();
            foreach (var c in Callbacks) c.OnActivityDestroyed(this);
        }

        public void DispatchNewIntent(Intent intent)
        {
            // This stub replaces Intent before OnNewIntent runs. Android leaves getIntent() on the
            // original launch intent unless the activity calls setIntent itself.
            Intent = intent;
            OnNewIntent(intent);
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// The id is always read as a color resource and wrapped in a ColorDrawable. The library
        /// loads whatever drawable resource the id names.
        /// </summary>
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) =>
            new Android.Graphics.Drawables.ColorDrawable(context.Resources.GetColor(id));
    }
}

namespace AndroidX.Core.App
{
    public class NotificationManagerCompat : Java.Lang.Object
    {
        /// <summary>Whether the user allows the app's notifications in the system settings (the host's switch).</summary>
        public static bool NotificationsEnabled = true;

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        /// <summary>
        /// Each call returns the one static switch, shared by every instance From makes. The
        /// library asks the system for this app's notification setting.
        /// </summary>
        public bool AreNotificationsEnabled() => NotificationsEnabled;
    }
}

namespace AndroidX.Preference
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => new EssentialsPreferences();

        /// <summary>The default shared preferences are the ones Xamarin.Essentials keeps.</summary>
        sealed class EssentialsPreferences : ISharedPreferences
        {
            public bool GetBoolean(string key, bool defValue) => Xamarin.Essentials.Preferences.Get(key, defValue);
            public string GetString(string key, string defValue) => Xamarin.Essentials.Preferences.Get(key, defValue);
        }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : global::Android.Views.ViewGroup
    {
        IOnNavigationItemReselectedListener reselected;

        public BottomNavigationView(Context context) : base(context) { }

        public void SetOnNavigationItemReselectedListener(IOnNavigationItemReselectedListener listener) => reselected = listener;

        /// <summary>A tap on the tab that is already selected.</summary>
        public void Reselect(global::Android.Views.IMenuItem item) => reselected?.OnNavigationItemReselected(item);

        public interface IOnNavigationItemReselectedListener
        {
            void OnNavigationItemReselected(global::Android.Views.IMenuItem item);
        }
    }
}
