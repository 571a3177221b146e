/*
 * Wraps Xamarin.Forms calls behind an interface: main-thread dispatch, styles from resources,
 * image sources from files, the runtime platform, and opening a URL in a browser or as a URI.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obroria.Utils
{
    public interface IXamarinFormsDevice
    {
        void BeginInvokeOnMainThread(Action action);
        Style GetStyleFromResources(string name);
        ImageSource ImageSourceFromFile(string file);
        string GetRuntimePlatform();
        Task LaunchBrowser(string url);
        Task LaunchUri(string url);
    }
}
