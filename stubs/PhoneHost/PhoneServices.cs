// Stand-in for what Forms.Init and the Android head give Xamarin.Forms: one UI thread with its work queue,
// timers, named sizes, the device's screen and the system resources.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.PhoneHost
{
    /// <summary>
    /// The UI thread: runs posted work in order and knows when the app is idle (nothing queued, no
    /// async void method in flight beyond those waiting for the user, no HTTP call in flight).
    /// </summary>
    public sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Work, object State, bool Timer)> queue = new BlockingCollection<(SendOrPostCallback, object, bool)>();
        private readonly Thread thread;
        private int operations;
        private int running;
        private long lastWork = Stopwatch.GetTimestamp();

        /// <summary>Work started by the phone itself (downloads) that the app waits on.</summary>
        public int Background;

        /// <summary>Async void methods that wait for the user (an alert, the file picker).</summary>
        public int WaitingForUser;

        /// <summary>Runs after each piece of work, on the UI thread.</summary>
        public Action AfterWork;

        /// <summary>Unhandled exceptions of the app's work.</summary>
        public Action<Exception> Crashed;

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            lastWork = Stopwatch.GetTimestamp();
            queue.Add((d, state, false));
        }

        /// <summary>A timer tick: work that does not by itself keep the app busy.</summary>
        public void PostTick(Action action)
        {
            queue.Add((_ => action(), null, true));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
                d(state);
            else
                Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
        }

        /// <summary>Runs the function on the UI thread and waits for it; its exception is rethrown.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action)
        {
            Invoke(() =>
            {
                action();
                return true;
            });
        }

        /// <summary>Waits until the app has been idle for a short quiet period.</summary>
        public void WaitIdle()
        {
            var quiet = Stopwatch.Frequency * 150 / 1000;
            while (true)
            {
                Thread.Sleep(20);
                var busy = queue.Count > 0 || running > 0 || Background > 0 || HttpWatch.InFlight > 0
                    || Volatile.Read(ref operations) > Volatile.Read(ref WaitingForUser);
                if (busy)
                    lastWork = Stopwatch.GetTimestamp();
                else if (Stopwatch.GetTimestamp() - Volatile.Read(ref lastWork) > quiet)
                    return;
            }
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (work, state, _) in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref running);
                try
                {
                    work(state);
                    AfterWork?.Invoke();
                }
                catch (Exception ex)
                {
                    Crashed?.Invoke(ex);
                }
                finally
                {
                    Interlocked.Decrement(ref running);
                }
            }
        }
    }

    /// <summary>Counts the HTTP calls in flight, through the HttpClient diagnostics.</summary>
    public sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static int InFlight;

        public static void Start()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request")
                Interlocked.Increment(ref InFlight);
            else if (e.Key == "System.Net.Http.Response")
                Interlocked.Decrement(ref InFlight);
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }

    public sealed class PhonePlatform : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly UiThread ui;

        public PhonePlatform(UiThread ui)
        {
            this.ui = ui;
        }

        public bool IsInvokeRequired => !ui.IsCurrent;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>Where Device.OpenUri sends the address (the phone's browser).</summary>
        public Action<Uri> OpenUri;

        public void BeginInvokeOnMainThread(Action action)
        {
            ui.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker();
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
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        /// <summary>Android's sizes for the named font sizes.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return Http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("The phone has no isolated storage.");
        }

        public void OpenUriAction(Uri uri)
        {
            OpenUri?.Invoke(uri);
        }

        /// <summary>Calls back on the UI thread after each interval while the callback answers true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Run(async () =>
            {
                var again = true;
                while (again)
                {
                    await Task.Delay(interval);
                    var tick = new TaskCompletionSource<bool>();
                    ui.PostTick(() =>
                    {
                        try
                        {
                            tick.SetResult(callback());
                        }
                        catch
                        {
                            tick.SetResult(false);
                            throw;
                        }
                    });
                    again = await tick.Task;
                }
            });
        }

        public void QuitApplication()
        {
            Environment.Exit(0);
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(0, 0));
        }
    }

    /// <summary>No animations on a text screen: they jump to their end.</summary>
    public sealed class PhoneTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>A 1080x1920 phone at 3x, as Android reports it.</summary>
    public sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    public sealed class PhoneResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
