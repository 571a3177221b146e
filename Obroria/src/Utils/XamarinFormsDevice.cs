/*
 * Instance wrapper over static Xamarin.Forms and Xamarin.Essentials calls behind
 * IXamarinFormsDevice: main-thread dispatch, style and image lookup, platform name, and opening
 * URLs.
 */
using System;
using System.Threading.Tasks;
using StructuredLogging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obroria.Utils
{
    public class XamarinFormsDevice : IXamarinFormsDevice
    {
        public void BeginInvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }

        public Style GetStyleFromResources(string name)
        {
            // The resource is cast to Style, so a key holding any other type throws
            // InvalidCastException.
            return (Style)Xamarin.Forms.Application.Current.Resources[name];
        }

        public ImageSource ImageSourceFromFile(string file)
        {
            return ImageSource.FromFile(file);
        }

        public string GetRuntimePlatform()
        {
            return Device.RuntimePlatform;
        }

        public async Task LaunchBrowser(string url)
        {
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    // The Uri constructor throws on a malformed address. That error, like any
                    // failure from Browser.OpenAsync, is logged as a warning and swallowed, so the
                    // returned task completes normally.
                    Uri stringToUrl = new Uri(url);
                    StructuredLogger.Debug("Open URL " + url);
                    await Browser.OpenAsync(stringToUrl);
                }
                else
                {
                    StructuredLogger.Warn("Unable to open browser for url: " + url);
                }
            }
            catch (Exception e)
            {
                StructuredLogger.Warn($"Exception while opening page-{url}-{e}");
            }
        }

        public async Task LaunchUri(string url)
        {
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    Uri stringToUrl = new Uri(url);
                    StructuredLogger.Debug("Open URL " + url);
                    // Launcher hands the URI to whichever app handles its scheme, whereas
                    // LaunchBrowser opens it through Browser; errors are handled the same way.
                    await Launcher.OpenAsync(stringToUrl);
                }
                else
                {
                    StructuredLogger.Warn("Unable to open browser for url: " + url);
                }
            }
            catch (Exception e)
            {
                StructuredLogger.Warn($"Exception while opening page-{url}-{e}");
            }
        }
    }
}
