/*
 * Owns the container and the saga subscription for the app's lifetime, and forwards sleep and
 * resume to the background manager, which it resolves from the container on each call.
 */
using System;
using IContainer = SimpleInjector.Container;

namespace Obroria.RobotCore
{
    /// <summary>
    /// Holds the DI container and the subscription that keeps the robot core sagas running.
    /// </summary>
    public class RobotCoreApp : IDisposable
    {
        private readonly IDisposable _sagaDisposable;

        public RobotCoreApp(IContainer container, IDisposable sagaDisposable)
        {
            Container = container;
            _sagaDisposable = sagaDisposable;
        }

        public IContainer Container { get; }

        public void OnSleep()
        {
            Container.GetInstance<IBackgroundManager>().OnSleep();
        }

        public void OnResume()
        {
            Container.GetInstance<IBackgroundManager>().OnResume();
        }

        public void Dispose()
        {
            // The sagas are stopped before the container is disposed, so they no longer run on
            // services that the container disposes.
            _sagaDisposable.Dispose();
            Container.Dispose();
        }
    }
}
