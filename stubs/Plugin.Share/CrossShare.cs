// Stand-in for Plugin.Share: this host has no browser, so OpenBrowser opens nothing and answers false.
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        /// <summary>The options are an object here: the callers pass none, and a BrowserOptions type in this
        /// namespace would clash with IdentityModel's where both namespaces are imported.</summary>
        Task<bool> OpenBrowser(string url, object options = null);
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
        public Task<bool> OpenBrowser(string url, object options = null) => Task.FromResult(false);
    }
}
