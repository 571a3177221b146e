/*
 * Holds the RobotCoreApp and the saga subscription, and forwards sleep and resume to the core app.
 * It builds the startup page, an ObroriaNavigationPage rooted at SpinnerPage. It also publishes
 * itself through the static Current, which AppBootstrapper uses to resolve HomePage.
 */
using System;
using System.Reactive.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Obroria.Constants;
using Obroria.Controls;
using Obroria.Factories;
using Obroria.Models;
using Obroria.Utilities;
using Obroria.ViewModels;
using Obroria.Views;
using Obroria.Redux;
using Obroria.Services;
using ReactiveUI;
using NLog;
using Obroria.RobotCore;

namespace Obroria.VeldeNex
{
    public class ObroriaApp : IDisposable
    {
        private readonly RobotCoreApp _robotCoreApp;
        private readonly IDisposable _sagaDisposable;
        private readonly SimpleInjector.Container _container;

        public static ObroriaApp Current { get; private set; }


        /// <summary>
        /// Returns the injected container, whereas GetAppContainer returns the core app's
        /// container. These are different objects unless the caller passed the same one.
        /// </summary>
        public SimpleInjector.Container Container => _container;
  

        public ObroriaApp(RobotCoreApp robotCoreApp, IDisposable sagaDisposable, SimpleInjector.Container container)
        {
            // Current is set before the fields and always points at the most recently constructed
            // instance.
            Current = this;
            _container = container;
            _robotCoreApp = robotCoreApp;
            _sagaDisposable = sagaDisposable;
        }

        public void Dispose()
        {
            // The core app is disposed before the saga subscription. Current is not cleared.
            _robotCoreApp.Dispose();
            _sagaDisposable.Dispose();
        }

        public Page GetStartupPage()
        {
            return new ObroriaNavigationPage(_robotCoreApp.Container.GetInstance<SpinnerPage>());
        }

        public SimpleInjector.Container GetAppContainer()
        {
            return _robotCoreApp.Container;
        }

        public void OnSleep()
        {
            _robotCoreApp.OnSleep();
        }

        public void OnResume()
        {
            _robotCoreApp.OnResume();
        }
    }
}
