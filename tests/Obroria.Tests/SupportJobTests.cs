/*
 * These end-to-end tests drive the running app through its support, Alexa, notification, feedback
 * and Dash Replenishment flows against a fake cloud store. Each test signs in through SignedIn,
 * which can seed the store under its Gate lock first. The test then runs view-model commands on
 * the UI thread through OnUi and waits for the next page or state with WaitForPage and WaitUntil.
 * Results are checked either in the store, read under the same lock, or in the app's log text,
 * which the tests search for opened URIs and alert titles. FeedbackPopup and OpenDashReplenishment
 * share the walk from the landing page to the product's page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Android.App;
using Obroria.Stubs.Cloud;
using Obroria.Ui.Alexa;
using Obroria.Ui.DashReplenishment;
using Obroria.Droid.Notifications;
using Obroria.Ui.Hamburger;
using Obroria.Ui.Landing;
using Obroria.Ui.NotificationCenter;
using Obroria.Ui.Support;
using Obroria.Views;
using Xunit;

namespace Obroria.Tests
{
    /// <summary>
    /// Each test gets a fresh RunningApp from SignedIn and disposes it at the end through a using
    /// declaration.
    /// </summary>
    public class SupportJobTests
    {
        /// <summary>Ann, signed in on the landing page; with a product, her vacuum SN1 (model 2291).</summary>
        static RunningApp SignedIn(bool withProduct = false, Action<RunningApp> cloud = null)
        {
            // The welcome page is awaited before the store is seeded, so the seeding happens after
            // start-up but before any sign-in request.
            var app = RunningApp.Start();
            var welcome = app.WaitForWelcome();
            // The seeding holds Gate, and every later read of the store in these tests takes the
            // same lock.
            lock (app.Cloud.Store.Gate)
            {
                // The e-mail and password here must match what is typed on the sign-in page below,
                // or the landing page never appears.
                app.Cloud.Store.Users["u1"] = new User { Id = "u1", Email = "ann@example.com", Password = "pw", AcceptedTermsId = "terms-us", Data = new JsonObject { ["email"] = "ann@example.com", ["country"] = "US" } };
                // The product's Sku is the key that the guides test uses for its Content entry,
                // and OwnerId ties the product to this user.
                if (withProduct)
                    app.Cloud.Store.Things["SN1"] = new Thing { Name = "SN1", Serial = "SN1", Sku = "2291", OwnerId = "u1" };
                // The callback runs inside the lock and after the user exists, so it can change
                // Users["u1"], as the Dash Replenishment tests do with Drs.
                cloud?.Invoke(app);
            }
            // Execute returns an observable that does nothing until it is subscribed to, so every
            // command call in these tests ends in Subscribe.
            app.OnUi(() => welcome.ViewModel.SignInCommand.Execute().Subscribe());
            var modal = app.WaitForPage<SignInModalPage>();
            app.OnUi(() => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
            var signIn = app.WaitForPage<SignInPage>();
            app.OnUi(() => { signIn.ViewModel.Email = "ann@example.com"; signIn.ViewModel.Password = "pw"; signIn.ViewModel.SignInCommand.Execute().Subscribe(); });
            // Callers get the app back on the landing page, which is where the menu and the
            // product cards start.
            app.WaitForPage<LandingPage>();
            return app;
        }

        /// <summary>
        /// Single throws unless exactly one RootPage is visible, and its Master is cast to the menu
        /// page.
        /// </summary>
        static MenuPage Menu(RunningApp app) => (MenuPage)app.VisiblePages().OfType<RootPage>().Single().Master;

        [Fact]
        public void ContactCustomerCare_CallsTheCountrysLineAndSendsTheIncidentForm()
        {
            using var app = SignedIn();
            var menu = Menu(app);
            app.OnUi(() => menu.ViewModel.OpenSupportScreenCommand.Execute().Subscribe());
            var support = app.WaitForPage<SupportPage>();
            app.OnUi(() => support.ViewModel.ContactUsCommand.Execute().Subscribe());
            var contact = app.WaitForPage<ContactUsPage>();
            // The phone number is loaded after the page opens, and the dialer URI below reads it,
            // so the test waits for it first.
            app.WaitUntil(() => contact.ViewModel.MySupportedLanguage?.Phone != null, "the care line");
            app.OnUi(() => contact.ViewModel.CallUsCommand.Execute().Subscribe());
            // Spaces in the number are sent as %20, so a line such as "1 800" is expected in the
            // log as "tel:1%20800".
            app.WaitUntil(() => app.Log.ToString().Contains("tel:" + contact.ViewModel.MySupportedLanguage.Phone.Replace(" ", "%20")), "the dialer");

            app.OnUi(() => contact.ViewModel.EmailCustomerCareCommand.Execute().Subscribe());
            var email = app.WaitForPage<EmailSupportPage>();
            // Submit needs the support languages loaded, so the test waits for at least one.
            app.WaitUntil(() => email.ViewModel.AvailablePhoneSupportLanguages?.Count > 0, "the support languages");
            // No phone in the profile, the field untouched: it is marked missing.
            app.OnUi(() => email.ViewModel.SubmitCommand.Execute().Subscribe());
            // PhoneError is the flag the form raises on a Submit without a phone number.
            app.WaitUntil(() => email.ViewModel.PhoneError, "the phone marked missing");
            app.OnUi(() =>
            {
                // All fields are set in one UI call, just before the second Submit.
                email.ViewModel.PhoneNumber = "2025550123";
                email.ViewModel.SelectedTopic = 2;
                email.ViewModel.UserComments = "The app hangs";
                email.ViewModel.SubmitCommand.Execute().Subscribe();
            });
            // The return to Contact us is the sign that the submit finished.
            app.WaitUntil(() => App.Navigator.CurrentNavigationPage.CurrentPage is ContactUsPage, "back on Contact us");
            // Single also proves that the first Submit, which lacked a phone, sent no incident to
            // the cloud.
            lock (app.Cloud.Store.Gate)
                Assert.Equal("The app hangs", (string)app.Cloud.Store.Users["u1"].Incidents.Single()["comment"]);
        }

        [Fact]
        public void SupportGuidesAndVideos_OpenFromTheProductsSupportPage()
        {
            string media = null;
            // The assignment inside the first "url" sets media while the callback runs under the
            // lock, and the "thumbnail" and "document" entries that come after it reuse it, so
            // media is set before any assertion reads it.
            using var app = SignedIn(withProduct: true, a => a.Cloud.Store.Content["2291"] = new JsonObject
            {
                ["video"] = new JsonArray(new JsonObject { ["name"] = "Emptying the tank", ["url"] = (media = a.Cloud.CloudUrl + "/media/") + "tank.mp4", ["thumbnail"] = media + "tank.png" }),
                ["document"] = new JsonArray(new JsonObject { ["title"] = "User guide", ["url"] = media + "guide.pdf" })
            });
            var menu = Menu(app);
            // When the user has a product, the menu's support command opens the product's support
            // page instead of the general SupportPage seen in the other tests, so the product has
            // to reach the menu first.
            app.WaitUntil(() => menu.ViewModel.Robots?.Count == 1, "the product in the menu");
            app.OnUi(() => menu.ViewModel.OpenSupportScreenCommand.Execute().Subscribe());
            var product = app.WaitForPage<SupportProductSelectedPage>();
            app.WaitUntil(() => product.ViewModel.UserGuides.Count == 1, "the product's guides");
            app.OnUi(() => product.ViewModel.SelectUserGuideCommand.Execute(product.ViewModel.UserGuides[0]).Subscribe());
            // The guide page gets the URL from the cloud's document entry unchanged.
            Assert.Equal(media + "guide.pdf", app.WaitForPage<UserGuidePage>().ViewModel.UserGuideUrl);
            // Popping returns to the product page, whose video cards are used next.
            app.OnUi(() => App.Navigator.PopAsync());

            // A tap on the page's video card plays it.
            var cards = app.OnUi(() => (Obroria.Controls.HorizontalScrollView)product.FindByName("VideosScroll"));
            // The card is added after the content loads, so the test waits until the scroll view's
            // layout holds exactly one child.
            app.WaitUntil(() => (cards.Content as Xamarin.Forms.Layout<Xamarin.Forms.View>)?.Children.Count == 1, "the product's video card");
            app.OnUi(() =>
            {
                var card = ((Xamarin.Forms.Layout<Xamarin.Forms.View>)cards.Content).Children[0];
                // The tap goes to the last tap recognizer on the card, which is the one the test
                // expects to play the video.
                card.GestureRecognizers.OfType<Xamarin.Forms.TapGestureRecognizer>().Last().SendTapped(card);
            });
            var played = app.WaitForPage<VideoPlayerPage>();
            // The player embeds the video URL in generated HTML, so the check looks for the URL
            // inside that HTML.
            app.WaitUntil(() => (played.ViewModel.VideoWebViewSource as Xamarin.Forms.HtmlWebViewSource)?.Html.Contains(media + "tank.mp4") == true, "the card's video playing");
            app.OnUi(() => App.Navigator.PopAsync());
            // The second path to the same video goes through the list of all videos.
            app.OnUi(() => product.ViewModel.AllVideosCommand.Execute().Subscribe());
            var videos = app.WaitForPage<SupportProductVideosPage>();
            app.WaitUntil(() => videos.ViewModel.IndexedVideoContentList?.Count == 1, "the product's videos");
            // The argument 0 is passed to the command as the video's index.
            app.OnUi(() => videos.ViewModel.IndexedVideoContentList[0].OpenVideoPlayerCommand.Execute(0).Subscribe());
            var player = app.WaitForPage<VideoPlayerPage>();
            app.WaitUntil(() => (player.ViewModel.VideoWebViewSource as Xamarin.Forms.HtmlWebViewSource)?.Html.Contains(media + "tank.mp4") == true, "the video playing");
        }

        [Fact]
        public void UploadDiagnosticLogs_SendsTheAppsLogsAndShowsTheyArrived()
        {
            using var app = SignedIn();
            var menu = Menu(app);
            app.OnUi(() => menu.ViewModel.OpenSupportScreenCommand.Execute().Subscribe());
            var support = app.WaitForPage<SupportPage>();
            app.OnUi(() => support.ViewModel.ContactUsCommand.Execute().Subscribe());
            var contact = app.WaitForPage<ContactUsPage>();
            // Upload is only used once the user's support language is known.
            app.WaitUntil(() => contact.ViewModel.IsMyLanguageAvailable, "the support language");
            app.OnUi(() => contact.ViewModel.UploadDebugLogCommand.Execute().Subscribe());
            var upload = app.WaitForPage<UploadDebugLogPage>();
            app.OnUi(() => upload.ViewModel.GenerateDebugLogCommand.Execute().Subscribe());
            // The confirmation page appears after the upload, and the batch is then checked in the
            // store.
            app.WaitForPage<DebugLogUploadedPage>();
            lock (app.Cloud.Store.Gate)
                Assert.Equal("mobile", (string)app.Cloud.Store.Users["u1"].LogBatches.First()["kind"]);
        }

        [Fact]
        public void AlexaLinking_OpensTheStoreThenShowsTheLinkOnReturn()
        {
            using var app = SignedIn();
            var menu = Menu(app);
            app.OnUi(() => menu.ViewModel.OpenAccountScreenCommand.Execute().Subscribe());
            var account = app.WaitForPage<Obroria.Ui.Account.AccountPage>();
            app.OnUi(() => account.ViewModel.AlexaCommand.Execute().Subscribe());
            var teaser = app.WaitForPage<AlexaTeaserPage>();
            // The test waits both for the skill id from the cloud and for IsConnecting to clear
            // before it runs the command.
            app.WaitUntil(() => teaser.ViewModel.SkillId == "skill-u1" && !teaser.ViewModel.IsConnecting, "the skill from the cloud");
            app.OnUi(() => teaser.ViewModel.InstallOrConnectCommand.Execute().Subscribe());
            // No Alexa app on this phone: the store page opens, and the user comes back once the skill is enabled.
            app.WaitUntil(() => app.Log.ToString().Contains("play.google.com/store/apps/details?id=com.amazon.dee.app"), "the store page");
            app.OnUi(() =>
            {
                // Pause, stop, start and resume are called in Android's order to act out leaving
                // the app for the store and coming back, and the return is what brings up the
                // success page.
                Instrumentation.CallActivityOnPause(app.Host.MainActivity);
                Instrumentation.CallActivityOnStop(app.Host.MainActivity);
                Instrumentation.CallActivityOnStart(app.Host.MainActivity);
                Instrumentation.CallActivityOnResume(app.Host.MainActivity);
            });
            var success = app.WaitForPage<AlexaSuccessPage>();
            app.OnUi(() => success.ViewModel.DoneCommand.Execute().Subscribe());
            // Done leads back to the landing page; the null check covers a moment with no current
            // navigation page.
            app.WaitUntil(() => App.Navigator.CurrentNavigationPage?.CurrentPage is LandingPage, "back home");
        }

        [Fact]
        public void NotificationCenter_ShowsTheCloudsMessagesAndClearsThem_APushIsShown()
        {
            using var app = SignedIn(withProduct: true);
            // The message is added after sign-in, so it has to reach the app through a later fetch
            // from the cloud.
            lock (app.Cloud.Store.Gate)
                app.Cloud.Store.Users["u1"].Notifications.Add(new JsonObject
                {
                    ["id"] = "n1", ["thingName"] = "SN1", ["notificationType"] = "Message", ["title"] = "Time for a new filter",
                    ["callToActionText"] = "Order one", ["postDate"] = "1700000000000000"
                });
            var landing = app.WaitForPage<LandingPage>();
            // The product card shows that the landing page has loaded before the center is opened.
            app.WaitUntil(() => landing.ViewModel.DurableCardList?.Count == 1, "the product on the landing page");
            app.OnUi(() => landing.ViewModel.NotificationCenterCommand.Execute().Subscribe());
            var popup = app.WaitForPage<NotificationCenterPopupPage>();
            // The center's content view sits inside the popup's scroll view and is taken from it
            // on the UI thread.
            var center = (NotificationCenterContent)app.OnUi(() => ((Xamarin.Forms.ScrollView)popup.FindByName("ContentView")).Content);
            app.WaitUntil(() => center.ViewModel.Messages.SingleOrDefault()?.MessageTitle == "Time for a new filter", "the message");

            // The clear button is pressed on the message card once that card exists.
            app.Press(app.WaitForView<Obroria.Controls.MessageCard>(center), "ClearButton");
            app.WaitUntil(() => center.ViewModel.Messages.Count == 0, "the messages cleared");
            // The cloud keeps the notification record and marks it with a "deleted" field, so
            // index 0 still exists after the clear.
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return app.Cloud.Store.Users["u1"].Notifications[0]["deleted"] != null; }, "the message deleted in the cloud");

            // Opened again with no new message: the spinner goes all the same.
            var close = (Xamarin.Forms.TapGestureRecognizer)popup.FindByName("ClosePopupGesture");
            // The close gesture is fired on the view it is attached to, as a real tap would be.
            app.OnUi(() => close.SendTapped((Xamarin.Forms.View)close.Parent));
            // The popup stack must be empty before the center is opened again, or the next wait
            // could find the old popup.
            app.WaitUntil(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0, "the center closed");
            app.OnUi(() => landing.ViewModel.NotificationCenterCommand.Execute().Subscribe());
            popup = app.WaitForPage<NotificationCenterPopupPage>();
            // With nothing new to load, the spinner must still end up hidden.
            app.WaitUntil(() => !((Xamarin.Forms.Image)popup.FindByName("LoadingSpinner")).IsVisible, "the spinner gone");

            // A push message is shown in the status bar.
            var manager = (NotificationManager)app.Host.MainActivity.GetSystemService(Android.Content.Context.NotificationService);
            // The messaging service is started by its intent action and handed a message that
            // carries only a body.
            app.OnUi(() => ((FirebaseMessageService)app.Host.StartService("com.google.firebase.MESSAGING_EVENT"))
                .OnMessageReceived(new Firebase.Messaging.RemoteMessage(new Dictionary<string, string> { ["body"] = "Cleaning finished" })));
            // No wait comes first, so the notification is expected to be posted by the time OnUi
            // returns.
            Assert.Equal("Cleaning finished", manager.Active.Values.Single().Text);
        }

        [Fact]
        public void DashReplenishmentSetUp_ShowsTheAppsErrorWhenTheAmazonSignInCannotRun()
        {
            using var app = SignedIn(withProduct: true);
            var landing = app.WaitForPage<LandingPage>();
            app.WaitUntil(() => landing.ViewModel.DurableCardList?.Count == 1, "the product on the landing page");
            // The handler is called directly with the first card, as if the list reported a tap,
            // with a null sender.
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new Xamarin.Forms.ItemTappedEventArgs(null, landing.ViewModel.DurableCardList[0], 0)));
            var control = app.WaitForPage<ProductControlPage>();
            app.OnUi(() => control.ViewModel.ManageDurableCommand.Execute().Subscribe());
            var manage = app.WaitForPage<ManageDurablePage>();
            // Replenishment selection only works once the page knows the product can be
            // replenished.
            app.WaitUntil(() => manage.ViewModel.HasReplenishableThing, "the product's replenishment state");
            app.OnUi(() => manage.ViewModel.DashReplenishmentSelectedCommand.Execute().Subscribe());
            // The Login with Amazon library is not on this phone: the registrar's authorization fails, the app shows its own error.
            var popup = app.WaitForPage<Obroria.Ui.Alerts.ErrorAlert>();
            // The alert's content view is the one ErrorAlertContent in the popup's layout.
            var alert = app.OnUi(() => ((Xamarin.Forms.StackLayout)popup.FindByName("AlertContentLayout")).Children.OfType<Obroria.Ui.Alerts.ErrorAlertContent>().Single());
            var strings = app.OnUi(() => ((App)Xamarin.Forms.Application.Current).GetRegisteredInstance<Obroria.Internationalization.IStringProvider>());
            // The title is compared with the localized string, so the check holds in any app
            // language.
            app.WaitUntil(() => alert.ViewModel.AlertTitle == strings.GetString("dash_replenishment_error_title"), "the replenishment error");
            lock (app.Cloud.Store.Gate)
                Assert.Null(app.Cloud.Store.Users["u1"].Drs);
        }

        /// <summary>Ann paired her product eight days ago and now closes its page: the app asks how it is going.</summary>
        static Obroria.ViewModels.UserExperiencePopupViewModel FeedbackPopup(RunningApp app)
        {
            var landing = app.WaitForPage<LandingPage>();
            app.WaitUntil(() => landing.ViewModel.DurableCardList?.Count == 1, "the product on the landing page");
            // The user service is taken from the app's registrations on the UI thread.
            var users = app.OnUi(() => ((App)Xamarin.Forms.Application.Current).GetRegisteredInstance<Obroria.RobotCore.User.IUserService>());
            // The pair date has to be set before the product page closes, because closing it is
            // what brings up the popup.
            app.OnUi(() => users.UpdateUserExperienceEarliestPairDate(DateTimeOffset.Now.AddDays(-8)));
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new Xamarin.Forms.ItemTappedEventArgs(null, landing.ViewModel.DurableCardList[0], 0)));
            var control = app.WaitForPage<ProductControlPage>();
            app.OnUi(() => control.ViewModel.CloseModalCommand.Execute().Subscribe());
            var popup = app.WaitForPage<Obroria.Ui.ProductControlV2.UserExperiencePopup>();
            // Callers work with the popup content's view model, not with the page.
            return ((Obroria.Ui.ProductControlV2.UserExperiencePopupContent)popup.PopupContent).ViewModel;
        }

        [Fact]
        public void Feedback_ACriticalOneIsSentWithTheUploadedLogs()
        {
            using var app = SignedIn(withProduct: true);
            var feedback = FeedbackPopup(app);
            app.OnUi(() =>
            {
                // Thumbs down comes first, then the text, then the critical submit.
                feedback.ThumbsDownCommand.Execute().Subscribe();
                feedback.UserFeedback = "It missed the hallway";
                feedback.SubmitCriticalFeedbackCommand.Execute().Subscribe();
            });
            // The store is read only after the popup has closed.
            app.WaitUntil(() => !Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any(), "the popup closed");
            lock (app.Cloud.Store.Gate)
            {
                var sent = app.Cloud.Store.Users["u1"].Feedback.Single();
                Assert.Equal("It missed the hallway", (string)sent["feedback"]);
                // The link points into the cloud's log batches, so the logs were uploaded before
                // the feedback was sent.
                Assert.StartsWith(app.Cloud.CloudUrl + "/log-batches/", (string)sent["logLink"]);
            }
        }

        [Fact]
        public void Feedback_AHappyUserIsAskedForAReviewInTheStore()
        {
            using var app = SignedIn(withProduct: true);
            var feedback = FeedbackPopup(app);
            app.OnUi(() => feedback.ThumbsUpCommand.Execute().Subscribe());
            // The review page is opened through a market URI, which shows in the log as a VIEW
            // action.
            app.WaitUntil(() => app.Log.ToString().Contains("VIEW market://details"), "the store's review page");
        }

        [Fact]
        public void OfflineView_ItsContactLinkOpensContactUs()
        {
            using var app = SignedIn(withProduct: true);
            var menu = Menu(app);
            app.WaitUntil(() => menu.ViewModel.Robots?.Count == 1, "the product in the menu");
            app.OnUi(() => menu.ViewModel.OpenSupportScreenCommand.Execute().Subscribe());
            var product = app.WaitForPage<SupportProductSelectedPage>();
            // The view the page shows while the phone is offline.
            app.OnUi(() => ((Obroria.Controls.OfflineView)product.ViewModel.OffLineContent).ViewModel.ContactUsCommand.Execute().Subscribe());
            app.WaitForPage<ContactUsPage>();
        }

        /// <summary>From the landing page, the product's settings hub and its Dash Replenishment page.</summary>
        static ManageDashReplenishmentPage OpenDashReplenishment(RunningApp app)
        {
            var landing = app.WaitForPage<LandingPage>();
            // The walk matches the Dash Replenishment setup test up to the point where
            // replenishment is selected.
            app.WaitUntil(() => landing.ViewModel.DurableCardList?.Count == 1, "the product on the landing page");
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new Xamarin.Forms.ItemTappedEventArgs(null, landing.ViewModel.DurableCardList[0], 0)));
            var control = app.WaitForPage<ProductControlPage>();
            app.OnUi(() => control.ViewModel.ManageDurableCommand.Execute().Subscribe());
            var hub = app.WaitForPage<ManageDurablePage>();
            app.WaitUntil(() => hub.ViewModel.HasReplenishableThing, "the product's replenishment state");
            app.OnUi(() => hub.ViewModel.DashReplenishmentSelectedCommand.Execute().Subscribe());
            // With a registration in the store, this selection opens the management page instead
            // of an error.
            return app.WaitForPage<ManageDashReplenishmentPage>();
        }

        [Fact]
        public void DashReplenishmentManagement_ARegisteredProductOpensItsSettings()
        {
            // The registration is keyed by the product's serial and carries the token that the
            // settings URL is expected to end with.
            using var app = SignedIn(withProduct: true, a => a.Cloud.Store.Users["u1"].Drs = new JsonObject { ["SN1"] = new JsonObject { ["thingId"] = "SN1", ["replenishmentId"] = "r1", ["drsToken"] = "tok1" } });
            var manage = OpenDashReplenishment(app);
            // FirstAsync().Wait() blocks until CanExecute yields its current value, so the loop
            // waits until the command is enabled.
            app.WaitUntil(() => manage.ViewModel.ManageSettingsCommand.CanExecute.FirstAsync().Wait(), "the registration");
            app.OnUi(() => manage.ViewModel.ManageSettingsCommand.Execute().Subscribe());
            var settings = app.WaitForPage<ManageDashReplenishmentSettingsPage>();
            // The settings page is reached through a URL that carries the seeded token as
            // access_token.
            app.WaitUntil(() => settings.ViewModel.SettingsPageUrl?.EndsWith("access_token=tok1") == true, "the settings page of the registration");
        }

        [Fact]
        public void DashReplenishmentTurnedOff_AsksFirstAndOnlyOKRemovesTheRegistration()
        {
            using var app = SignedIn(withProduct: true, a => a.Cloud.Store.Users["u1"].Drs = new JsonObject { ["SN1"] = new JsonObject { ["thingId"] = "SN1", ["replenishmentId"] = "r1", ["drsToken"] = "tok1" } });
            var manage = OpenDashReplenishment(app);
            var strings = app.OnUi(() => ((App)Xamarin.Forms.Application.Current).GetRegisteredInstance<Obroria.Internationalization.IStringProvider>());
            var title = strings.GetString("manage_replenishment_deregister_confirm_title");

            app.Press(manage, "DeregisterButton");
            // Cancel is chosen first, and the registration must still be there right after it.
            app.PressAlert(title, strings.GetString("manage_replenishment_deregister_confirm_cancel"));
            lock (app.Cloud.Store.Gate)
                Assert.True(app.Cloud.Store.Users["u1"].Drs.ContainsKey("SN1"));
            app.Press(manage, "DeregisterButton");
            // Only the accept answer on the second press removes the registration, which the store
            // shows some time later.
            app.PressAlert(title, strings.GetString("manage_replenishment_deregister_confirm_accept"));
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return app.Cloud.Store.Users["u1"].Drs.Count == 0; }, "the registration removed");
            // The title is logged once for each press, so a count of two shows that the second
            // press asked again.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(app.Log.ToString(), "alert: " + title).Count);
        }

        /// <summary>The cloud goes out of reach while Ann fills in the e-mail form: Submit falls back to a mail to the
        /// chosen line's customer care, and the form closes.</summary>
        [Fact]
        public void EmailForm_CloudOutOfReachFallsBackToAMail()
        {
            using var app = SignedIn();
            var menu = Menu(app);
            app.OnUi(() => menu.ViewModel.OpenSupportScreenCommand.Execute().Subscribe());
            var support = app.WaitForPage<SupportPage>();
            app.OnUi(() => support.ViewModel.ContactUsCommand.Execute().Subscribe());
            var contact = app.WaitForPage<ContactUsPage>();
            app.OnUi(() => contact.ViewModel.EmailCustomerCareCommand.Execute().Subscribe());
            var email = app.WaitForPage<EmailSupportPage>();
            app.WaitUntil(() => email.ViewModel.AvailablePhoneSupportLanguages?.Count > 0, "the support languages");
            // The cloud is disposed only after the languages have loaded, so the form is open and
            // filled while the cloud cannot be reached.
            app.Cloud.Dispose();
            app.OnUi(() =>
            {
                email.ViewModel.PhoneNumber = "2025550123";
                email.ViewModel.SelectedTopic = 2;
                email.ViewModel.UserComments = "The app hangs";
            });
            // The button is pressed instead of running the command, so the page's own handler for
            // the button runs.
            app.Press(email, "SubmitFormButton");
            app.WaitUntil(() => App.Navigator.CurrentNavigationPage.CurrentPage is ContactUsPage, "back on Contact us");
            // The fallback is shown by a mailto URI for the care line in the log.
            Assert.Contains("mailto:care-en-us@", app.Log.ToString());
        }
    }
}
