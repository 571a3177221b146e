using System;
using System.Linq;
using System.Text.Json.Nodes;
using Obroria.Stubs.Cloud;
using Obroria.Ui.Landing;
using Obroria.Views;
using Xamarin.Forms;
using Xunit;

namespace Obroria.Tests
{
    public class RestartJobTests
    {
        /// <summary>
        /// Signed in one day, the app opened again the next: the products held from the day before make MQTT connect
        /// while the app is still being built, and the live status must still arrive.
        /// </summary>
        [Fact]
        public void AfterARestartHomeShowsLiveStatusAndOpensTheProduct()
        {
            var (app, thing, landing) = RunningApp.SignedInOwner("2291", new JsonObject { ["status"] = new JsonObject { ["state"] = "idle", ["connected"] = true, ["battery"] = new JsonObject { ["level"] = 80, ["state"] = "normal" } } });
            using var _ = app;
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(), "product card shown");

            app.Restart();
            landing = app.WaitForPage<LandingPage>();
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(c => c.DurableConnectivityStatus), "the robot is shown online");
            lock (app.Cloud.Store.Gate)
            {
                app.Cloud.Store.SetOperatingState(thing, "cleaning");
                app.Cloud.Store.Announce(thing);
            }
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Single().DurableOperationStatus == "ROBOT_CLEANING_STATUS", "the card shows the robot cleaning");
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new ItemTappedEventArgs(null, landing.ViewModel.DurableCardList.First(), 0)));
            app.WaitForPage<ProductControlPage>();
        }
    }
}
