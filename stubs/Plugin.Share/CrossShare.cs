// Stand-in for Plugin.Share: this host has no browser, so OpenBrowser opens nothing and answers false.
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class BrowserOptions
    {
    }

    public interface IShare
    {
        Task<bool> OpenBrowser(string url, BrowserOptions options = null);
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static bool IsSupported => true;

        public static IShare Current { get; } = new ShareImplementation();
    }

    public class ShareImplementation : IShare
    {
        public Task<bool> OpenBrowser(string url, BrowserOptions options = null) => Task.FromResult(false);
    }
}
