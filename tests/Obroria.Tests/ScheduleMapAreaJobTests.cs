using System;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Obroria.Stubs.Cloud;
using Obroria.Ui.Landing;
using Obroria.Ui.Mapping;
using Obroria.Ui.ProductControl.Scheduling;
using Obroria.Ui.ProductControlV2;
using Obroria.Ui.ProductControlV2.Products.Mapping;
using Obroria.Ui.ProductControlV2.Scheduling;
using Obroria.Views;
using Xamarin.Forms;
using Xunit;
using static Obroria.Tests.RunningApp;

namespace Obroria.Tests
{
    public class ScheduleMapAreaJobTests
    {
        /// <summary>Taps on the page shown until the next page opens (a tap while the page is still being replaced is lost).</summary>
        static TNext Tap<TPage, TNext>(RunningApp app, Action<TPage> tap) where TPage : Page where TNext : Page
        {
            for (var attempt = 1; ; attempt++)
            {
                var page = app.WaitForPage<TPage>();
                app.OnUi(() => tap(page));
                try { return app.WaitForPage<TNext>(attempt < 3 ? 3 : 20); }
                catch (TimeoutException) when (attempt < 3) { }
            }
        }

        [Fact]
        public void ScheduleCleansTheZonePickedOnTheMap()
        {
            var app = RunningApp.Start();
            using var _ = app;
            Thing thing;
            lock (app.Cloud.Store.Gate)
            {
                var user = app.Cloud.Store.Users["u1"] = new User { Id = "u1", Email = "owner@example.com", Password = "pw", AcceptedTermsId = "terms-us", Data = new JsonObject { ["email"] = "owner@example.com", ["country"] = "US" } };
                thing = app.Cloud.Store.AddProduct(user, "3377");
                thing.Reported = new JsonObject { ["sv"] = "3.0", ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true } };
                app.Cloud.Store.MapOf(thing).Areas.Add(new RosPolygonStamped
                {
                    Header = new RosHeader { FrameId = "at1,ai5" },
                    Polygon = new RosPolygon { Points = new[] { (0.5f, 0.5f), (0.5f, 0.8f), (0.8f, 0.8f), (0.8f, 0.5f) }.Select(p => new RosPoint32 { X = p.Item1, Y = p.Item2 }).ToList() }
                });
            }
            app.WaitForWelcome();
            Tap<WelcomePage, SignInModalPage>(app, welcome => welcome.ViewModel.SignInCommand.Execute().Subscribe());
            var signIn = Tap<SignInModalPage, SignInPage>(app, modal => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
            app.OnUi(() => { signIn.ViewModel.Email = "owner@example.com"; signIn.ViewModel.Password = "pw"; signIn.ViewModel.SignInCommand.Execute().Subscribe(); });
            var landing = app.WaitForPage<LandingPage>();
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(c => c.DurableConnectivityStatus), "the robot is shown online");
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new ItemTappedEventArgs(null, landing.ViewModel.DurableCardList.First(), 0)));
            var page = app.WaitForPage<ProductControlPageV2>();
            // The robot view, the product page's first, asks the robot for its map.
            var robot = app.ShowTab<ProductControlMappingRobotView>(page, ProductControlPages.mappingRobot);
            app.WaitUntil(() => robot.ViewModel.AreaListData?.CleanAreaDryPolygonsStamped.Count == 1, "the robot's map and zone are shown");

            var schedules = app.ShowTab<ProductControlV2ScheduleView>(page, ProductControlPages.mappingSchedule);
            app.WaitUntil(() => schedules.ViewModel.CurrentConnectedDevice != null, "schedule view shows the robot");
            app.Press(app.OnUi(() => ((IListViewController)Descendants(schedules).OfType<ListView>().Single()).HeaderElement), "AddScheduleButton");
            var edit = app.WaitForPage<EditSchedulePage>();
            app.WaitUntil(() => edit.ViewModel.MapDataPresent, "cleaning selected areas is offered");
            app.OnUi(() =>
            {
                edit.ViewModel.Name = "Kitchen";
                edit.ViewModel.DaySelected.Execute("2").Subscribe();
                edit.ViewModel.AreaModeClicked.Execute().Subscribe();
                edit.ViewModel.SaveCommand.Execute().Subscribe();
            });
            var area = app.WaitForPage<EditScheduleMapAreaPage>();
            var map = app.OnUi(() =>
            {
                var view = Descendants(area).OfType<MapView>().Single();
                view.Layout(new Rectangle(0, 0, 1080 / 2.75, 500));
                return view;
            });
            app.OnUi(() => map.SelectedNodes.Add(map.MapNodes.Single(n => n.Id == 5)));
            app.WaitUntil(() => area.ViewModel.CanExecute, "the zone is picked");
            app.OnUi(() => area.ViewModel.SaveCommand.Execute().Subscribe());

            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return thing.Reported["settings"]?["cleanings"]?.AsObject().Count == 1; }, "the schedule is saved on the robot");
            lock (app.Cloud.Store.Gate)
            {
                var saved = thing.Reported["settings"]["cleanings"].AsObject().Single().Value;
                Assert.Equal("Kitchen", Json.Str(saved, "label"));
                Assert.Equal("5", saved["areaid"]?.ToString());
                Assert.False(string.IsNullOrEmpty(saved["mapid"]?.ToString()));
            }
            app.WaitForPage<ProductControlPageV2>();
        }
    }
}
