/*
 * Drives the mapping robot's edit and targeted-clean pages end to end against the stub cloud,
 * checking what the stub store keeps and which commands the robot receives. Each test signs in an
 * owner with a docked model-3377 robot, seeds areas or schedules when it needs them, opens the
 * robot from the home page and waits for its map. Taps run on the UI thread through app.OnUi, and
 * every read or write of the store's maps, areas and commands happens under Store.Gate.
 * TapWithMapSettled gates each tap that opens a map page, and LaidOut gives that page's map a
 * phone's width before it is used.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Obroria.Stubs.Cloud;
using Obroria.Ui.Landing;
using Obroria.Ui.Mapping;
using Obroria.Ui.ProductControlV2.Products.Mapping;
using Obroria.Views;
using Xamarin.Forms;
using Xunit;
using static Obroria.Tests.RunningApp;

namespace Obroria.Tests
{
    public class MapJobTests
    {
        /// <summary>A signed-in account with one docked mapping robot, on the home page.</summary>
        static (RunningApp App, Thing Thing, LandingPage Landing) SignedInWithMappingRobot() => SignedInOwner("3377", new JsonObject
        {
            ["sv"] = "3.0",
            ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true, ["battery"] = new JsonObject { ["level"] = 90, ["state"] = "normal" } }
        });

        /// <summary>Taps the robot on the home page; its product page shows the robot view and the map the robot sends it.</summary>
        static ProductControlMappingRobotView OpenRobot(RunningApp app, LandingPage landing)
        {
            // Launching needs the robot's card on the list; waiting for an online card also shows
            // that the robot's state has reached the home page.
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(c => c.DurableConnectivityStatus), "the robot is shown online");
            // Stands in for a tap on the list: the first card, that of the only robot signed in,
            // goes to the launch handler as the tapped item at index 0.
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new ItemTappedEventArgs(null, landing.ViewModel.DurableCardList.First(), 0)));
            var page = app.WaitForPage<ProductControlPageV2>();
            // The robot view the page's carousel shows first.
            var view = app.WaitForView<ProductControlMappingRobotView>(page);
            // Callers go on to tap commands that work on the map, so both the map and the area
            // list are awaited here.
            app.WaitUntil(() => view.ViewModel.HasMap && view.ViewModel.AreaListData != null, "the robot's map and areas are shown");
            return view;
        }

        /// <summary>
        /// Taps once the robot view holds all of the robot's last area lists, the robot held quiet meanwhile. (Under a test
        /// runner ReactiveUI's main-thread scheduler is the current thread, so each list arriving replaces the view's list,
        /// null first, on the MQTT thread, not on the UI thread that a command reads it on.)
        /// </summary>
        static void TapWithMapSettled(RunningApp app, Thing thing, ProductControlMappingRobotView view, Action tap)
        {
            // The lock is held across the check and the tap, so the stub cannot send a newer list
            // between them. The for loop's Sleep runs once the lock is released, every 50 ms,
            // until the 20-second deadline.
            var until = DateTime.UtcNow.AddSeconds(20);
            for (; ; System.Threading.Thread.Sleep(50))
                lock (app.Cloud.Store.Gate)
                {
                    var sent = app.Cloud.Store.MapOf(thing).AreasSent;
                    // Passes only when the view's list carries the checked frame prefix and a
                    // stamp no older than the store's AreasSent, so the newest list sent has
                    // arrived. A null list, which each arrival passes through, makes the ?. chain
                    // null and so fails the == true test.
                    if (app.OnUi(() => view.ViewModel.AreaListData?.RosHeader.Frame_id.StartsWith("ev9,") == true && view.ViewModel.AreaListData.RosHeader.Stamp >= sent))
                    {
                        app.OnUi(tap);
                        return;
                    }
                    // Checked after the test, so a list that settles right at the deadline is
                    // still tapped.
                    if (DateTime.UtcNow > until) throw new TimeoutException("the robot's area lists never settled");
                }
        }

        /// <summary>As the platform lays out a shown page: its map fills the screen's width (the host's 1080 pixels at density 2.75).</summary>
        static MapView LaidOut(RunningApp app, Page page) => app.OnUi(() =>
        {
            var map = Descendants(page).OfType<MapView>().Single();
            // 1080 / 2.75 is about 392.7 layout units wide, the screen's width; the height of 500
            // is fixed.
            map.Layout(new Rectangle(0, 0, 1080 / 2.75, 500));
            return map;
        });

        [Fact]
        public void ZoneDrawnOnTheMapIsKeptByTheRobotAndCleaned()
        {
            var (app, thing, landing) = SignedInWithMappingRobot();
            using var _ = app;
            var view = OpenRobot(app, landing);
            TapWithMapSettled(app, thing, view, () => view.ViewModel.EditCommand.Execute().Subscribe());
            var edit = app.WaitForPage<MappingEditPage>();
            LaidOut(app, edit);
            // Each add command draws one item on the map. The counts start at 10, as the
            // remove-all test shows, so one of each leaves 9 apiece.
            app.OnUi(() => edit.ViewModel.AddKeepInZoneCommand.Execute().Subscribe());
            app.OnUi(() => edit.ViewModel.AddKeepOutZoneCommand.Execute().Subscribe());
            app.OnUi(() => edit.ViewModel.AddVirtualWallCommand.Execute().Subscribe());
            app.WaitUntil(() => edit.ViewModel.KeepInsRemainingCount == 9 && edit.ViewModel.KeepOutsRemainingCount == 9 && edit.ViewModel.VirtualWallsRemainingCount == 9, "a zone, a keep-out and a wall are drawn");
            // Save closes the edit page; the areas reach the store later, hence the wait below for
            // three of them.
            app.OnUi(() => edit.ViewModel.SaveCommand.Execute().Subscribe());
            // The edit page opens straight above the root page (the home page here), and closes back to it.
            landing = app.WaitForPage<LandingPage>();
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return app.Cloud.Store.Maps[thing.Name].Areas.Count == 3; }, "the robot keeps the zone, the keep-out and the wall");
            int id;
            lock (app.Cloud.Store.Gate)
            {
                var areas = app.Cloud.Store.Maps[thing.Name].Areas;
                // The three saved areas carry types 1, 6 and 8 in their frame ids, one for each
                // item drawn.
                Assert.Equal(new[] { 1, 6, 8 }, areas.Select(a => RobotMap.Number(a.Header.FrameId, "at")).OrderBy(t => t));
                // Saved ids run from 1 up to one below TemporaryAreaIdMin.
                Assert.All(areas, a => Assert.InRange(RobotMap.Number(a.Header.FrameId, "ai"), 1, RobotMap.TemporaryAreaIdMin - 1));
                // The type-8 area holds two points, as a wall drawn as a line would.
                Assert.Equal(2, areas.Single(a => RobotMap.Number(a.Header.FrameId, "at") == 8).Polygon.Points.Count);
                // The type-1 area's id is kept to pick the same zone on the targeted-clean page.
                id = RobotMap.Number(areas.Single(a => RobotMap.Number(a.Header.FrameId, "at") == 1).Header.FrameId, "ai");
            }

            // Reopens the robot from the home page that the save returned to; the wait for one
            // dry-clean zone and one wall shows the robot now sends the saved areas.
            view = OpenRobot(app, landing);
            app.WaitUntil(() => view.ViewModel.AreaListData?.CleanAreaDryPolygonsStamped.Count == 1 && view.ViewModel.AreaListData?.VirtualWallPolygonsStamped.Count == 1, "the robot's areas are shown");
            TapWithMapSettled(app, thing, view, () => view.ViewModel.TargetedCleanCommand.Execute().Subscribe());
            var clean = app.WaitForPage<MappingTargetedCleanPage>();
            var map = LaidOut(app, clean);
            // As a tap on the zone does.
            app.OnUi(() => map.SelectedNodes.Add(map.MapNodes.Single(n => n.Id == id)));
            app.WaitUntil(() => clean.ViewModel.StartCleaningButtonEnabled, "the zone is selected");
            app.OnUi(() => clean.ViewModel.StartCleaningCommand.Execute().Subscribe());
            app.WaitForPage<ProductControlPageV2>();
            // LastOrDefault and ?. keep the check false, rather than throwing, while no command
            // has been sent yet.
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return thing.Commands.LastOrDefault()?["cmd"]?.ToString() == "areaClean"; }, "the robot is sent to clean the zone");
            lock (app.Cloud.Store.Gate)
            {
                // The clean command names the saved zone by its id, and the stub now reports the
                // robot as cleaning.
                Assert.Equal(id.ToString(), thing.Commands.Last()["areaid"].ToString());
                Assert.Equal("cleaning", thing.Reported["state"]["state"].ToString());
            }
        }

        /// <summary>
        /// Builds an area as the robot stores it: the frame id carries the type and the id, and the
        /// floats pair up into points. So Area(8, 3, 0.3f, 1f, 1.6f, 1f) gives the two points (0.3,
        /// 1) and (1.6, 1); an odd last float is dropped by the integer halving.
        /// </summary>
        static RosPolygonStamped Area(int type, int id, params float[] xy) => new RosPolygonStamped
        {
            Header = new RosHeader { FrameId = $"at{type},ai{id}" },
            Polygon = new RosPolygon { Points = Enumerable.Range(0, xy.Length / 2).Select(i => new RosPoint32 { X = xy[2 * i], Y = xy[2 * i + 1] }).ToList() }
        };

        [Fact]
        public void RemoveAllDropsTheZonesKeepOutsAndWallsTheRobotKeeps()
        {
            var (app, thing, landing) = SignedInWithMappingRobot();
            using var _ = app;
            lock (app.Cloud.Store.Gate)
            {
                var map = app.Cloud.Store.MapOf(thing);
                // Seeded under the lock before the robot is opened, so its first area list already
                // holds all four; the type-7 area is the room the test expects to survive.
                map.Areas.Add(Area(1, 1, 0.5f, 0.5f, 0.5f, 0.8f, 0.8f, 0.8f, 0.8f, 0.5f));
                map.Areas.Add(Area(6, 2, 1.2f, 0.5f, 1.2f, 0.8f, 1.5f, 0.8f, 1.5f, 0.5f));
                map.Areas.Add(Area(8, 3, 0.3f, 1f, 1.6f, 1f));
                map.Areas.Add(Area(7, 4, 0.05f, 0.05f, 0.05f, 1.4f, 1.9f, 1.4f, 1.9f, 0.05f));
            }
            var view = OpenRobot(app, landing);
            app.WaitUntil(() => view.ViewModel.AreaListData?.VirtualWallPolygonsStamped.Count == 1 && view.ViewModel.AreaListData?.RoomPolygonsStamped.Count == 1, "the robot's areas are shown");
            TapWithMapSettled(app, thing, view, () => view.ViewModel.EditCommand.Execute().Subscribe());
            var edit = app.WaitForPage<MappingEditPage>();
            LaidOut(app, edit);
            // Remove all asks for confirmation, and the first option confirms it.
            app.OnUi(() => edit.ViewModel.RemoveAllCommand.Execute().Subscribe());
            var confirm = app.WaitForPage<Obroria.Ui.Modals.MultiOptionModal>();
            app.OnUi(() => confirm.ViewModel.Options[0].Command.Execute(null));
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return app.Cloud.Store.Maps[thing.Name].Areas.Count == 1; }, "the robot drops all but the room");
            lock (app.Cloud.Store.Gate)
                Assert.Equal("at7,ai4", app.Cloud.Store.Maps[thing.Name].Areas.Single().Header.FrameId);
            // Removing frees the drawn items again: each remaining count is back to 10.
            Assert.True(app.OnUi(() => edit.ViewModel.KeepInsRemainingCount == 10 && edit.ViewModel.KeepOutsRemainingCount == 10 && edit.ViewModel.VirtualWallsRemainingCount == 10));
        }

        [Fact]
        public void RemoveAllDeletesEveryScheduleOfTheRemovedZonesOnly()
        {
            // A schedule entry for one area, enabled at 07:00 on day "1"; only the areaid varies
            // between entries.
            JsonObject Cleaning(int area) => new JsonObject { ["enable"] = true, ["start"] = "07:00", ["days"] = new JsonArray("1"), ["areaid"] = area };
            // Schedules a and b point at area 1, the zone seeded below; c points at area 5, the
            // type-9 clean spot.
            var (app, thing, landing) = SignedInOwner("3377", new JsonObject
            {
                ["sv"] = "3.0",
                ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true, ["battery"] = new JsonObject { ["level"] = 90, ["state"] = "normal" } },
                ["settings"] = new JsonObject { ["cleanings"] = new JsonObject { ["a"] = Cleaning(1), ["b"] = Cleaning(1), ["c"] = Cleaning(5) } }
            });
            using var _ = app;
            lock (app.Cloud.Store.Gate)
            {
                var map = app.Cloud.Store.MapOf(thing);
                map.Areas.Add(Area(1, 1, 0.5f, 0.5f, 0.5f, 0.8f, 0.8f, 0.8f, 0.8f, 0.5f));
                map.Areas.Add(Area(9, 5, 1.2f, 0.5f, 1.2f, 0.8f, 1.5f, 0.8f, 1.5f, 0.5f));
            }
            var view = OpenRobot(app, landing);
            app.WaitUntil(() => view.ViewModel.AreaListData?.CleanSpotPolygonsStamped.Count == 1 && view.ViewModel.AreaListData?.CleanAreaDryPolygonsStamped.Count == 1, "the robot's zone and clean spot are shown");
            TapWithMapSettled(app, thing, view, () => view.ViewModel.EditCommand.Execute().Subscribe());
            var edit = app.WaitForPage<MappingEditPage>();
            LaidOut(app, edit);
            app.OnUi(() => edit.ViewModel.RemoveAllCommand.Execute().Subscribe());
            var confirm = app.WaitForPage<Obroria.Ui.Modals.MultiOptionModal>();
            app.OnUi(() => confirm.ViewModel.Options[0].Command.Execute(null));
            // Remove all deletes a and b, the two schedules of the removed zone, leaving one
            // schedule in the cloud.
            WaitForCloud(app, () => Cleanings(app, thing).Count == 1, "the removed zone's schedules deleted");
            // The clean spot stays on the robot, and so does its schedule.
            Assert.Equal("c", Cleanings(app, thing).Single().Key);
        }
    
        [Fact]
        public void OneTimeZoneIsCleanedWithoutBeingKept()
        {
            var (app, thing, landing) = SignedInWithMappingRobot();
            using var _ = app;
            var view = OpenRobot(app, landing);
            TapWithMapSettled(app, thing, view, () => view.ViewModel.TargetedCleanCommand.Execute().Subscribe());
            var clean = app.WaitForPage<MappingTargetedCleanPage>();
            LaidOut(app, clean);
            // Draws a one-time zone; the wait below shows that the page also selects it, which
            // enables starting.
            app.OnUi(() => clean.ViewModel.AddRemoveTemporaryKeepInZoneCommand.Execute().Subscribe());
            app.WaitUntil(() => clean.ViewModel.StartCleaningButtonEnabled, "a one-time zone is drawn and selected");
            app.OnUi(() => clean.ViewModel.StartCleaningCommand.Execute().Subscribe());
            app.WaitForPage<ProductControlPageV2>();
            // The one-time zone goes out as a tempZoneClean command with a non-empty data field,
            // not as a stored area's id.
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return thing.Commands.LastOrDefault()?["cmd"]?.ToString() == "tempZoneClean"; }, "the robot is sent to clean the one-time zone");
            lock (app.Cloud.Store.Gate)
            {
                Assert.False(string.IsNullOrEmpty(thing.Commands.Last()["data"]?.ToString()));
                Assert.Equal("cleaning", thing.Reported["state"]["state"].ToString());
                // The robot's stored areas stay empty: the one-time zone is not added to them.
                Assert.Empty(app.Cloud.Store.MapOf(thing).Areas);
            }
        }

        [Fact]
        public void AreaSettingsCaptionTheNoWetModeApartFromTheWetMode()
        {
            var (app, thing, landing) = SignedInWithMappingRobot();
            using var _ = app;
            var view = OpenRobot(app, landing);
            TapWithMapSettled(app, thing, view, () => view.ViewModel.EditCommand.Execute().Subscribe());
            var edit = app.WaitForPage<MappingEditPage>();
            // Single throws unless exactly one label on the edit page has the id, so a missing or
            // duplicated label fails the test.
            string Caption(string id) => app.OnUi(() => Descendants(edit).OfType<Label>().Single(l => l.AutomationId == id).Text);
            Assert.NotEqual(Caption("WetModeLabel"), Caption("NoWetModeLabel"));
        }
    }
}
