// Stand-in for Xamarin.Forms.Platform.Android (FormsAppCompatActivity, Platform): the activity that hosts a Forms
// Application. It makes the application current, shows its MainPage and drives its life cycle as Xamarin.Forms does
// on a device (SendStart on the first start, SendSleep on stop, SendResume on the next resume). The Platform shows a
// page the way the Android platform does without drawing it: it sends Appearing and Disappearing as pages come and go
// (MainPage changes, NavigationPage pushes and pops, modal pages), and it serves the app's modal navigation. A page
// that appears gets its platform (Page.DisplayAlert waits for it) and the item views of its item controls (ItemViews.cs);
// an alert request of a page is shown as Android's alert dialog, and the button the user presses answers it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Xamarin.Forms.Internals;
using AlertDialog = Android.App.AlertDialog;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        Application application;
        Platform platform;
        bool started, stopped;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.SetCurrentApplication(application);
            platform = new Platform(application, this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started)
            {
                started = true;
                application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (stopped)
            {
                stopped = false;
                application?.SendResume();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            stopped = true;
            application?.SendSleep();
        }

        protected override void OnDestroy()
        {
            platform?.Dispose();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            if (platform == null || !platform.SendBackButtonPressed())
                base.OnBackPressed();
        }
    }

    /// <summary>What is on screen: the MainPage and the modal pages over it.</summary>
    class Platform : INavigation, IDisposable
    {
        // Forms lets only its own platform assemblies set this; the stand-in, not one of them by name, sets it so.
        static readonly PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty(nameof(VisualElement.IsPlatformEnabled));
        readonly Application application;
        readonly Context context;
        readonly List<Page> modals = new List<Page>();
        readonly HashSet<NavigationPage> watched = new HashSet<NavigationPage>();
        Page shown;

        public Platform(Application application, Context context)
        {
            this.application = application;
            this.context = context;
            application.NavigationProxy.Inner = this;
            application.PropertyChanged += OnApplicationPropertyChanged;
            application.PageAppearing += OnPageAppearing;
            application.DescendantAdded += OnDescendantAdded;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlertRequested);
            Show(application.MainPage);
        }

        // The page gets its renderer as it appears, and with it the renderers of its item controls.
        static void OnPageAppearing(object sender, Page page)
        {
            IsPlatformEnabled.SetValue(page, true);
            ItemViews.AttachTree(page);
        }

        static void OnDescendantAdded(object sender, ElementEventArgs e) => ItemViews.Attach(e.Element);

        // As Android's platform answers DisplayAlert: an alert dialog with the accept and cancel buttons.
        void OnAlertRequested(Page sender, AlertArguments arguments)
        {
            var root = (Element)sender;
            while (root.Parent != null)
                root = root.Parent;
            if (root != application)
                return;
            var alert = new AlertDialog(context);
            alert.SetTitle(arguments.Title);
            alert.SetMessage(arguments.Message);
            if (arguments.Accept != null)
                alert.SetButton((int)DialogButtonType.Positive, arguments.Accept, (o, e) => arguments.SetResult(true));
            alert.SetButton((int)DialogButtonType.Negative, arguments.Cancel, (o, e) => arguments.SetResult(false));
            alert.Show();
        }

        Page Top => modals.LastOrDefault() ?? application.MainPage;

        void OnApplicationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                modals.Clear();
                Show(application.MainPage);
            }
        }

        void Show(Page page)
        {
            if (page == shown)
                return;
            Disappear(shown);
            shown = page;
            if (page == null)
                return;
            Watch(page);
            Appear(page);
        }

        // A NavigationPage shows its own pushes and pops; a page inside a container is watched through it.
        void Watch(Page page)
        {
            foreach (var navigationPage in Descendants(page).OfType<NavigationPage>())
            {
                if (!watched.Add(navigationPage))
                    continue;
                navigationPage.Pushed += (s, e) => Changed(navigationPage, e.Page, true);
                navigationPage.Popped += (s, e) => Changed(navigationPage, e.Page, false);
                navigationPage.PoppedToRoot += (s, e) => Changed(navigationPage, null, false);
            }
        }

        // A flyout page's menu and detail appear and disappear with it, as the platform's flyout renderer has them.
        static void Appear(Page page)
        {
            page?.SendAppearing();
            if (page is FlyoutPage flyout)
            {
                Appear(flyout.Flyout);
                Appear(flyout.Detail);
            }
        }

        static void Disappear(Page page)
        {
            page?.SendDisappearing();
            if (page is FlyoutPage flyout)
            {
                Disappear(flyout.Flyout);
                Disappear(flyout.Detail);
            }
        }

        static IEnumerable<Page> Descendants(Page page)
        {
            yield return page;
            var children = page is FlyoutPage flyout ? new[] { flyout.Flyout, flyout.Detail }
                : page is IPageContainer<Page> container ? new[] { container.CurrentPage }
                : Array.Empty<Page>();
            foreach (var child in children.Where(c => c != null))
                foreach (var d in Descendants(child))
                    yield return d;
        }

        void Changed(NavigationPage navigationPage, Page page, bool pushed)
        {
            if (!IsOnScreen(navigationPage))
                return;
            if (pushed)
            {
                var previous = navigationPage.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault();
                Disappear(previous);
            }
            else
                Disappear(page);
            var current = navigationPage.CurrentPage;
            if (current != null)
            {
                Watch(current);
                Appear(current);
            }
        }

        bool IsOnScreen(Page page) => Descendants(Top).Contains(page);

        public bool SendBackButtonPressed()
        {
            var top = modals.LastOrDefault();
            if (top != null)
            {
                if (!top.SendBackButtonPressed())
                    PopModalAsync();
                return true;
            }
            return application.MainPage?.SendBackButtonPressed() ?? false;
        }

        public IReadOnlyList<Page> ModalStack => modals.ToList();
        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        public Task PushModalAsync(Page page, bool animated)
        {
            Disappear(Top);
            modals.Add(page);
            shown = page;
            Watch(page);
            Appear(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var page = modals.LastOrDefault();
            if (page == null)
                return Task.FromResult<Page>(null);
            modals.RemoveAt(modals.Count - 1);
            Disappear(page);
            shown = Top;
            Appear(Top);
            return Task.FromResult(page);
        }

        const string Unsupported = "PushAsync is not supported globally on Android, please use a NavigationPage.";
        public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException(Unsupported);
        public Task<Page> PopAsync() => throw new InvalidOperationException(Unsupported);
        public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException(Unsupported);
        public Task PopToRootAsync() => throw new InvalidOperationException(Unsupported);
        public Task PopToRootAsync(bool animated) => throw new InvalidOperationException(Unsupported);
        public Task PushAsync(Page page) => throw new InvalidOperationException(Unsupported);
        public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException(Unsupported);
        public void RemovePage(Page page) => throw new InvalidOperationException(Unsupported);

        // The activity goes: the pages on screen disappear, top first, as the platform's renderers are torn down.
        public void Dispose()
        {
            foreach (var modal in modals.AsEnumerable().Reverse())
                Disappear(modal);
            Disappear(shown);
            application.PropertyChanged -= OnApplicationPropertyChanged;
            application.PageAppearing -= OnPageAppearing;
            application.DescendantAdded -= OnDescendantAdded;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            if (application.NavigationProxy.Inner == this)
                application.NavigationProxy.Inner = null;
        }
    }
}
