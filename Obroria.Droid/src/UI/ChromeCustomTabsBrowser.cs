using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using IdentityModel.OidcClient.Browser;
using Obroria.Droid;
using Obroria.Utils;
using Plugin.CurrentActivity;

namespace XamarinFormsClient.Droid.UI
{
    /// <summary>
    /// Opens the sign-in page in the phone's browser. The sign-in completes when the browser
    /// redirects back to the app, which oidccallbackactivity hands on through its Callbacks event.
    /// </summary>
    public class ChromeCustomTabsBrowser : ICustomBrowser
    {
        private TaskCompletionSource<BrowserResult> _pending;

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            // A sign-in still open is given up for the new one.
            Finish(new BrowserResult { ResultType = BrowserResultType.UserCancel });
            var pending = new TaskCompletionSource<BrowserResult>();
            _pending = pending;
            cancellationToken.Register(() => pending.TrySetCanceled());

            oidccallbackactivity.Callbacks -= OnCallback;
            oidccallbackactivity.Callbacks += OnCallback;

            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(options.StartUrl));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
            return pending.Task;
        }

        /// <summary>
        /// Called when the app comes back to the front: a sign-in that has not redirected back by
        /// then was left in the browser by the user.
        /// </summary>
        public void HandleBackButton()
        {
            Finish(new BrowserResult { ResultType = BrowserResultType.UserCancel });
        }

        public void Unsubscribe()
        {
            oidccallbackactivity.Callbacks -= OnCallback;
        }

        private void OnCallback(string url)
        {
            Finish(new BrowserResult { ResultType = BrowserResultType.Success, Response = url });
        }

        private void Finish(BrowserResult result)
        {
            Interlocked.Exchange(ref _pending, null)?.TrySetResult(result);
        }
    }
}
