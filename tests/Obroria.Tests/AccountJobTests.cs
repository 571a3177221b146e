/*
 * Drives a started app through its account flows and checks the results in the cloud store that
 * `app.Cloud.Store` exposes. Each test starts with `RunningApp.Start` and seeds accounts with
 * `AddUser` under the store's `Gate` lock. It then runs view-model commands on the UI thread
 * through `app.OnUi`, and waits with `WaitForPage` or `WaitUntil` for the page or state the app
 * should reach. The helpers build on each other. `OpenSignIn` and `OpenCreateAccount` expect the
 * welcome page to be showing, `SignIn` uses `OpenSignIn`, and `OpenAccount` signs in before
 * opening the menu. Assertions read the same store the app wrote to, taking `Gate` when they
 * change it or walk its collections.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Obroria.Internationalization;
using Obroria.Stubs.Cloud;
using Obroria.Ui.Account;
using Obroria.Ui.Alerts;
using Obroria.Ui.Hamburger;
using Obroria.Ui.Landing;
using Obroria.Views;
using Xunit;

namespace Obroria.Tests
{
    public class AccountJobTests
    {
        /// <summary>An account on the server, with the current US terms accepted unless told otherwise.</summary>
        static User AddUser(RunningApp app, bool termsAccepted = true, string email = "ann@example.com", string password = "secret1!")
        {
            // A fresh GUID id keeps several accounts from sharing a key. `AcceptedTermsId` is
            // "terms-us" or null, and null is what makes the app ask for terms after sign-in.
            var user = new User { Id = Guid.NewGuid().ToString(), Email = email, Password = password, AcceptedTermsId = termsAccepted ? "terms-us" : null };
            // Email and country also go into `Data`, the profile the app reads; the default "US"
            // matches the "terms-us" id set above.
            user.Data["email"] = email;
            user.Data["country"] = "US";
            // The store is shared with the app's requests, so every write from a test takes the
            // same `Gate` lock.
            lock (app.Cloud.Store.Gate) app.Cloud.Store.Users[user.Id] = user;
            return user;
        }

        /// <summary>No loading holds the pages input-transparent (read on the UI thread).</summary>
        static bool Usable() => !((App)Xamarin.Forms.Application.Current).GetRegisteredInstance<Obroria.VeldeNex.IAppStore>().State.LoadingSpinnerVisible;

        /// <summary>
        /// Finds the alert's content layout and reads the description of its single
        /// `ErrorAlertContent` child; `Single` throws unless there is exactly one.
        /// </summary>
        static string AlertText(ErrorAlert alert) =>
            ((Xamarin.Forms.StackLayout)alert.FindByName("AlertContentLayout")).Children.OfType<ErrorAlertContent>().Single().ViewModel.AlertDescription;

        /// <summary>
        /// Goes from welcome to the sign-in modal and on to the e-mail sign-in page; the welcome
        /// page must be showing first.
        /// </summary>
        static SignInPage OpenSignIn(RunningApp app)
        {
            var welcome = app.WaitForWelcome();
            // A ReactiveUI command's `Execute` does nothing until it is subscribed, so every
            // command in these tests ends with `Subscribe`.
            app.OnUi(() => welcome.ViewModel.SignInCommand.Execute().Subscribe());
            var modal = app.WaitForPage<SignInModalPage>();
            app.OnUi(() => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
            return app.WaitForPage<SignInPage>();
        }

        [Fact]
        public void SignInWithEmailThenNextStartReachesLanding()
        {
            // `using var` disposes the app when the test ends, including when an assertion fails.
            using var app = RunningApp.Start();
            AddUser(app);
            var page = OpenSignIn(app);
            app.OnUi(() =>
            {
                page.ViewModel.Email = "ann@example.com";
                page.ViewModel.Password = "secret1!";
                page.ViewModel.SignInCommand.Execute().Subscribe();
            });
            app.WaitForPage<LandingPage>();
            // A restart that lands straight on the landing page shows that the sign-in outlived
            // the app.
            app.Restart();
            app.WaitForPage<LandingPage>();
        }

        /// <summary>Signed in, the app's log (which a debug log upload sends) tells of its requests but holds no access
        /// token they carry.</summary>
        [Fact]
        public void SignedInRequestsLeaveNoAccessTokenInTheLog()
        {
            using var app = RunningApp.Start();
            var user = AddUser(app);
            // Waiting for welcome first means the app is up before the logging rule is added.
            app.WaitForWelcome();
            // A concurrent queue, because log events may arrive from threads other than the
            // test's.
            var lines = new System.Collections.Concurrent.ConcurrentQueue<string>();
            NLog.LogManager.Configuration.AddRuleForAllLevels(new NLog.Targets.MethodCallTarget("lines", (e, _) => lines.Enqueue(e.FormattedMessage)));
            // Existing loggers pick up the new rule only after this reconfiguration.
            NLog.LogManager.ReconfigExistingLoggers();
            SignIn(app);
            app.WaitForPage<LandingPage>();
            // Proves that requests were logged at all, so the token check below cannot pass on an
            // empty log.
            Assert.Contains(lines, l => l.StartsWith("HttpClient call"));
            // Sessions are read under `Gate`, and every access token of this user is checked
            // against every captured line.
            lock (app.Cloud.Store.Gate)
                foreach (var session in app.Cloud.Store.Sessions.Values.Where(s => s.UserId == user.Id))
                    Assert.DoesNotContain(lines, l => l.Contains(session.AccessToken));
        }
    
        /// <summary>
        /// Only submits the form; callers wait for the landing page or an error alert themselves.
        /// </summary>
        static void SignIn(RunningApp app, string email = "ann@example.com", string password = "secret1!")
        {
            var page = OpenSignIn(app);
            app.OnUi(() =>
            {
                page.ViewModel.Email = email;
                page.ViewModel.Password = password;
                page.ViewModel.SignInCommand.Execute().Subscribe();
            });
        }

        [Fact]
        public void PendingTermsAreAcceptedAfterSignIn()
        {
            using var app = RunningApp.Start();
            // Pending terms plus a German country give a sign-in that the US terms cannot satisfy.
            var user = AddUser(app, termsAccepted: false);
            lock (app.Cloud.Store.Gate) user.Data["country"] = "DE";
            SignIn(app);
            var terms = app.WaitForPage<TermsAndConditionsPage>();
            // Submitting before the country list loads would send no country, so the test waits
            // for US to be preselected and the spinner to go.
            app.WaitUntil(() => terms.ViewModel.SelectedCountry?.IsoShortName == "US" && !terms.ViewModel.ShowSpinner, "countries loaded");
            app.OnUi(() => terms.ViewModel.TermsSubmitCommand.Execute().Subscribe());

            // The US terms do not cover a German account: the terms page comes again, usable, for the German ones.
            var first = terms;
            // The assignment inside the condition picks up the newest terms page; comparing with
            // `first` makes sure it is a new page instance.
            app.WaitUntil(() => (terms = App.Navigator.CurrentNavigationPage?.CurrentPage as TermsAndConditionsPage) != null && terms != first, "the terms page again");
            var picker = (Xamarin.Forms.Picker)terms.FindByName("CountryPicker");
            // The picker stays input-transparent while loading, so a choice made earlier would be
            // ignored.
            app.WaitUntil(() => !picker.InputTransparent, "the country picker usable");
            // `FindIndex` gives DE's position in the view model's list; setting the picker index
            // selects it as a user would.
            app.OnUi(() => picker.SelectedIndex = terms.ViewModel.Countries.FindIndex(c => c.IsoShortName == "DE"));
            app.Press(terms, "AgreeButton");
            app.WaitForPage<LandingPage>();
            // The German terms id is stored on the same `User` object that `AddUser` returned.
            Assert.Equal("terms-de", user.AcceptedTermsId);
            // Landing alone is not enough; the loading flag must also clear, or the page stays
            // blocked.
            app.WaitUntil(Usable, "the landing page usable");
        }
    
        [Fact]
        public void WrongPasswordShowsTheErrorAndStaysOnSignIn()
        {
            using var app = RunningApp.Start();
            AddUser(app);
            SignIn(app, password: "wrong");
            app.WaitForPage<ErrorAlert>();
            // The alert sits over the sign-in page, so both count as visible.
            Assert.Contains(app.VisiblePages(), p => p is SignInPage);
            Assert.DoesNotContain(app.VisiblePages(), p => p is LandingPage);
        }

        [Fact]
        public void ForgotPasswordSendsTheResetLink()
        {
            using var app = RunningApp.Start();
            AddUser(app);
            var signIn = OpenSignIn(app);
            app.OnUi(() => signIn.ViewModel.ForgotPasswordCommand.Execute().Subscribe());
            // The account must exist (seeded above) for the reset to reach the confirmation modal.
            var page = app.WaitForPage<ForgotPasswordPage>();
            app.OnUi(() =>
            {
                page.ViewModel.Email = "ann@example.com";
                page.ViewModel.SendPasswordResetCommand.Execute().Subscribe();
            });
            app.WaitForPage<ForgotPasswordModalPage>();
        }

        [Fact]
        public void ForgotPasswordForAnUnknownAddressShowsTheError()
        {
            using var app = RunningApp.Start();
            // No account is seeded, so any address is unknown to the store.
            var signIn = OpenSignIn(app);
            app.OnUi(() => signIn.ViewModel.ForgotPasswordCommand.Execute().Subscribe());
            var page = app.WaitForPage<ForgotPasswordPage>();
            app.OnUi(() =>
            {
                page.ViewModel.Email = "nobody@example.com";
                page.ViewModel.SendPasswordResetCommand.Execute().Subscribe();
            });
            app.WaitForPage<ErrorAlert>();
            // The confirmation modal must not appear alongside the error.
            Assert.DoesNotContain(app.VisiblePages(), p => p is ForgotPasswordModalPage);
        }
    
        /// <summary>Welcome, sign up with e-mail, the terms of the first country (the US) read and agreed to.</summary>
        static CreateAccountPage OpenCreateAccount(RunningApp app)
        {
            var welcome = app.WaitForWelcome();
            app.OnUi(() => welcome.ViewModel.SignUpCommand.Execute().Subscribe());
            var modal = app.WaitForPage<CreateAccountModalPage>();
            app.OnUi(() => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
            var terms = app.WaitForPage<TermsAndConditionsPage>();
            app.WaitUntil(() => terms.ViewModel.SelectedCountry?.IsoShortName == "US" && !terms.ViewModel.ShowSpinner, "countries loaded");
            app.OnUi(() => terms.ViewModel.ShowLegalCommand.Execute().Subscribe());
            var eula = app.WaitForPage<EulaPage>();
            // Confirms that the legal text was fetched before going back.
            Assert.Contains("Terms and conditions", eula.ViewModel.EulaContent);
            app.OnUi(() => eula.Navigation.PopAsync());
            // Submitting while the EULA page is still on top would act on the wrong page.
            app.WaitUntil(() => terms.Navigation.NavigationStack.Last() == terms, "terms text closed");
            app.OnUi(() => terms.ViewModel.TermsSubmitCommand.Execute().Subscribe());
            var page = app.WaitForPage<CreateAccountPage>();
            // The form is only returned once loading no longer makes it input-transparent.
            app.WaitUntil(Usable, "the account form usable");
            return page;
        }

        /// <summary>
        /// The password differs from `AddUser`'s default, so sign-up never reuses a seeded
        /// credential by chance.
        /// </summary>
        static void FillAndSubmit(RunningApp app, CreateAccountPage page, string email) => app.OnUi(() =>
        {
            page.ViewModel.FirstName = "Bea";
            page.ViewModel.LastName = "Lund";
            page.ViewModel.Email = email;
            page.ViewModel.Password = "Secret123";
            page.ViewModel.CreateAccountCommand.Execute().Subscribe();
        });

        [Fact]
        public void CreateAccountSignsTheNewUserIn()
        {
            using var app = RunningApp.Start();
            var page = OpenCreateAccount(app);
            FillAndSubmit(app, page, "bea@example.com");
            app.WaitForPage<LandingPage>();
            // The new account is looked up by e-mail, since the app chose its id.
            var user = app.Cloud.Store.UserByEmail("bea@example.com");
            Assert.Equal("terms-us", user.AcceptedTermsId);
            // The country picked on the terms page is stored on the account.
            Assert.Equal("US", Json.Str(user.Data, "country"));
            // A session for the new user shows that sign-up also signed in.
            Assert.Contains(app.Cloud.Store.Sessions.Values, s => s.UserId == user.Id);
        }

        [Fact]
        public void CreateAccountWithATakenAddressShowsTheError()
        {
            using var app = RunningApp.Start();
            // Seeding the same address makes the sign-up collide.
            AddUser(app, email: "bea@example.com");
            var page = OpenCreateAccount(app);
            FillAndSubmit(app, page, "bea@example.com");
            var alert = app.WaitForPage<ErrorAlert>();
            // The expected text comes from the app's own string provider, so the check holds
            // whatever that key's text is.
            app.WaitUntil(() => AlertText(alert) == TranslateExtension.StringProviderService.GetString("create_account_email_taken_error_message"), "the address-taken message");
            Assert.DoesNotContain(app.VisiblePages(), p => p is LandingPage);
            // The failed request must release the loading block, or the user could not correct the
            // form.
            app.WaitUntil(Usable, "the account form usable again");
        }
    
        /// <summary>Signed in, then Account from the menu.</summary>
        static AccountPage OpenAccount(RunningApp app, User user)
        {
            // Signs in with the given account's own credentials, which must match what the store
            // holds.
            SignIn(app, user.Email, user.Password);
            app.WaitForPage<LandingPage>();
            // The account screen opens from the flyout's menu page, as a tap on the menu would.
            app.OnUi(() => ((MenuPage)((Xamarin.Forms.FlyoutPage)Xamarin.Forms.Application.Current.MainPage).Flyout).ViewModel.OpenAccountScreenCommand.Execute().Subscribe());
            return app.WaitForPage<AccountPage>();
        }

        [Fact]
        public void NotificationPreferencesAreSaved()
        {
            using var app = RunningApp.Start();
            var account = OpenAccount(app, AddUser(app));
            app.OnUi(() => account.ViewModel.NotificationsCommand.Execute().Subscribe());
            var page = app.WaitForPage<NotificationPreferencesPage>();
            // The command takes the name of the toggle tapped; here it is the job status one.
            app.OnUi(() => page.ViewModel.SaveSettingsCommand.Execute("JobStatusTap").Subscribe());
            var user = app.Cloud.Store.UserByEmail("ann@example.com");
            // Comparing with `true` also handles a preference that was never written.
            app.WaitUntil(() => Json.Bool(user.NotificationPreferences, "jobStatusNotificationsEnabled") == true, "preferences saved");
            // The toggle must show the value the server now holds.
            app.WaitUntil(() => page.ViewModel.JobStatus, "the toggle shows the saved preference");
        }

        [Fact]
        public void ChangePasswordIsSavedAndThePageCloses()
        {
            using var app = RunningApp.Start();
            var user = AddUser(app);
            var account = OpenAccount(app, user);
            app.OnUi(() => account.ViewModel.ChangePasswordCommand.Execute().Subscribe());
            var page = app.WaitForPage<ChangePasswordPage>();
            app.OnUi(() =>
            {
                page.ViewModel.CurrentPassword = "secret1!";
                page.ViewModel.NewPassword = "Newer1234";
                page.ViewModel.ConfirmPassword = "Newer1234";
                page.ViewModel.ChangePasswordCommand.Execute().Subscribe();
            });
            // The store's `User` object is read directly, so the change is seen as soon as the
            // server applies it.
            app.WaitUntil(() => user.Password == "Newer1234", "password changed");
            // The page counts as closed if it was detached or is no longer on the navigation
            // stack.
            app.WaitUntil(() => page.Parent == null || !page.Navigation.NavigationStack.Contains(page), "change password page closed");
        }

        [Fact]
        public void ChangePasswordWithAWrongCurrentPasswordShowsTheError()
        {
            using var app = RunningApp.Start();
            var user = AddUser(app);
            var account = OpenAccount(app, user);
            app.OnUi(() => account.ViewModel.ChangePasswordCommand.Execute().Subscribe());
            var page = app.WaitForPage<ChangePasswordPage>();
            app.OnUi(() =>
            {
                page.ViewModel.CurrentPassword = "wrong";
                page.ViewModel.NewPassword = "Newer1234";
                page.ViewModel.ConfirmPassword = "Newer1234";
                page.ViewModel.ChangePasswordCommand.Execute().Subscribe();
            });
            app.WaitForPage<ErrorAlert>();
            // The stored password is unchanged after the rejected attempt.
            Assert.Equal("secret1!", user.Password);
        }

        [Fact]
        public void LogOutThenNextStartShowsWelcome()
        {
            using var app = RunningApp.Start();
            var user = AddUser(app);
            var account = OpenAccount(app, user);
            app.OnUi(() => account.ViewModel.LogoutCommand.Execute().Subscribe());
            app.WaitForPage<WelcomePage>();
            // Logout must also remove this user's sessions on the server, not only locally.
            app.WaitUntil(() => !app.Cloud.Store.Sessions.Values.Any(s => s.UserId == user.Id), "session revoked");
            app.Restart();
            app.WaitForPage<WelcomePage>();
            // After the restart there is no session to resume, so the landing page must not
            // appear.
            Assert.DoesNotContain(app.VisiblePages(), p => p is LandingPage);
        }

        [Fact]
        public void DeleteAccountRemovesItAndSignsOut()
        {
            using var app = RunningApp.Start();
            var user = AddUser(app);
            var account = OpenAccount(app, user);
            app.OnUi(() => account.ViewModel.DeleteAccountCommand.Execute().Subscribe());
            var page = app.WaitForPage<DeleteAccountPage>();
            app.OnUi(() => page.ViewModel.DeleteAccountCommand.Execute().Subscribe());
            app.WaitForPage<WelcomePage>();
            // The account is removed from the store, not just signed out.
            Assert.Null(app.Cloud.Store.UserByEmail("ann@example.com"));
        }

        [Fact]
        public void PrivacyPolicyShowsTheTermsOfTheUsersCountry()
        {
            using var app = RunningApp.Start();
            var account = OpenAccount(app, AddUser(app));
            app.OnUi(() => account.ViewModel.PrivacyPolicyCommand.Execute().Subscribe());
            var eula = app.WaitForPage<EulaPage>();
            // The legal text shown is the one for the account's country, US from `AddUser`.
            Assert.Contains("US", eula.ViewModel.EulaContent);
        }
    
        /// <summary>The address stays as it was (the country and state pickers list what the cloud's strings hold, and
        /// the stand-in serves no strings), so only the name is checked.</summary>
        [Fact]
        public void ContactProfileIsReadAndSaved()
        {
            using var app = RunningApp.Start();
            var user = AddUser(app);
            // The profile is set before sign-in, so the account page reads it on open; `stateCode`
            // is an empty string.
            user.ContactProfile = (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(@"{""firstname"":""Ann"",""lastname"":""Berg"",""email"":""ann@example.com"",
                ""billToAddress"":{""address1"":""1 Main St"",""city"":""Springfield"",""countryCode"":""US"",""stateCode"":"""",""postalCode"":""62701""}}");
            var account = OpenAccount(app, user);
            app.OnUi(() => account.ViewModel.AccountInformationCommand.Execute().Subscribe());
            var page = app.WaitForPage<AccountInformationPage>();
            // Both a name field and an address field must load before editing.
            app.WaitUntil(() => page.ViewModel.FirstName == "Ann" && page.ViewModel.City == "Springfield", "profile read");
            app.OnUi(() =>
            {
                page.ViewModel.FirstName = "Anna";
                page.ViewModel.SaveChangesCommand.Execute().Subscribe();
            });
            app.WaitUntil(() => Json.Str(user.ContactProfile, "firstname") == "Anna", "profile saved");
            // The billing address survives a save that only changed the name.
            Assert.Equal("Springfield", Json.Str(user.ContactProfile["billToAddress"], "city"));
            app.WaitUntil(() => !page.Navigation.NavigationStack.Contains(page), "back on the account page");
        }
    
        /// <summary>A profile saved before without a state or postal code is saved again as it was read.</summary>
        [Fact]
        public void ContactProfileWithoutStateAndPostalCodeIsSaved()
        {
            using var app = RunningApp.Start();
            var user = AddUser(app);
            // The billing address has no state, country or postal code keys at all.
            user.ContactProfile = (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(@"{""firstname"":""Ann"",""lastname"":""Berg"",""email"":""ann@example.com"",
                ""billToAddress"":{""address1"":""1 Main St"",""city"":""Springfield""}}");
            var account = OpenAccount(app, user);
            app.OnUi(() => account.ViewModel.AccountInformationCommand.Execute().Subscribe());
            var page = app.WaitForPage<AccountInformationPage>();
            app.WaitUntil(() => page.ViewModel.City == "Springfield", "profile read");
            app.OnUi(() => page.ViewModel.SaveChangesCommand.Execute().Subscribe());
            // Leaving the page shows that the save passed validation with those fields absent.
            app.WaitUntil(() => !page.Navigation.NavigationStack.Contains(page), "saved and back on the account page");
        }

        [Fact]
        public void LanguagePreferenceIsSaved()
        {
            using var app = RunningApp.Start();
            var user = AddUser(app);
            var account = OpenAccount(app, user);
            app.OnUi(() => account.ViewModel.AccountPreferencesCommand.Execute().Subscribe());
            var page = app.WaitForPage<AccountPreferences>();
            app.WaitUntil(() => page.ViewModel.SupportedLanguages?.Count > 0, "languages listed");
            var picker = (Xamarin.Forms.Picker)page.FindByName("LanguagePicker");
            // `OnUi` returns the lambda's value, so the chosen language's name is read on the UI
            // thread.
            var chosen = app.OnUi(() =>
            {
                // The last entry is chosen so the selection differs from the first, which may
                // already be selected.
                picker.SelectedIndex = page.ViewModel.SupportedLanguages.Count - 1;
                page.ViewModel.SaveChangesCommand.Execute().Subscribe();
                return page.ViewModel.SelectedLanguage.Name;
            });
            // The store keeps the language under "language" in the account's data.
            app.WaitUntil(() => Json.Str(user.Data, "language") == chosen, "language saved");
            app.WaitUntil(() => !page.Navigation.NavigationStack.Contains(page), "back on the account page");
        }

        /// <summary>Back while the language is being saved cancels the request (the cloud holds it meanwhile): the save
        /// ends without an error (on a phone an error the page leaves unobserved ends the app), on the account page.</summary>
        [Fact]
        public void LanguageSaveLeftWithBackEndsQuietly()
        {
            using var app = RunningApp.Start();
            var account = OpenAccount(app, AddUser(app));
            app.OnUi(() => account.ViewModel.AccountPreferencesCommand.Execute().Subscribe());
            var page = app.WaitForPage<AccountPreferences>();
            app.WaitUntil(() => page.ViewModel.SupportedLanguages?.Count > 0, "languages listed");
            Exception thrown = null;
            // Every error the command reports is captured; a thrown error here would fail the test
            // below.
            page.ViewModel.SaveChangesCommand.ThrownExceptions.Subscribe(e => thrown = e);
            // Holding `Gate` keeps the cloud from answering, so the save is still running when
            // Back is pressed.
            lock (app.Cloud.Store.Gate)
            {
                app.OnUi(() =>
                {
                    ((Xamarin.Forms.Picker)page.FindByName("LanguagePicker")).SelectedIndex = page.ViewModel.SupportedLanguages.Count - 1;
                    page.ViewModel.SaveChangesCommand.Execute().Subscribe();
                    // The page is popped in the same UI turn as the save starts.
                    return page.Navigation.PopAsync();
                });
                // Waited for while the lock is still held, so the save can only have ended by
                // being cancelled.
                app.WaitUntil(() => !page.ViewModel.SaveChangesCommand.IsExecuting.FirstAsync().Wait(), "the save cancelled");
            }
            app.WaitUntil(() => App.Navigator.CurrentNavigationPage?.CurrentPage is AccountPage, "back on the account page");
            // The cancelled save must not surface as an error.
            Assert.Null(thrown);
        }
    
        /// <summary>With Auth0 sign-in switched on, the welcome page signs in through Auth0, which cannot be reached here: the
        /// app shows its own error and stays signed out.</summary>
        [Fact]
        public void Auth0SignInRefusedShowsTheError()
        {
            using var app = RunningApp.Start();
            app.WaitForWelcome();
            // The feature flag is written under the lock in the shape the app reads from the
            // store.
            lock (app.Cloud.Store.Gate) app.Cloud.Store.Features.Add(new System.Text.Json.Nodes.JsonObject { ["feature"] = "Auth0LoginEnabled", ["status"] = true });
            // A restart makes the app read the feature list again, since the welcome page was
            // already built without it.
            app.Restart();
            var welcome = app.WaitForWelcome();
            // In Auth0 mode the welcome page hides sign-up.
            app.WaitUntil(() => welcome.ViewModel.Auth0Mode && !welcome.ViewModel.SignUpVisible, "Auth0 mode");
            app.OnUi(() => welcome.ViewModel.SignInCommand.Execute().Subscribe());
            var alert = app.WaitForPage<ErrorAlert>();
            // The app shows its own localized Auth0 error rather than a raw failure.
            app.WaitUntil(() => AlertText(alert) == TranslateExtension.StringProviderService.GetString("auth0_sign_in_processing_internal_error_message"), "the Auth0 error");
            Assert.DoesNotContain(app.VisiblePages(), p => p is LandingPage);
            // The operator withdraws it: the next start signs in without Auth0 again.
            lock (app.Cloud.Store.Gate) app.Cloud.Store.Features.Clear();
            app.Restart();
            welcome = app.WaitForWelcome();
            // Sign-up showing again marks the standard sign-in.
            app.WaitUntil(() => welcome.ViewModel.SignUpVisible, "the standard sign-in");
        }
    
        /// <summary>Social sign-in goes through the identity server, which is not run here: the sign-in cannot start and the
        /// app shows its own error, signed out.</summary>
        [Fact]
        public void SocialSignInWithoutTheIdentityServerShowsTheError()
        {
            using var app = RunningApp.Start();
            var welcome = app.WaitForWelcome();
            app.OnUi(() => welcome.ViewModel.SignInCommand.Execute().Subscribe());
            var modal = app.WaitForPage<SignInModalPage>();
            // Google sign-in needs the identity server, so the app fails before it starts.
            app.OnUi(() => modal.ViewModel.GoogleLoginCommand.Execute().Subscribe());
            var alert = app.WaitForPage<ErrorAlert>();
            app.WaitUntil(() => AlertText(alert) == TranslateExtension.StringProviderService.GetString("social_sign_in_preparing_internal_error_message"), "the social sign-in error");
            Assert.DoesNotContain(app.VisiblePages(), p => p is LandingPage);
        }

        /// <summary>Social sign-up agrees to the terms first, then signs in through the identity server (the same error).</summary>
        [Fact]
        public void SocialSignUpAgreesToTermsThenShowsTheSignInError()
        {
            using var app = RunningApp.Start();
            var welcome = app.WaitForWelcome();
            app.OnUi(() => welcome.ViewModel.SignUpCommand.Execute().Subscribe());
            var modal = app.WaitForPage<CreateAccountModalPage>();
            app.OnUi(() => modal.ViewModel.GoogleLoginCommand.Execute().Subscribe());
            var terms = app.WaitForPage<TermsAndConditionsPage>();
            app.WaitUntil(() => terms.ViewModel.SelectedCountry?.IsoShortName == "US" && !terms.ViewModel.ShowSpinner, "countries loaded");
            // Terms are agreed to before the social sign-in is attempted.
            app.OnUi(() => terms.ViewModel.TermsSubmitCommand.Execute().Subscribe());
            var alert = app.WaitForPage<ErrorAlert>();
            app.WaitUntil(() => AlertText(alert) == TranslateExtension.StringProviderService.GetString("social_sign_in_preparing_internal_error_message"), "the social sign-in error");
            // Neither the account form nor the landing page is reached.
            Assert.DoesNotContain(app.VisiblePages(), p => p is CreateAccountPage || p is LandingPage);
        }

        /// <summary>Back from the sign-in page tells analytics of no sign-in; a sign-in then tells of one.</summary>
        [Fact]
        public void SignInLeftWithBackIsNotTrackedAsASignIn()
        {
            using var app = RunningApp.Start();
            AddUser(app);
            // Counts analytics events with the given name in a snapshot, since tracking may add to
            // the list during the read.
            int Tracked(string name) => Com.Adobe.Marketing.Mobile.ACPCore.Tracked.ToArray().Count(t => t.name == name);
            // Baselines are taken before any navigation, so events from earlier starts do not
            // count.
            var (signIns, visits) = (Tracked(Obroria.RobotCore.AnalyticsConstants.Auth.LoggedIn), Tracked("SignInPage was visited."));
            var page = OpenSignIn(app);
            // Going back from the sign-in page must not count as a sign-in.
            app.OnUi(() => page.Navigation.PopAsync());
            var modal = app.WaitForPage<SignInModalPage>();
            app.OnUi(() => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
            // The page's second visit is tracked well after its first leaving.
            app.WaitUntil(() => Tracked("SignInPage was visited.") == visits + 2, "the sign-in page shown again");
            // Checked only after the second visit, so a late sign-in event from the first leaving
            // would already be counted.
            Assert.Equal(signIns, Tracked(Obroria.RobotCore.AnalyticsConstants.Auth.LoggedIn));
            page = app.WaitForPage<SignInPage>();
            app.OnUi(() =>
            {
                page.ViewModel.Email = "ann@example.com";
                page.ViewModel.Password = "secret1!";
                page.ViewModel.SignInCommand.Execute().Subscribe();
            });
            app.WaitForPage<LandingPage>();
            // A real sign-in adds exactly one event.
            app.WaitUntil(() => Tracked(Obroria.RobotCore.AnalyticsConstants.Auth.LoggedIn) == signIns + 1, "the sign-in tracked");
        }

        [Fact]
        public void NotificationPreferencesShowTheCrossWaveAndAirCareSections()
        {
            // Starts already signed in and adds a second product to user "u1" before the app
            // starts.
            var (app, _, _) = RunningApp.SignedInOwner("9003", null, (store, t) => store.AddProduct(store.Users["u1"], "3138"));
            // The tuple is taken apart first, so the app is disposed through a separate `using`
            // variable.
            using var _ = app;
            app.OnUi(() => ((MenuPage)((Xamarin.Forms.FlyoutPage)Xamarin.Forms.Application.Current.MainPage).Flyout).ViewModel.OpenAccountScreenCommand.Execute().Subscribe());
            var account = app.WaitForPage<AccountPage>();
            app.OnUi(() => account.ViewModel.NotificationsCommand.Execute().Subscribe());
            var page = app.WaitForPage<NotificationPreferencesPage>();
            // Both sections are found by name and must be visible at the same time.
            app.WaitUntil(() => ((Xamarin.Forms.View)page.FindByName("CrossWaveToggles")).IsVisible && ((Xamarin.Forms.View)page.FindByName("AirToggles")).IsVisible, "the CrossWave and AirCare sections shown");
        }
    }
}
