using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.Utils;
using Obroria.VeldeNex;
using Xamarin.Forms;

namespace Obroria
{
    /// <summary>
    /// The Forms application: its resources hold the app's styles. BootstrapApp builds the
    /// container (with the platform's registrations and configuration) through AppBootstrapper;
    /// pages and views resolve from it with GetRegisteredInstance.
    /// </summary>
    public partial class App : Application
    {
        public static Navigator Navigator { get; } = new Navigator();

        ObroriaApp _obroriaApp;

        public App()
        {
            InitializeComponent();
        }

        public void BootstrapApp(IEnumerable<Action<SimpleInjector.Container>> registrations, IAppConfiguration appConfiguration)
        {
            _obroriaApp = AppBootstrapper.Bootstrap(registrations
                .Append(container => container.RegisterInstance(appConfiguration))
                .ToList());
            AppBootstrapper.RegisterTransitionHandlers(Navigator, _obroriaApp.Container);
            MainPage = _obroriaApp.GetStartupPage();
        }

        public T GetRegisteredInstance<T>() where T : class => _obroriaApp.Container.GetInstance<T>();

        public void Shutdown() => _obroriaApp?.Dispose();

        public void AppBackgrounded()
        {
            _obroriaApp?.OnSleep();
            (Navigator.CurrentNavigationPage?.CurrentPage as IAppStateAware)?.OnSleepApplicationAsync();
        }

        public void AppForegrounded()
        {
            _obroriaApp?.OnResume();
            (Navigator.CurrentNavigationPage?.CurrentPage as IAppStateAware)?.OnResumeApplicationAsync();
        }

        protected override void OnSleep() => AppBackgrounded();

        protected override void OnResume() => AppForegrounded();
    }
}
