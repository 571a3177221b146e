using System;
using System.Linq;
using Obroria.Stubs.Cloud;
using Obroria.Ui.Alerts;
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
            var user = new User { Id = Guid.NewGuid().ToString(), Email = email, Password = password, AcceptedTermsId = termsAccepted ? "terms-us" : null };
            user.Data["email"] = email;
            user.Data["country"] = "US";
            lock (app.Cloud.Store.Gate) app.Cloud.Store.Users[user.Id] = user;
            return user;
        }

        static SignInPage OpenSignIn(RunningApp app)
        {
            var welcome = app.WaitForPage<WelcomePage>();
            app.OnUi(() => welcome.ViewModel.SignInCommand.Execute().Subscribe());
            var modal = app.WaitForPage<SignInModalPage>();
            app.OnUi(() => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
            return app.WaitForPage<SignInPage>();
        }

        [Fact]
        public void SignInWithEmailThenNextStartReachesLanding()
        {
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
            app.Restart();
            app.WaitForPage<LandingPage>();
        }
    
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
            var user = AddUser(app, termsAccepted: false);
            SignIn(app);
            var terms = app.WaitForPage<TermsAndConditionsPage>();
            app.WaitUntil(() => terms.ViewModel.SelectedCountry?.IsoShortName == "US" && !terms.ViewModel.ShowSpinner, "countries loaded");
            app.OnUi(() => terms.ViewModel.TermsSubmitCommand.Execute().Subscribe());
            app.WaitForPage<LandingPage>();
            Assert.Equal("terms-us", user.AcceptedTermsId);
        }
    
        [Fact]
        public void WrongPasswordShowsTheErrorAndStaysOnSignIn()
        {
            using var app = RunningApp.Start();
            AddUser(app);
            SignIn(app, password: "wrong");
            app.WaitForPage<ErrorAlert>();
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
            var signIn = OpenSignIn(app);
            app.OnUi(() => signIn.ViewModel.ForgotPasswordCommand.Execute().Subscribe());
            var page = app.WaitForPage<ForgotPasswordPage>();
            app.OnUi(() =>
            {
                page.ViewModel.Email = "nobody@example.com";
                page.ViewModel.SendPasswordResetCommand.Execute().Subscribe();
            });
            app.WaitForPage<ErrorAlert>();
            Assert.DoesNotContain(app.VisiblePages(), p => p is ForgotPasswordModalPage);
        }
    }
}
