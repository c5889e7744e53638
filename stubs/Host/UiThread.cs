// Part of the Android host stand-in: the app's one UI thread, with the SynchronizationContext its awaits return to.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace SelraRa.Host
{
    public sealed class UiThread : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int running;
        DateTime lastActivity = DateTime.UtcNow;

        /// <summary>An exception nothing in the app caught (on Android the app would stop).</summary>
        public event Action<Exception> Crashed;

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public int ThreadId => thread.ManagedThreadId;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref running, 1);
                // Unlike Android, which stops the app, the loop raises Crashed and goes on to the
                // next queued callback.
                try { callback(state); }
                catch (Exception e) { Crashed?.Invoke(e); }
                finally
                {
                    lastActivity = DateTime.UtcNow;
                    Interlocked.Exchange(ref running, 0);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lastActivity = DateTime.UtcNow;
            if (!queue.IsAddingCompleted) queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == thread) d(state);
            else Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs <paramref name="action"/> on the UI thread and waits for it.</summary>
        public void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public T Invoke<T>(Func<T> func)
        {
            if (Thread.CurrentThread == thread) return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Lets the app work until its queue has been quiet for <paramref name="quiet"/> (at most <paramref name="max"/>).</summary>
        public void Settle(TimeSpan quiet, TimeSpan max)
        {
            var until = DateTime.UtcNow + max;
            while (DateTime.UtcNow < until)
            {
                if (queue.Count == 0 && running == 0 && DateTime.UtcNow - lastActivity >= quiet) return;
                Thread.Sleep(20);
            }
        }

        public void Dispose() => queue.CompleteAdding();
    }
}
