using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Obroria.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xunit;

namespace Obroria.Tests
{
    /// <summary>MainActivity through the Android host stand-in starts the app.</summary>
    public class StartTests
    {
        [Fact]
        public void SignedOutStartShowsTheSpinnerThenWelcomePage()
        {
            using var app = RunningApp.Start();
            app.WaitForPage<WelcomePage>();
            var log = app.Log.ToString();
            Assert.True(log.IndexOf("page: Obroria.Views.SpinnerPage", StringComparison.Ordinal) < log.IndexOf("page: Obroria.Views.WelcomePage", StringComparison.Ordinal), log);
        }

        /// <summary>A phone set to a language with no region (a neutral culture such as "de") starts as any other.</summary>
        [Fact]
        public void PhoneLanguageWithoutRegionStarts()
        {
            var (culture, uiCulture) = (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture);
            var (current, currentUi) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture
                = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de");
            try
            {
                using var app = RunningApp.Start();
                app.WaitForPage<WelcomePage>();
            }
            finally
            {
                (CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture) = (culture, uiCulture);
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (current, currentUi);
            }
        }

        /// <summary>A newer version of the app is published: the start offers it, and goes on once it is put off.</summary>
        [Fact]
        public void NewerAppVersionIsOfferedAtTheStart()
        {
            using var app = RunningApp.Start();
            app.WaitForWelcome();
            lock (app.Cloud.Store.Gate) app.Cloud.Store.LatestAppVersions["android"] = "2.0.0";
            app.Restart();
            var offer = app.WaitForPage<Obroria.Ui.Modals.MultiOptionModal>();
            Assert.Equal("icon_white_update", offer.ViewModel.ModalIcon);
            app.OnUi(() => offer.ViewModel.Options[1].Command.Execute(null));
            app.WaitForWelcome();
        }

        /// <summary>Every page and view with XAML that the app's container can make loads its XAML (what a page does
        /// after that with a product or pairing context it has not been given is the jobs' tests' matter).</summary>
        [Fact]
        public void EveryPageAndViewTheContainerMakesLoadsItsXaml()
        {
            // Views made here outside their flow (no product chosen) may break their pipelines, which on a phone ends
            // the app on its UI thread: only their XAML is checked here.
            var onError = ReactiveUI.RxApp.DefaultExceptionHandler;
            ReactiveUI.RxApp.DefaultExceptionHandler = System.Reactive.Observer.Create<Exception>(_ => { });
            try { LoadEachXaml(); }
            finally { ReactiveUI.RxApp.DefaultExceptionHandler = onError; }
        }

        static void LoadEachXaml()
        {
            using var app = RunningApp.Start();
            app.WaitForPage<WelcomePage>();
            var xamlTypes = typeof(App).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && !t.ContainsGenericParameters && typeof(VisualElement).IsAssignableFrom(t)
                    && t.GetCustomAttributes<XamlFilePathAttribute>().Any()
                    && t.GetConstructors().Any(c => c.GetParameters().All(p => p.ParameterType.IsInterface || p.ParameterType.IsClass && p.ParameterType != typeof(string))))
                .ToList();
            var resolve = typeof(App).GetMethod(nameof(App.GetRegisteredInstance));
            var failures = new List<string>();
            foreach (var type in xamlTypes)
            {
                var failure = app.OnUi(() =>
                {
                    try
                    {
                        resolve.MakeGenericMethod(type).Invoke(Application.Current, null);
                        return null;
                    }
                    catch (TargetInvocationException e)
                    {
                        var inner = e.InnerException;
                        while (inner is SimpleInjector.ActivationException && inner.InnerException != null)
                            inner = inner.InnerException;
                        return inner is XamlParseException || (inner.StackTrace ?? "").Contains("InitializeComponent")
                            ? $"{type.FullName}: {inner.GetType().Name}: {inner.Message}" : null;
                    }
                });
                if (failure != null)
                    failures.Add(failure);
            }
            Assert.True(xamlTypes.Count > 100, $"only {xamlTypes.Count} XAML types");
            Assert.True(failures.Count == 0, string.Join("\n", failures));
        }
    }
}
