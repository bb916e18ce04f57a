// Stand-in for the phone around the app: boots Xamarin.Forms as the Android head does, shows pages (appearing,
// alerts, web pages loading), prints the screen and runs the user's commands.
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.PhoneHost
{
    public sealed class Phone
    {
        private static readonly object OutLock = new object();
        private readonly List<AlertArguments> alerts = new List<AlertArguments>();
        private readonly HashSet<WebView> loaded = new HashSet<WebView>();
        private Page shown;
        private Screen screen;
        private TaskCompletionSource<FileResult> picking;

        public UiThread Ui { get; } = new UiThread();

        /// <summary>Prints one line, whole, whatever thread it comes from.</summary>
        public static void Out(string line)
        {
            lock (OutLock)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        #region Boot
        /// <summary>What Forms.Init and the Android head do; then the app is created on the UI thread.</summary>
        public void Start(Func<Application> createApp)
        {
            HttpWatch.Start();
            Log.Listeners.Add(new DelegateLogListener((category, message) => Console.Error.WriteLine("forms " + category + ": " + message)));
            // Device.OpenUri only prints the address here, while on a phone it opens the address
            // in another app such as the browser.
            var platform = new PhonePlatform(Ui) { OpenUri = uri => Out("browser: " + uri) };
            Device.PlatformServices = platform;
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PhoneResources>();
            Browser.Opened += url => Out("browser: " + url);
            FilePicker.Picker = Pick;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                alerts.Add(alert);
                Interlocked.Increment(ref Ui.WaitingForUser);
                alert.Result.Task.ContinueWith(_ => Interlocked.Decrement(ref Ui.WaitingForUser), TaskContinuationOptions.ExecuteSynchronously);
            });
            Ui.Crashed = ex =>
            {
                Out("crash: " + Screen.Clean(ex.GetType().Name + ": " + ex.Message));
                Console.Error.WriteLine(ex);
            };
            Ui.AfterWork = ShowPage;
            Ui.Invoke(() =>
            {
                createApp();
                ShowPage();
            });
        }

        /// <summary>
        /// Xamarin.Essentials' FilePicker.PickAsync gives null when the user cancels, but this
        /// picker never completes with null: only a `file PATH` command naming an existing file
        /// finishes it.
        /// </summary>
        private Task<FileResult> Pick(PickOptions options)
        {
            picking = new TaskCompletionSource<FileResult>();
            Interlocked.Increment(ref Ui.WaitingForUser);
            Out("file picker: waiting for `file PATH`" + (string.IsNullOrEmpty(options?.PickerTitle) ? "" : " (" + options.PickerTitle + ")"));
            return picking.Task;
        }
        #endregion

        #region Pages
        /// <summary>The pages from the app's main page down to the one on show.</summary>
        private static List<Page> Chain()
        {
            var chain = new List<Page>();
            // Only MainPage and the current page of each container are followed, so pages pushed
            // with PushModalAsync are neither shown nor sent Appearing here, while on a phone they
            // cover the page below.
            var page = Application.Current?.MainPage;
            while (page != null)
            {
                chain.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage;
            }
            return chain;
        }

        /// <summary>
        /// After each piece of work: the pages on show can show alerts, and the page that shows
        /// now appears (the one before disappears).
        /// </summary>
        private void ShowPage()
        {
            var chain = Chain();
            foreach (var page in chain.Where(p => !p.IsPlatformEnabled))
                page.IsPlatformEnabled = true;
            var top = chain.LastOrDefault();
            if (top == shown)
                return;
            var before = shown;
            shown = top;
            before?.SendDisappearing();
            top?.SendAppearing();
        }

        /// <summary>Web views of the page load their address (as a phone's would): Navigated is raised.</summary>
        private bool LoadWebViews(Element element)
        {
            var any = false;
            if (element is VisualElement visual && !visual.IsVisible)
                return false;
            // No request is made here: each WebView with an address gets one Navigated with
            // Success, whether or not the address could load. Because the set holds the WebView
            // itself, a later new Source on the same WebView raises nothing, unlike a phone's
            // WebView, which loads each new source.
            if (element is WebView web && web.Source is UrlWebViewSource url && loaded.Add(web))
            {
                web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, url, url.Url, WebNavigationResult.Success));
                any = true;
            }
            foreach (var child in element.LogicalChildren)
                any |= LoadWebViews(child);
            return any;
        }

        /// <summary>Waits until the app is idle and the page on show has loaded.</summary>
        public void Settle()
        {
            do
            {
                Ui.WaitIdle();
            }
            while (Ui.Invoke(() => Chain().LastOrDefault() is Page page && LoadWebViews(page)));
        }

        public void Show(string error = null)
        {
            Settle();
            alerts.RemoveAll(a => a.Result.Task.IsCompleted);
            try
            {
                screen = Ui.Invoke(() => Screen.Build(Chain(), alerts.FirstOrDefault()));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                screen = new Screen();
                error = (error == null ? "" : error + "; ") + "the screen cannot be shown: " + Screen.Clean(ex.Message);
            }
            lock (OutLock)
            {
                if (error != null)
                    Console.Out.WriteLine("error: " + error);
                foreach (var line in screen.Lines)
                    Console.Out.WriteLine(line);
                Console.Out.Write("> ");
                Console.Out.Flush();
            }
        }
        #endregion

        #region Commands
        /// <summary>Runs one command line; false for quit.</summary>
        public bool Run(string line)
        {
            var words = Words(line);
            if (words.Count == 0)
            {
                Show();
                return true;
            }
            string error = null;
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "quit":
                        return false;
                    case "show":
                        break;
                    case "tap":
                        error = Tap(Rest(words, 1));
                        break;
                    case "type":
                        error = words.Count < 2 ? "type FIELD TEXT" : Type(words[1], Rest(words, 2));
                        break;
                    case "pick":
                        error = words.Count < 3 ? "pick FIELD ITEM" : PickItem(words[1], Rest(words, 2));
                        break;
                    case "back":
                        Back();
                        break;
                    case "file":
                        error = File(Rest(words, 1));
                        break;
                    case "offline":
                        Environment.SetEnvironmentVariable("SYSADEX_OFFLINE", Rest(words, 1) == "on" ? "1" : null);
                        break;
                    default:
                        error = "unknown command '" + words[0] + "' (tap, type, pick, back, show, file, offline, quit)";
                        break;
                }
            }
            catch (Exception ex)
            {
                error = Screen.Clean(ex.GetType().Name + ": " + ex.Message);
                Console.Error.WriteLine(ex);
            }
            Show(error);
            return true;
        }

        private string Tap(string target)
        {
            var item = Find(target, i => i.Tap != null, i => new[] { i.Text }, i => new string[0]);
            if (item == null)
                return "nothing to tap named '" + target + "'";
            if (item.Element != null && !item.Element.IsEnabled)
                return "'" + item.Text + "' is disabled";
            Ui.Invoke(item.Tap);
            return null;
        }

        private string Type(string field, string text)
        {
            var item = Find(field, i => i.Type != null, i => i.Names, i => new[] { i.Label });
            if (item == null)
                return "no field named '" + field + "'";
            Ui.Invoke(() =>
            {
                Focus(item.Element);
                item.Type(text);
            });
            return null;
        }

        private string PickItem(string field, string choice)
        {
            var item = Find(field, i => i.Pick != null, i => i.Names, i => new[] { i.Label });
            if (item == null)
                return "no picker named '" + field + "'";
            return Ui.Invoke(() => item.Pick(choice)) ? null : "'" + field + "' has no item '" + choice + "'";
        }

        /// <summary>The hardware back button: the page on show decides, else the page is popped.</summary>
        private void Back()
        {
            Ui.Invoke(() =>
            {
                // On Android a back press that no page handles closes the app or sends it to the
                // background; here only a line is printed and the app keeps running.
                if (Application.Current.MainPage?.SendBackButtonPressed() != true)
                    Out("back: the app goes to the background");
            });
        }

        private string File(string path)
        {
            if (picking == null || picking.Task.IsCompleted)
                return "no file picker is waiting";
            if (!System.IO.File.Exists(path))
                return "no file " + path;
            Interlocked.Decrement(ref Ui.WaitingForUser);
            var done = picking;
            Ui.Invoke(() => done.SetResult(new FileResult(Path.GetFullPath(path))));
            return null;
        }

        private VisualElement focused;

        /// <summary>Typing goes to a focused field (its Focused and Unfocused events are raised).</summary>
        private void Focus(VisualElement element)
        {
            if (focused == element)
                return;
            focused?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            focused = element;
            element?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        /// <summary>
        /// An item by number, else by name: exact (ignoring case), else contained; own names before
        /// labels.
        /// </summary>
        private Item Find(string target, Func<Item, bool> can, params Func<Item, IEnumerable<string>>[] names)
        {
            var items = screen?.Items.Where(can).ToList() ?? new List<Item>();
            if (int.TryParse(target, out var number))
                return items.FirstOrDefault(i => i.Number == number);
            Func<string, bool> exact = n => string.Equals(n, target, StringComparison.OrdinalIgnoreCase);
            Func<string, bool> contains = n => !string.IsNullOrEmpty(n) && n.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0;
            foreach (var match in new[] { exact, contains })
            {
                foreach (var tier in names)
                {
                    var item = items.FirstOrDefault(i => tier(i).Any(match));
                    if (item != null)
                        return item;
                }
            }
            return null;
        }

        /// <summary>Words of a command; double quotes keep spaces.</summary>
        private static List<string> Words(string line)
        {
            var words = new List<string>();
            var matches = System.Text.RegularExpressions.Regex.Matches(line ?? "", "\"([^\"]*)\"|(\\S+)");
            foreach (System.Text.RegularExpressions.Match m in matches)
                words.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            return words;
        }

        private static string Rest(List<string> words, int from)
        {
            return string.Join(" ", words.Skip(from));
        }
        #endregion
    }
}
