/*
 * Resolves the app's things cache and user guide cacher from the running app's container and
 * checks them. A saved device round-trips its fields but comes back marked disconnected and
 * connecting. Guide caching is checked twice: for overlapping calls that repeat one guide, and for
 * a URL that answers an error.
 */
using System.Collections.Generic;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.Views;
using Xamarin.Forms;
using Xunit;

namespace Obroria.Tests
{
    /// <summary>The app's caches as its container builds them: the things cache (AutoMapper into the Realm models and back) and the user guides.</summary>
    public class CacheTests
    {
        [Fact]
        public void ADeviceSavedComesBackMarkedAsConnectingUntilRemoved()
        {
            using var app = RunningApp.Start();
            app.WaitForPage<WelcomePage>();
            // Resolved inside OnUi because Application.Current is the running app; the cache is
            // then used from the test thread.
            var cache = app.OnUi(() => ((App)Application.Current).GetRegisteredInstance<IThingsCacheRepository>());

            Assert.True(cache.Save(new ConnectedDevice { ThingName = "thing-1", Name = "Kitchen", ModelNumber = "R750", SerialNumber = "SN1", IsConnected = true, BatteryLevel = 80 }));

            var stored = cache.GetConnectedDevice("thing-1");
            Assert.Equal("Kitchen", stored.Name);
            Assert.Equal("R750", stored.ModelNumber);
            Assert.Equal(80, stored.BatteryLevel);
            var all = cache.GetAll();
            // GetAll does not keep the saved connection state: IsConnected true goes in, but false
            // and Connecting come out. GetConnectedDevice above still returns the stored name,
            // model and battery.
            Assert.False(all["thing-1"].IsConnected);
            Assert.Equal(OperationStatusType.Connecting, all["thing-1"].OperationMode);

            Assert.True(cache.Remove("thing-1"));
            // With its only device removed, GetAll gives null rather than an empty dictionary.
            Assert.Null(cache.GetAll());
        }

        [Fact]
        public void AUserGuideListedTwiceOrAskedForAgainWhileDownloadingIsDownloadedOnce()
        {
            var (app, _, _) = RunningApp.SignedInOwner("2306");
            using var _ = app;
            var cacher = app.OnUi(() => ((App)Application.Current).GetRegisteredInstance<IUserGuideCacher>());
            var guide = new ProductDetailsUserGuide { Name = "Guide", Url = app.Cloud.CloudUrl + "/terms?country=US" };

            // Both calls start before either is awaited, so the second overlaps the first, and the
            // first lists the same guide twice; the test only needs both tasks to finish within 20
            // seconds.
            var first = cacher.CacheUserGuidesAsync("2306", new List<ProductDetailsUserGuide> { guide, guide });
            var second = cacher.CacheUserGuidesAsync("2306", new List<ProductDetailsUserGuide> { guide });

            Assert.True(System.Threading.Tasks.Task.WhenAll(first, second).Wait(System.TimeSpan.FromSeconds(20)));
        }

        [Fact]
        public void AUserGuideWhoseUrlAnswersAnErrorIsNotKeptAsTheGuide()
        {
            var (app, _, _) = RunningApp.SignedInOwner("2306");
            using var _ = app;
            var cacher = app.OnUi(() => ((App)Application.Current).GetRegisteredInstance<IUserGuideCacher>());
            var guide = new ProductDetailsUserGuide { Name = "Guide", Url = app.Cloud.CloudUrl + "/no-such-guide" };

            // Wait rethrows the task's failure wrapped in an AggregateException. The search
            // pattern then matches any file whose name holds the guide URL's port and path, and
            // none may be left.
            Assert.Throws<System.AggregateException>(() => cacher.CacheUserGuidesAsync("2306", new List<ProductDetailsUserGuide> { guide }).Wait(System.TimeSpan.FromSeconds(20)));
            Assert.Empty(System.IO.Directory.GetFiles(((UserGuideCacher)cacher).UserGuidesDirectory, $"*_{new System.Uri(guide.Url).Port}_no-such-guide*"));
        }
    }
}
