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
            // With no tokens handed in, the handler starts from the stored credentials. It is set as the API is built,
            // since services built with the container (MQTT, for the products in the cache) call it at once.
            _obroriaApp = AppBootstrapper.Bootstrap(registrations.Append(c => c.RegisterInitializer<IObroriaApi>(api => api.SetHttpHandler(new RefreshTokenHandler(c.GetInstance<ICredentialsService>(), null, null,
                c.GetInstance<IAppStoreForSagas>(), c.GetInstance<ILegacyTokenService>(), c.GetInstance<IAuth0TokenService>(),
                new ObroriaHttpHandler(c.GetInstance<IDeviceInfo>(), c.GetInstance<IHttpMessageHandlerFactory>().GetMessageHandler()))))).ToList());
            var container = _obroriaApp.Container;
            AppBootstrapper.RegisterTransitionHandlers(Navigator, container);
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
