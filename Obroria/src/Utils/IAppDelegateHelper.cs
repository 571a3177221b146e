/*
 * Exposes a notification token as an observable stream of strings.
 */
using System;

namespace Obroria.Utils
{
    public interface IAppDelegateHelper
    {
        IObservable<string> NotificationToken { get; }
    }
}
