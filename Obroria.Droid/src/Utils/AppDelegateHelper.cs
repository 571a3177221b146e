/*
 * Supplies a notification-token stream that completes at once without emitting, so subscribers
 * never receive a token from it.
 */
using System;
using System.Reactive.Linq;
using Obroria.Utils;

namespace Obroria.Droid.Utils
{
    public class AppDelegateHelper : IAppDelegateHelper
    {
        public IObservable<string> NotificationToken
        {
            get { return Observable.Empty<string>(); }
        }
    }
}
