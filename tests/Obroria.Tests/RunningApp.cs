using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using Obroria.Stubs.Cloud;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

// The app runs on one UI thread with static Forms state: one app at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obroria.Tests
{
    /// <summary>
    /// The app as a user has it: the cloud stand-in on free loopback ports, and MainActivity started by the Android host
    /// stand-in with its settings pointed at that cloud. Pages are driven on the UI thread.
    /// </summary>
    public sealed class RunningApp : IDisposable
    {
        public CloudServer Cloud { get; }
        public Host Host { get; private set; }
        public StringWriter Log { get; } = new StringWriter();
        readonly bool ownsCloud;
        readonly string dataDir;

        // On a phone an exception that escapes to a pool thread ends the app's process, and a timer the app left
        // behind ends with it. Here every test's app shares one process, which goes on after each app: such an
        // exception is written to stderr instead of ending the test run.
        static RunningApp() => System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e =>
        {
            Console.Error.WriteLine("FATAL EXCEPTION (pool thread): " + e);
            return true;
        });

        // The app runs here as on a phone: ReactiveUI is told this is no unit test runner before it loads, so its
        // main-thread scheduler is the UI thread (under a runner it would be the calling thread).
#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RunAsOnAPhone() => Splat.ModeDetector.OverrideModeDetector(new PhoneModeDetector());
#pragma warning restore CA2255

        sealed class PhoneModeDetector : Splat.IModeDetector
        {
            public bool? InUnitTestRunner() => false;
        }

        RunningApp(CloudServer cloud, bool ownsCloud, string dataDir)
        {
            Cloud = cloud;
            this.ownsCloud = ownsCloud;
            this.dataDir = dataDir;
        }

        /// <summary>Starts the cloud stand-in and the app on a phone with no data.</summary>
        public static RunningApp Start()
        {
            var app = new RunningApp(CloudServer.Start(0, 0), true, Path.Combine(Path.GetTempPath(), "obroria-tests", Guid.NewGuid().ToString("N")));
            // A new phone: its cache starts empty (the cache stand-in lives as long as the process).
            Akavache.BlobCache.LocalMachine = new Akavache.InMemoryBlobCache();
            app.Launch();
            return app;
        }

        void Launch()
        {
            // Popups are kept in one static stack: an app starts without the ones the last app left open.
            foreach (var popup in PopupNavigation.Instance.PopupStack.Reverse().ToList())
                PopupNavigation.Instance.RemovePageAsync(popup, false).Wait();
            Environment.SetEnvironmentVariable("ANDROID_HOST_DATA", dataDir);
            Host = Host.Start(TextWriter.Synchronized(Log), new Dictionary<string, string>
            {
                ["ObroriaApiBaseUrl"] = Cloud.CloudUrl,
                ["RobotBaseUrl"] = Cloud.RobotUrl,
                ["IdentityServer"] = Cloud.CloudUrl,
            });
        }

        /// <summary>The user leaves the app for good, then opens it again on the same phone.</summary>
        public void Restart()
        {
            End();
            Launch();
        }

        // The app's process ends with it on a phone, and its popups with its window: here the process goes on, so the
        // popup stack (static in the popup package) is emptied as the app goes.
        void End()
        {
            if (Host == null)
                return;
            OnUi(() => PopupNavigation.Instance.PopupStack.Count > 0 ? PopupNavigation.Instance.PopAllAsync(false) : Task.CompletedTask).Wait(TimeSpan.FromSeconds(10));
            Host.Dispose();
        }

        /// <summary>Runs on the UI thread and waits for the result (an async body is awaited there).</summary>
        public T OnUi<T>(Func<T> body)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Host.Post(() =>
            {
                try { done.SetResult(body()); }
                catch (Exception e) { done.SetException(e); }
            });
            if (!done.Task.Wait(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("UI thread busy\n" + Log);
            return done.Task.Result;
        }

        public void OnUi(Action body) => OnUi(() => { body(); return 0; });

        /// <summary>The pages on screen, bottom first: the main page's current page, its modals, then popups.</summary>
        public IReadOnlyList<Page> VisiblePages() => OnUi(() =>
        {
            var pages = new List<Page>();
            var main = Application.Current?.MainPage;
            for (var page = main; page != null; )
            {
                pages.Add(page);
                page = page is FlyoutPage flyout ? flyout.Detail
                    : (page as IPageContainer<Page>)?.CurrentPage is Page current && current != page ? current : null;
            }
            if (main != null)
                pages.AddRange(main.Navigation.ModalStack.SelectMany(m => m is IPageContainer<Page> c && c.CurrentPage != null ? new[] { m, c.CurrentPage } : new[] { m }));
            pages.AddRange(PopupNavigation.Instance.PopupStack);
            return (IReadOnlyList<Page>)pages;
        });

        /// <summary>Waits until a page of type T is the top page of its kind on screen, and returns it.</summary>
        public T WaitForPage<T>(int seconds = 20) where T : Page
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                var page = VisiblePages().OfType<T>().LastOrDefault();
                if (page != null)
                    return page;
                Thread.Sleep(100);
            }
            throw new TimeoutException($"{typeof(T).Name} never appeared; on screen: {string.Join(", ", VisiblePages().Select(p => p.GetType().Name))}\n{Log}");
        }

        /// <summary>
        /// The welcome page once a signed-out start (the last one) has settled: the app shows it when the (authenticated)
        /// strings update finds no session, and again after the login check; a page opened from the first is lost with it.
        /// </summary>
        public Obroria.Views.WelcomePage WaitForWelcome()
        {
            WaitUntil(() =>
            {
                var log = Log.ToString();
                return System.Text.RegularExpressions.Regex.Matches(log.Substring(Math.Max(0, log.LastIndexOf("MainActivity created", StringComparison.Ordinal))), "page: Obroria.Views.WelcomePage").Count >= 2;
            }, "start-up settled");
            return WaitForPage<Obroria.Views.WelcomePage>();
        }

        /// <summary>Starts the app and signs in an account that owns one product of the given model, reporting the given
        /// shadow, seeded as given: its home page. The app reads feature flags as it starts, so with any set it starts again.</summary>
        public static (RunningApp App, Thing Thing, Obroria.Ui.Landing.LandingPage Landing) SignedInOwner(string sku, JsonObject reported = null, Action<Store, Thing> seed = null)
        {
            var app = Start();
            Thing thing;
            lock (app.Cloud.Store.Gate)
            {
                var user = app.Cloud.Store.Users["u1"] = new User { Id = "u1", Email = "owner@example.com", Password = "pw", AcceptedTermsId = "terms-us", Data = new JsonObject { ["email"] = "owner@example.com", ["country"] = "US" } };
                thing = app.Cloud.Store.AddProduct(user, sku);
                thing.Reported = (JsonObject)reported?.DeepClone() ?? thing.Reported;
                seed?.Invoke(app.Cloud.Store, thing);
            }
            if (app.Cloud.Store.Features.Count > 0)
                app.Restart();
            var welcome = app.WaitForWelcome();
            app.OnUi(() => welcome.ViewModel.SignInCommand.Execute().Subscribe());
            var modal = app.WaitForPage<Obroria.Views.SignInModalPage>();
            app.OnUi(() => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
            var signIn = app.WaitForPage<Obroria.Views.SignInPage>();
            app.OnUi(() => { signIn.ViewModel.Email = "owner@example.com"; signIn.ViewModel.Password = "pw"; signIn.ViewModel.SignInCommand.Execute().Subscribe(); });
            return (app, thing, app.WaitForPage<Obroria.Ui.Landing.LandingPage>());
        }

        /// <summary>As <see cref="SignedInOwner"/>, then the user taps the product on the home page once it shows online.</summary>
        public static (RunningApp App, Thing Thing) Opened(string sku, JsonObject reported, Action<Store, Thing> seed = null)
        {
            var (app, thing, landing) = SignedInOwner(sku, reported, seed);
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(c => c.DurableConnectivityStatus), "the product is shown online");
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new ItemTappedEventArgs(null, landing.ViewModel.DurableCardList.First(), 0)));
            return (app, thing);
        }

        /// <summary>Waits until the condition holds (read on the UI thread).</summary>
        public void WaitUntil(Func<bool> condition, string what, int seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                if (OnUi(condition))
                    return;
                Thread.Sleep(100);
            }
            throw new TimeoutException($"{what} never happened; on screen: {string.Join(", ", VisiblePages().Select(p => p.GetType().Name))}\n{Log}");
        }

        /// <summary>Waits until the cloud holds what the condition reads (read off the UI thread, under the store's lock).</summary>
        public static void WaitForCloud(RunningApp app, Func<bool> condition, string what)
        {
            for (var until = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < until; System.Threading.Thread.Sleep(100))
                lock (app.Cloud.Store.Gate)
                    if (condition())
                        return;
            throw new TimeoutException(what + " never happened\n" + app.Log);
        }

        /// <summary>Waits until a page of type T is the top one on screen (popups included).</summary>
        public static void WaitForTop<T>(RunningApp app) where T : Page
        {
            for (var until = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < until; System.Threading.Thread.Sleep(100))
                if (app.VisiblePages().Last() is T)
                    return;
            throw new TimeoutException($"{typeof(T).Name} is not on top: {string.Join(", ", app.VisiblePages().Select(p => p.GetType().Name))}\n{app.Log}");
        }

        /// <summary>The robot's reported schedules, as the cloud holds them.</summary>
        public static JsonObject Cleanings(RunningApp app, Thing thing)
        {
            lock (app.Cloud.Store.Gate)
                return (JsonObject)(thing.Reported["settings"]?["cleanings"]?.DeepClone() ?? new JsonObject());
        }

        /// <summary>The element and everything below it in the logical tree, with the rows and item views the host made.</summary>
        public static IEnumerable<Element> Descendants(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren
            .Concat(e is ListView list ? Xamarin.Forms.Platform.Android.ItemViews.Rows(list) : Enumerable.Empty<Element>()).SelectMany(Descendants));

        /// <summary>Waits until a view of type T (that matches) is shown under root, and returns it.</summary>
        public T WaitForView<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            T found = null;
            WaitUntil(() => (found = Descendants(root).OfType<T>().FirstOrDefault(v => match?.Invoke(v) ?? true)) != null, typeof(T).Name + " shown");
            return found;
        }

        /// <summary>The user presses the product page's tab with the given automation id: the view of type T that its carousel then shows.</summary>
        public T ShowTab<T>(Page page, string tab) where T : View
        {
            Press(OnUi(() => page.FindByName<Obroria.Controls.ScrollableTabSelector>("TabScroller")), tab);
            return WaitForView<T>(page);
        }

        /// <summary>Taps the product page's tab of the page of the given kind, and takes the view its carousel shows for it.</summary>
        public T ShowTab<T>(Page page, Obroria.Ui.ProductControlV2.ProductControlPages kind) where T : View
        {
            var carousel = WaitForView<CarouselView>(page);
            var index = OnUi(() => carousel.ItemsSource.Cast<Obroria.Ui.ProductControlV2.IProductControlPageType>().ToList().FindIndex(i => i.GetPageType() == kind));
            OnUi(() => Descendants(page).OfType<Obroria.Controls.ScrollableTabSelector>().SelectMany(Descendants).OfType<Button>().ElementAt(index).SendClicked());
            return WaitForView<T>(carousel, v => v.Parent == carousel && carousel.Position == index && v.BindingContext == carousel.CurrentItem);
        }

        /// <summary>The user presses the button named so (or with that automation id) under root, once it takes a touch
        /// (enabled, visible, not input-transparent).</summary>
        public void Press(Element root, string name)
        {
            Button button = null;
            WaitUntil(() => (button = Descendants(root).OfType<Button>().FirstOrDefault(b => b.StyleId == name || b.AutomationId == name)) != null
                && Ancestors(button).All(v => v.IsEnabled && v.IsVisible && !v.InputTransparent), name + " pressable");
            OnUi(() => button.SendClicked());
        }

        static IEnumerable<VisualElement> Ancestors(Element e) =>
            e == null ? Enumerable.Empty<VisualElement>() : Ancestors(e.Parent).Concat((e as VisualElement) is { } v ? new[] { v } : Array.Empty<VisualElement>());

        /// <summary>The user types the text into the entry, as its renderer hands it on.</summary>
        public void Type(Entry entry, string text) => OnUi(() => ((IElementController)entry).SetValueFromRenderer(Entry.TextProperty, text));

        /// <summary>The user taps a list's row, or an item view of a collection or carousel (or a part of one).</summary>
        public void TapItem(Element element) => OnUi(() => Xamarin.Forms.Platform.Android.ItemViews.Tap(element));

        /// <summary>Waits for the app's alert dialog with the title, and presses its button that reads the text.</summary>
        public void PressAlert(string title, string button)
        {
            WaitUntil(() => Host.Alerts.LastOrDefault()?.Title == title, $"the alert \"{title}\"");
            Host.PressAlertButton(button);
            WaitUntil(() => Host.Alerts.All(a => a.Title != title), $"the alert \"{title}\" closed");
        }

        public void Dispose()
        {
            End();
            if (ownsCloud)
                Cloud.Dispose();
            try { Directory.Delete(dataDir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
