// Stand-in for the phone platform that hosts Xamarin.Forms, which has no Linux backend: one UI
// thread with its message loop, timers, the system resources, and an animation ticker that says
// animations are off (a text screen shows no animation, so each one jumps to its end).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SolroNo.Host
{
    /// <summary>
    /// The UI thread: runs posted work in order, and knows when nothing is left to do (no work
    /// queued, no async void method under way, nothing run for a short while).
    /// </summary>
    public sealed class UiLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread thread;
        private int pending;
        private int operations;
        private long lastRun = Stopwatch.GetTimestamp();

        public UiLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        /// <summary>
        /// An exception that escaped a piece of UI work, such as an async void handler.
        /// </summary>
        public event Action<Exception> Error;

        /// <summary>
        /// Runs on the UI thread after each piece of work.
        /// </summary>
        public event Action AfterWork;

        public bool IsUiThread => Thread.CurrentThread == thread;

        /// <summary>
        /// Idle once nothing is queued or on the network and nothing has run for a short while;
        /// an async void method still under way (one awaiting a dialog, say) delays it by a
        /// second at most.
        /// </summary>
        public bool IsIdle(TimeSpan quiet)
        {
            var sinceRun = Stopwatch.GetElapsedTime(Interlocked.Read(ref lastRun));
            return Volatile.Read(ref pending) == 0 && HttpWatch.InFlight == 0 && sinceRun >= quiet
                && (Volatile.Read(ref operations) == 0 || sinceRun >= TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Queues work for the UI thread; once the phone is stopped, work is dropped.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            try
            {
                queue.Add((d, state));
            }
            catch (InvalidOperationException)
            {
                Interlocked.Decrement(ref pending);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread)
            {
                d(state);
                return;
            }
            Invoke(() => d(state)).GetAwaiter().GetResult();
        }

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public override SynchronizationContext CreateCopy() => this;

        public Task<T> Invoke<T>(Func<T> function)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try
                {
                    done.SetResult(function());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }

        public Task Invoke(Action action) => Invoke(() => { action(); return true; });

        public void Stop() => queue.CompleteAdding();

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                    AfterWork?.Invoke();
                }
                catch (Exception e)
                {
                    Error?.Invoke(e);
                }
                Interlocked.Exchange(ref lastRun, Stopwatch.GetTimestamp());
                Interlocked.Decrement(ref pending);
            }
        }
    }

    /// <summary>
    /// Counts the HTTP requests of this process that have not been answered yet.
    /// </summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int inFlight;

        static HttpWatch()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public static int InFlight => Volatile.Read(ref inFlight);

        /// <summary>
        /// From the first call on, requests are counted.
        /// </summary>
        public static void Start()
        {
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this);
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref inFlight);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }

    /// <summary>
    /// What Xamarin.Forms asks of the platform, answered for a phone running Android.
    /// </summary>
    public class PhonePlatform : IPlatformServices
    {
        private static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// The UI thread of the phone that runs now.
        /// </summary>
        public UiLoop Loop { get; set; }

        public bool IsInvokeRequired => !Loop.IsUiThread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Loop.Post(_ => action(), null);

        public Ticker CreateTicker() => new AnimationsOff();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                default: return 17;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine("Browser opens " + uri);

        /// <summary>
        /// Calls back on the UI thread after each interval for as long as the callback says true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var loop = Loop;
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }, null), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));

        /// <summary>
        /// The phone's system styles; the app defines all it uses itself.
        /// </summary>
        public class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private class AnimationsOff : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }
}
