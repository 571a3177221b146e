/*
 * Lets a caller give the success, error and cancel handling as lambdas instead of writing an
 * AuthorizeListener subclass. The listener keeps no state apart from the three delegates.
 */
using System;
using Com.Amazon.Identity.Auth.Device;
using Com.Amazon.Identity.Auth.Device.Api.Authorization;

namespace Obroria.Droid
{
    /// <summary>
    /// A Login with Amazon listener that hands each outcome to the delegate given for it.
    /// </summary>
    public class DelegateAuthorizeListener : AuthorizeListener
    {
        /// <summary>
        /// All three delegates must be non-null, because each callback invokes its delegate
        /// directly with no null check.
        /// </summary>
        private readonly Action<AuthorizeResult> _onSuccess;
        private readonly Action<AuthError> _onError;
        private readonly Action<AuthCancellation> _onCancel;

        public DelegateAuthorizeListener(Action<AuthorizeResult> onSuccess, Action<AuthError> onError, Action<AuthCancellation> onCancel)
        {
            _onSuccess = onSuccess;
            _onError = onError;
            _onCancel = onCancel;
        }

        public override void OnSuccess(AuthorizeResult p0) => _onSuccess(p0);

        public override void OnError(AuthError p0) => _onError(p0);

        public override void OnCancel(AuthCancellation p0) => _onCancel(p0);
    }
}
