// Stand-in for Xamarin.Forms: DependencyService, MessagingCenter, Device, Command and animations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly object locker = new object();
        static readonly Dictionary<Type, Type> registered = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        static readonly List<Type> scanned = new List<Type>();
        static bool assembliesScanned;

        public static void Register<T>() where T : class => Register<T, T>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (locker)
            {
                registered[typeof(T)] = typeof(TImpl);
                instances.Remove(typeof(T));
            }
        }

        public static T Resolve<T>(DependencyFetchTarget fallbackFetchTarget = DependencyFetchTarget.GlobalInstance) where T : class => Get<T>(fallbackFetchTarget);

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            Type impl;
            lock (locker)
            {
                ScanAssemblies();
                if (!registered.TryGetValue(typeof(T), out impl))
                {
                    impl = scanned.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                    if (impl == null) return null;
                    registered[typeof(T)] = impl;
                }
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && instances.TryGetValue(typeof(T), out var existing)) return (T)existing;
            }
            var created = (T)Activator.CreateInstance(impl);
            if (fetchTarget == DependencyFetchTarget.NewInstance) return created;
            lock (locker)
            {
                if (instances.TryGetValue(typeof(T), out var raced)) return (T)raced;
                instances[typeof(T)] = created;
            }
            return created;
        }

        static void ScanAssemblies()
        {
            if (assembliesScanned) return;
            assembliesScanned = true;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var attr in assembly.GetCustomAttributes<DependencyAttribute>())
                    scanned.Add(attr.Implementor);
        }
    }

    public static class MessagingCenter
    {
        static readonly List<(WeakReference subscriber, string message, Type sender, Type args, Action<object, object> callback, object source)> subscriptions =
            new List<(WeakReference, string, Type, Type, Action<object, object>, object)>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class => Deliver(typeof(TSender), typeof(TArgs), message, sender, args);
        public static void Send<TSender>(TSender sender, string message) where TSender : class => Deliver(typeof(TSender), null, message, sender, null);

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
        {
            lock (subscriptions) subscriptions.Add((new WeakReference(subscriber), message, typeof(TSender), typeof(TArgs), (s, a) => callback((TSender)s, (TArgs)a), source));
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
        {
            lock (subscriptions) subscriptions.Add((new WeakReference(subscriber), message, typeof(TSender), null, (s, a) => callback((TSender)s), source));
        }

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), typeof(TArgs));
        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), null);

        static void Remove(object subscriber, string message, Type sender, Type args)
        {
            lock (subscriptions) subscriptions.RemoveAll(s => s.subscriber.Target == subscriber && s.message == message && s.sender == sender && s.args == args);
        }

        static void Deliver(Type sender, Type args, string message, object senderObj, object argsObj)
        {
            List<Action<object, object>> targets;
            lock (subscriptions)
                targets = subscriptions.Where(s => s.subscriber.IsAlive && s.message == message && s.sender.IsAssignableFrom(sender) && s.args == args && (s.source == null || s.source == senderObj))
                    .Select(s => s.callback).ToList();
            foreach (var t in targets) t(senderObj, argsObj);
        }
    }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";

        public static string RuntimePlatform { get; internal set; } = Android;
        public static TargetIdiom Idiom { get; internal set; } = TargetIdiom.Phone;
        /// <summary>
        /// This is always LeftToRight here, whereas in Xamarin.Forms the platform supplies it from
        /// the device.
        /// </summary>
        public static FlowDirection FlowDirection => FlowDirection.LeftToRight;

        /// <summary>The UI thread's context, set by the platform when it starts the app; without one, work runs where it is called.</summary>
        internal static SynchronizationContext MainContext;
        internal static int MainThreadId = -1;

        public static bool IsInvokeRequired => MainContext != null && Thread.CurrentThread.ManagedThreadId != MainThreadId;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (MainContext == null) action();
            else MainContext.Post(_ => action(), null);
        }

        public static Task InvokeOnMainThreadAsync(Action action) => InvokeOnMainThreadAsync(() => { action(); return true; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (!IsInvokeRequired) return Task.FromResult(func());
            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(() =>
            {
                try { tcs.SetResult(func()); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => InvokeOnMainThreadAsync<object>(async () => { await funcTask(); return null; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (!IsInvokeRequired) return funcTask();
            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(async () =>
            {
                try { tcs.SetResult(await funcTask()); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }

        public static double GetNamedSize(NamedSize size, Type targetElementType) => GetNamedSize(size, targetElementType, false);

        /// <summary>
        /// These are fixed point sizes that ignore the target type and useOldSizes, whereas
        /// Xamarin.Forms asks the platform for each size.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 14;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());

        /// <summary>
        /// With no OpenUri hook set, this does nothing, whereas Xamarin.Forms hands the uri to the
        /// platform.
        /// </summary>
        public static void OpenUri(Uri uri) => Xamarin.Forms.Internals.PlatformHooks.OpenUri?.Invoke(uri);
    }

    public class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;

        public Command(Action<object> execute) { this.execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
        public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }
        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute) { this.canExecute = canExecute; }
        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute()) { }

        /// <summary>
        /// This event is never raised here. Xamarin.Forms raises it from ChangeCanExecute, which
        /// this class does not have.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute?.Invoke(parameter) ?? true;
        public void Execute(object parameter) => execute(parameter);
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o => execute(Cast(o))) { }
        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute(Cast(o)), o => canExecute(Cast(o))) { }
        static T Cast(object o) => o == null ? default : (T)TypeConversion.ConvertTo(o, typeof(T));
    }

    public interface IAnimatable
    {
        void BatchBegin();
        void BatchCommit();
    }

    /// <summary>Animations run straight to their end: nothing is drawn, so only their last values and callbacks matter.</summary>
    public class Animation
    {
        readonly Action<double> callback;
        readonly double start;
        readonly double end;
        readonly Action finished;
        readonly List<Animation> children = new List<Animation>();

        public Animation() { }

        public Animation(Action<double> callback, double start = 0, double end = 1, Easing easing = null, Action finished = null)
        {
            this.callback = callback; this.start = start; this.end = end; this.finished = finished;
        }

        public void Add(double beginAt, double finishAt, Animation animation) => children.Add(animation);
        public Animation Insert(double beginAt, double finishAt, Animation animation) { children.Add(animation); return this; }
        public Animation WithConcurrent(Animation animation, double beginAt = 0, double finishAt = 1) { children.Add(animation); return this; }

        internal void RunToEnd()
        {
            callback?.Invoke(end);
            foreach (var c in children) c.RunToEnd();
            finished?.Invoke();
        }

        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            // Here repeat is never called, so a repeating animation runs once, and rate, length
            // and easing are ignored.
            RunToEnd();
            finished?.Invoke(end, false);
        }
    }
}

namespace Xamarin.Forms.Internals
{
    /// <summary>What the platform (the Android stand-in) plugs in: the stand-in's own seam.</summary>
    public static class PlatformHooks
    {
        public static Action<Uri> OpenUri;

        public static void SetMainThread(SynchronizationContext context, int threadId)
        {
            Device.MainContext = context;
            Device.MainThreadId = threadId;
        }

        public static void SetDevice(string runtimePlatform, TargetIdiom idiom)
        {
            Device.RuntimePlatform = runtimePlatform;
            Device.Idiom = idiom;
        }
    }
}
