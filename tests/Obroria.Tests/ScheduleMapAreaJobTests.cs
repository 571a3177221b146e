/*
 * Checks that a cleaning schedule limited to one zone picked on the map reaches the robot. The
 * product is opened with one area seeded in its map. The test shows the robot tab until that zone
 * is listed, then adds a schedule on the schedule tab, picks the area mode and taps node 5 on the
 * map page. It then reads the cloud until the robot reports exactly one cleaning, whose label,
 * area id and map id it asserts.
 */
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
        [Fact]
        public void ScheduleCleansTheZonePickedOnTheMap()
        {
            // The seed runs inside SignedInOwner under the store's lock, before sign-in, so the
            // map holds the area from the robot's first answer.
            var (app, thing) = Opened("3377", new JsonObject { ["sv"] = "3.0", ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true } }, (store, t) =>
                store.MapOf(t).Areas.Add(new RosPolygonStamped
                {
                    Header = new RosHeader { FrameId = "at1,ai5" },
                    Polygon = new RosPolygon { Points = new[] { (0.5f, 0.5f), (0.5f, 0.8f), (0.8f, 0.8f), (0.8f, 0.5f) }.Select(p => new RosPoint32 { X = p.Item1, Y = p.Item2 }).ToList() }
                }));
            // Disposing at the test's end ends the app, stops its cloud and deletes its data
            // directory.
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            // The robot view, the product page's first, asks the robot for its map.
            var robot = app.ShowTab<ProductControlMappingRobotView>(page, ProductControlPages.mappingRobot);
            app.WaitUntil(() => robot.ViewModel.AreaListData?.CleanAreaDryPolygonsStamped.Count == 1, "the robot's map and zone are shown");

            var schedules = app.ShowTab<ProductControlV2ScheduleView>(page, ProductControlPages.mappingSchedule);
            app.WaitUntil(() => schedules.ViewModel.CurrentConnectedDevice != null, "schedule view shows the robot");
            // The add button sits in the list's header element, so Press searches from that
            // element and waits until the button takes a touch.
            app.Press(app.OnUi(() => ((IListViewController)Descendants(schedules).OfType<ListView>().Single()).HeaderElement), "AddScheduleButton");
            var edit = app.WaitForPage<EditSchedulePage>();
            app.WaitUntil(() => edit.ViewModel.MapDataPresent, "cleaning selected areas is offered");
            app.OnUi(() =>
            {
                edit.ViewModel.Name = "Kitchen";
                edit.ViewModel.DaySelected.Execute("2").Subscribe();
                edit.ViewModel.AreaModeClicked.Execute().Subscribe();
                // With area mode chosen, saving does not finish the schedule: it goes on to
                // EditScheduleMapAreaPage, where the zone is picked.
                edit.ViewModel.SaveCommand.Execute().Subscribe();
            });
            var area = app.WaitForPage<EditScheduleMapAreaPage>();
            var map = app.OnUi(() =>
            {
                var view = Descendants(area).OfType<MapView>().Single();
                view.Layout(new Rectangle(0, 0, 1080 / 2.75, 500));
                return view;
            });
            // The node with Id 5 is the one the cloud must later report as areaid "5".
            app.OnUi(() => map.SelectedNodes.Add(map.MapNodes.Single(n => n.Id == 5)));
            app.WaitUntil(() => area.ViewModel.CanExecute, "the zone is picked");
            app.OnUi(() => area.ViewModel.SaveCommand.Execute().Subscribe());

            // The reported settings are read under the store's Gate lock, as WaitForCloud does.
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return thing.Reported["settings"]?["cleanings"]?.AsObject().Count == 1; }, "the schedule is saved on the robot");
            lock (app.Cloud.Store.Gate)
            {
                var saved = thing.Reported["settings"]["cleanings"].AsObject().Single().Value;
                Assert.Equal("Kitchen", Json.Str(saved, "label"));
                Assert.Equal("5", saved["areaid"]?.ToString());
                Assert.False(string.IsNullOrEmpty(saved["mapid"]?.ToString()));
            }
            // After the save the app returns to the product page.
            app.WaitForPage<ProductControlPageV2>();
        }
    }
}
