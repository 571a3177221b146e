using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.Networking;
using Obroria.RobotCore.Startup;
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
            // The platform's registrations hold the IAppConfiguration already.
            _obroriaApp = AppBootstrapper.Bootstrap(registrations.ToList());
            var container = _obroriaApp.Container;
            AppBootstrapper.RegisterTransitionHandlers(Navigator, container);
            // With no tokens handed in, the handler starts from the stored credentials.
            container.GetInstance<IObroriaApi>().SetHttpHandler(new RefreshTokenHandler(container.GetInstance<ICredentialsService>(), null, null,
                container.GetInstance<IAppStoreForSagas>(), container.GetInstance<ILegacyTokenService>(), container.GetInstance<IAuth0TokenService>(),
                new ObroriaHttpHandler(container.GetInstance<IDeviceInfo>(), container.GetInstance<IHttpMessageHandlerFactory>().GetMessageHandler())));
            MainPage = _obroriaApp.GetStartupPage();
            // Its outcome is dispatched; the navigation saga routes it to the welcome, terms or landing page.
            _ = container.GetInstance<IAppInitializationService>().Initialize();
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
