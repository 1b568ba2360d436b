// Stand-in for Xamarin.Forms' Android platform services (a device, not rebuilt here): the main
// thread is the host's own loop, and the runtime platform is Android, so the app's Android
// branches run.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    /// <summary>
    /// The UI thread: work posted to it runs when the host pumps it. It counts the async void
    /// handlers still running, so the host knows when a tap's work is done.
    /// </summary>
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int outstanding;

        public MainThread()
        {
            Thread = Thread.CurrentThread;
        }

        public Thread Thread { get; private set; }

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { d(s); done.Set(); }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref outstanding);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref outstanding);
        }

        /// <summary>
        /// Runs posted work until none is queued and no handler is still running, or until
        /// waiting() says the work waits for the user (an alert).
        /// </summary>
        public void RunUntilIdle(Func<bool> waiting)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < deadline)
            {
                if (queue.TryTake(out Action work, 10))
                {
                    work();
                }
                else if (Volatile.Read(ref outstanding) == 0 || waiting())
                {
                    return;
                }
            }
            throw new TimeoutException("The app's work did not finish within 60 seconds.");
        }
    }

    public class PlatformServices : IPlatformServices
    {
        readonly MainThread mainThread;

        public PlatformServices(MainThread mainThread)
        {
            this.mainThread = mainThread;
        }

        public bool IsInvokeRequired
        {
            get { return Thread.CurrentThread != mainThread.Thread; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public OSAppTheme RequestedTheme
        {
            // Always Light here, unlike Xamarin.Forms on Android, which reads the device's dark or
            // light setting.
            get { return OSAppTheme.Light; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            mainThread.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            return new NoTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            // Every name gives Color.Default here, where Android resolves named colors to real
            // ones.
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // Throws here, where the Android platform fetches the URI's stream.
            throw new NotSupportedException("The host has no network.");
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("The host has no isolated storage.");
        }

        public void OpenUriAction(Uri uri)
        {
            // Writes the URI to the console; Android would open it in another app.
            Console.WriteLine("open: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() =>
            {
                if (callback())
                {
                    StartTimer(interval, callback);
                }
            }));
        }

        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // A zero size whatever the constraints, where Android measures the native view.
            return new SizeRequest(new Size(0, 0));
        }

        /// <summary>
        /// Nothing is animated on a text screen.
        /// </summary>
        class NoTicker : Ticker
        {
            /// <summary>
            /// This ticker never runs, so animations get no frames, unlike Android's frame-driven
            /// ticker.
            /// </summary>
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
