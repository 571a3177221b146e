/*
 * Opens history, maintenance, clean-cycle, floor-type and replenishment pages for several floor
 * products, driving them from the product page against the stub cloud and checking what they show
 * or send. Each test passes Opened a product code, that product's reported JSON and, when needed,
 * a callback that seeds the stub store and the thing with sessions, consumable hours, features,
 * content or offers. Products 2306 and 3377 land on the V2 product page, and the others on the
 * older one. Tabs are picked by header through ShowTab, taps run through app.OnUi, and WaitForTop
 * is awaited after a page or modal closes, before the next tap.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Obroria.Stubs.Cloud;
using Obroria.Views;
using Xamarin.Forms;
using Xunit;
using static Obroria.Tests.RunningApp;

namespace Obroria.Tests
{
    /// <summary>The history and maintenance pages of the floor products other than the V1 robot, opened from the product's page.</summary>
    public class RobotCareJobTests
    {
        /// <summary>
        /// A mapping robot's report: software version 3.0, docked and connected, with no battery
        /// block.
        /// </summary>
        static readonly JsonObject MappingRobot = new JsonObject { ["sv"] = "3.0", ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true } };
        /// <summary>
        /// A CrossWave X7 report nests its connection under wifi and reports a full, charging
        /// battery.
        /// </summary>
        static readonly JsonObject CrossWave = new JsonObject { ["state"] = new JsonObject { ["wifi"] = new JsonObject { ["connected"] = true }, ["battery"] = new JsonObject { ["isCharging"] = true, ["state"] = "full" } } };

        [Fact]
        public void CrossWaveX7HistoryCleanCycleAndFloorTypes()
        {
            var (app, thing) = Opened("2306", CrossWave, (store, t) =>
            {
                // One one-hour session that ended an hour ago; the history counts below expect
                // exactly one clean from it.
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-3), End = DateTime.UtcNow.AddHours(-2) });
                // Adds the CWProductHistory feature, switched on, to the store's feature list.
                store.Features.Add(new JsonObject { ["feature"] = "CWProductHistory", ["status"] = true });
            });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var history = app.ShowTab<Obroria.Ui.ProductControlV2.Products.Crosswave7.MultisurfaceHistoryView>(page, "HISTORY");
            // The check is StartsWith("1 ") with the space, so a count such as 10 or 12 fails it.
            app.WaitUntil(() => history.ViewModel.LifeTimeCleans?.StartsWith("1 ") == true, "the lifetime clean count shown");

            var control = app.ShowTab<ProductControlCrosswaveX7View>(page, "CROSSWAVE");
            app.WaitUntil(() => control.ViewModel.CurrentDevice != null, "the unit shown");
            app.OnUi(() => control.ViewModel.ShowCleanCycleCommand.Execute().Subscribe());
            var cycle = app.WaitForPage<CleanCyclePage>();
            // The single seeded session counts once as a clean and once as a clean cycle.
            app.WaitUntil(() => cycle.ViewModel.LifetimeCleanCount == "1" && cycle.ViewModel.LifetimeCycleCount == "1", "the year's cleans and clean cycles counted");
            app.OnUi(() => App.Navigator.PopAsync());

            // Waits for the clean-cycle page to be popped before the next command pushes a page
            // over the product page.
            WaitForTop<ProductControlPageV2>(app);
            app.OnUi(() => control.ViewModel.ShowFloorTypesCommand.Execute().Subscribe());
            var floors = app.WaitForPage<FloorTypesPage>();
            // The X7 lists five floor types, and tapping the pet card opens that floor type's page
            // for the X7 model.
            app.WaitUntil(() => floors.ViewModel.FloorTypeCardList?.Count == 5, "the unit's floor types listed");
            app.OnUi(() => floors.ViewModel.FloorTypeCardList.Single(c => c.FloorType.Name == "pet").CardTappedCommand.Execute(null));
            var selected = app.WaitForPage<FloorTypeSelectedPage>();
            app.WaitUntil(() => selected.ViewModel.FloorType?.Name == "pet" && selected.ViewModel.FloorType.ModelType == Obroria.RobotCore.Content.Models.ModelType.CrossWaveX7, "the unit's tips for that floor type");
        }

        [Fact]
        public void CrossWaveX7ConsumableOpensItsMaintenancePageWhereItIsExplainedAndReset()
        {
            var (app, thing) = Opened("2306", CrossWave, (store, t) =>
            {
                // Ten hours on the filter show as 90% of its life left, both here and on the
                // maintenance page.
                t.ConsumableHours["filter"] = 10;
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-3), End = DateTime.UtcNow.AddHours(-2) });
            });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var control = app.ShowTab<ProductControlCrosswaveX7View>(page, "CROSSWAVE");
            // The filter is taken as the first consumable in the list.
            app.WaitUntil(() => control.ViewModel.ConsumablesUsageList?.First().PercentageText == "90%", "the filter shown with 90% of its life left");
            app.OnUi(() => control.ViewModel.ConsumablesUsageList.First().InformationCommand.Execute().Subscribe());
            var maintenance = app.WaitForPage<MultisurfaceMaintenance>();
            app.WaitUntil(() => maintenance.ViewModel.PercentageText == "90%", "the maintenance page shows the same");
            app.OnUi(() => maintenance.ViewModel.InfoCommand.Execute().Subscribe());
            var info = app.WaitForPage<Obroria.Ui.ProductControl.CrosswaveMaintenance.CrosswaveMaintenanceInformationModal>();
            // The filter's information modal shows the filter illustration; the casts reach its
            // file name through the popup content's view model.
            Assert.Equal("illustration_crosswave_filter", app.OnUi(() => ((FileImageSource)((Obroria.Ui.ProductControl.CrosswaveMaintenance.CrosswaveMaintenanceInformationContent)info.PopupContent).ViewModel.ImageSource).File));
            app.OnUi(() => ((Obroria.Ui.ProductControl.CrosswaveMaintenance.CrosswaveMaintenanceInformationContent)info.PopupContent).ViewModel.OkCommand.Execute().Subscribe());
            WaitForTop<MultisurfaceMaintenance>(app);
            app.OnUi(() => maintenance.ViewModel.ResetCommand.Execute().Subscribe());
            var reset = app.WaitForPage<Obroria.Ui.ProductControl.CrosswaveMaintenance.CrosswaveResetModal>();
            app.OnUi(() => ((Obroria.Ui.ProductControl.CrosswaveMaintenance.CrosswaveResetContent)reset.PopupContent).ViewModel.ResetCommand.Execute().Subscribe());
            // The reset reaches the stub as a filter entry in ConsumableReset. The page is then
            // checked through its rendered label, not only through its view model.
            WaitForCloud(app, () => thing.ConsumableReset.ContainsKey("filter"), "the filter reset on the unit");
            WaitForTop<MultisurfaceMaintenance>(app);
            app.WaitUntil(() => maintenance.FindByName<Label>("PercentageLabel").Text == "100%", "the maintenance page shows the reset filter with 100% of its life left");
        }

        [Fact]
        public void CrossWave3HistoryAndConsumableMaintenance()
        {
            // A CrossWave 3 reports under status rather than state, with a Wi-Fi version and a
            // present dirt bin, and opens the older product page.
            var (app, thing) = Opened("9003", new JsonObject { ["status"] = new JsonObject { ["connected"] = true, ["battery"] = new JsonObject { ["state"] = "full", ["isCharging"] = true }, ["version"] = new JsonObject { ["wifi"] = "1.0" }, ["dirtBin"] = new JsonObject { ["isPresent"] = true } } }, (store, t) =>
            {
                t.ConsumableHours["brushroll"] = 10;
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-3), End = DateTime.UtcNow.AddHours(-2) });
            });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPage>();
            var history = app.ShowTab<Obroria.Ui.ProductControl.Crosswave.CrosswaveHistoryView>(page, "HISTORY");
            app.WaitUntil(() => history.ViewModel.LifeTimeCleans?.StartsWith("1 ") == true, "the lifetime clean count shown");
            var control = app.ShowTab<ProductControlCrosswaveView>(page, "CROSSWAVE");
            // Three consumables are listed, and the brush roll, seeded with 10 hours, is the
            // second.
            app.WaitUntil(() => control.ViewModel.ConsumablesUsageList?.Count == 3 && control.ViewModel.ConsumablesUsageList[1].PercentageText == "90%", "the brush roll shown with 90% of its life left");
            app.OnUi(() => control.ViewModel.ConsumablesUsageList[1].InformationCommand.Execute().Subscribe());
            var maintenance = app.WaitForPage<CrosswaveMaintenance>();
            app.WaitUntil(() => maintenance.ViewModel.PercentageText == "90%", "the maintenance page shows the same");
            app.OnUi(() => maintenance.ViewModel.InfoCommand.Execute().Subscribe());
            var info = app.WaitForPage<Obroria.Ui.ProductControl.Maintenance.ConsumableInformationModal>();
            Assert.Equal("crosswave3_brushroll_life_header", app.OnUi(() => ((Obroria.Ui.ProductControl.Maintenance.ConsumableInformationContent)info.PopupContent).ViewModel.ConsumableTypeHeader));
        }

        [Fact]
        public void SpinWaveMaintenanceExplainsTheFilterAndEachConsumable()
        {
            // A SpinWave reports under status; its content entry is an object with an empty video
            // list.
            var (app, thing) = Opened("9005", new JsonObject { ["status"] = new JsonObject { ["state"] = "docked", ["connected"] = true, ["battery"] = new JsonObject { ["level"] = 80, ["state"] = "normal" } } }, (store, t) =>
            {
                t.ConsumableHours["filter"] = 10;
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-3), End = DateTime.UtcNow.AddHours(-2) });
                store.Content["9005"] = new JsonObject { ["video"] = new JsonArray() };
            });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPage>();
            var view = app.ShowTab<ProductControlMaintenanceView>(page, "MAINTENANCE");
            app.WaitUntil(() => view.ViewModel.ConsumableUsageList?.SingleOrDefault()?.PercentageText == "90%", "the filter shown with 90% of its life left");
            // The rendered rows are checked as well: the GridViewList with that automation id must
            // hold one row showing 90%.
            var rows = app.OnUi(() => Descendants(view).OfType<Obroria.Controls.GridViewList>().Single(g => g.AutomationId == "ConsumablesContainer"));
            app.WaitUntil(() => rows.Children.Count == 1 && rows.Children[0].FindByName<Label>("PercentageLabel").Text == "90%", "the filter's row shows the same");
            app.OnUi(() => view.ViewModel.ShowFilterInfoModalCommand.Execute().Subscribe());
            var filter = app.WaitForPage<Obroria.Ui.ProductControl.FilterInfoModalPage>();
            // Closes the filter modal and waits for the product page to be on top before the
            // consumable's own information is opened.
            app.OnUi(() => ((Obroria.Ui.ProductControl.FilterInfoModalContent)filter.PopupContent).ViewModel.CloseModalCommand.Execute().Subscribe());
            WaitForTop<ProductControlPage>(app);
            app.OnUi(() => view.ViewModel.ConsumableUsageList.Single().InformationCommand.Execute().Subscribe());
            var info = app.WaitForPage<Obroria.Ui.ProductControl.Maintenance.ConsumableInformationModal>();
            Assert.Equal("spinwave_filter_life_header", app.OnUi(() => ((Obroria.Ui.ProductControl.Maintenance.ConsumableInformationContent)info.PopupContent).ViewModel.ConsumableTypeHeader));
        }

        [Fact]
        public void MappingRobotHistoryDayOpensItsSessions()
        {
            // Start is taken once, so the session ends exactly 30 minutes after it.
            var start = DateTime.UtcNow.AddHours(-3);
            var (app, thing) = Opened("3377", MappingRobot, (store, t) =>
                t.Sessions.Add(new CleanSession { Start = start, End = start.AddMinutes(30) }));
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var history = app.ShowTab<Obroria.Ui.ProductControlV2.Products.Mapping.MappingHistoryView>(page, "HISTORY");
            app.WaitUntil(() => history.ViewModel.HistoryItemsListView?.Any() == true, "the cleaning days listed");
            // Opens the first date of the first listed day, the day holding the only session.
            app.OnUi(() => history.ViewModel.HistoryItemsListView.First().CleanDates.First().DetailedHistoryCommand.Execute(null));
            var detail = app.WaitForPage<Obroria.Ui.ProductControlV2.Products.Mapping.MappingHistoryDetailView>();
            app.WaitUntil(() => detail.ViewModel.SessionSummary != null, "the day's session shown");
            // The half-hour run shows as 30 minutes.
            var strings = app.OnUi(() => ((App)Application.Current).GetRegisteredInstance<Obroria.Internationalization.IStringProvider>());
            // The unit text is read through the app's string provider, so the check holds whatever
            // the minutes string says.
            Assert.Equal(("30", strings.GetString("history_chart_duration_units_minutes")), app.OnUi(() => (detail.ViewModel.SessionSummary.ColumnOneValue, detail.ViewModel.SessionSummary.ColumnOneDescriptor)));
        }

        /// <summary>The maintenance tab left for the robot's tab: the robot's later report reaches the robot's view, not the
        /// maintenance view taken off screen.</summary>
        [Fact]
        public void MappingMaintenanceLeftForAnotherTabNoLongerFollowsTheRobot()
        {
            // No seed callback: the robot starts from the shared docked, connected report.
            var (app, thing) = Opened("3377", MappingRobot);
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var maintenance = app.ShowTab<MappingMaintenanceView>(page, "MAINTENANCE");
            var image = app.OnUi(() => maintenance.FindByName<Image>("MaintenanceImage"));
            app.WaitUntil(() => image.Source != null, "the robot's maintenance image shown");
            // The image source first shown is kept, to compare by reference after the robot's
            // report.
            var shown = app.OnUi(() => image.Source);
            var robot = app.ShowTab<Obroria.Ui.ProductControlV2.Products.Mapping.ProductControlMappingRobotView>(page, "SPINWAVE2");
            // The robot view's device before the report; the wait below needs a different object,
            // not just different fields.
            var before = app.OnUi(() => robot.ViewModel.CurrentConnectedDevice);
            lock (app.Cloud.Store.Gate)
            {
                // Sets the stub's reported state to paused and announces it, under the lock so
                // that both steps are seen together.
                app.Cloud.Store.SetOperatingState(thing, "paused");
                app.Cloud.Store.Announce(thing);
            }
            app.WaitUntil(() => robot.ViewModel.CurrentConnectedDevice != before, "the robot's report shown");
            // Assert.Same: the hidden maintenance view kept the very same image source, so it did
            // not react to the report.
            Assert.Same(shown, app.OnUi(() => image.Source));
        }

        [Fact]
        public void MappingRobotPageOutlivesTheAppGoingToTheBackground()
        {
            var (app, thing) = Opened("3377", MappingRobot);
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var robot = app.ShowTab<Obroria.Ui.ProductControlV2.Products.Mapping.ProductControlMappingRobotView>(page, "SPINWAVE2");
            // The robot's first map asks the page's 3-second refresh for the whole map; Home is pressed before it runs,
            // and the refresh runs with the app in the background, its MQTT connection closed. On a phone an exception
            // on the refresh's thread ends the app; here the runner writes it to stderr, watched for two refreshes.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => robot.ViewModel.HasMap, TimeSpan.FromSeconds(20)), "the robot's map never came\n" + app.Log);
            var errors = new System.IO.StringWriter();
            var stderr = Console.Error;
            // Stderr is swapped for a synchronized writer because the refresh writes from another
            // thread while the test reads the text afterwards.
            Console.SetError(System.IO.TextWriter.Synchronized(errors));
            // The try restores stderr even if pausing the activity throws.
            try
            {
                app.OnUi(() =>
                {
                    // Pause, then stop, on the UI thread, in the order an activity goes to the
                    // background.
                    Android.App.Instrumentation.CallActivityOnPause(app.Host.MainActivity);
                    Android.App.Instrumentation.CallActivityOnStop(app.Host.MainActivity);
                });
                // Seven seconds covers two of the 3-second refreshes: 3 + 3 = 6, which is less
                // than 7.
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(7));
            }
            finally { Console.SetError(stderr); }
            Assert.DoesNotContain("DeviceUpdateFailedException", errors.ToString());
        }

        [Fact]
        public void ReplenishmentManagementOpensTheProductsOffer()
        {
            // The offer URL the store hands out for product 2291; the test looks for it in the
            // log's VIEW intent.
            const string offer = "https://replenishment.invalid/2291";
            var (app, thing) = Opened("2291", new JsonObject { ["status"] = new JsonObject { ["state"] = "docked", ["connected"] = true, ["battery"] = new JsonObject { ["level"] = 80, ["state"] = "normal" } } },
                (store, t) => store.Replenishment["2291"] = new JsonObject { ["callToActionUrl"] = offer });
            using var _ = app;
            var control = app.WaitForPage<ProductControlPage>();
            // Manage opens the product's settings page, which leads on to replenishment.
            app.OnUi(() => control.ViewModel.ManageDurableCommand.Execute().Subscribe());
            var settings = app.WaitForPage<ManageDurablePage>();
            app.OnUi(() => settings.ViewModel.ReplenishmentManagementSelectedCommand.Execute().Subscribe());
            var page = app.WaitForPage<ReplenishmentManagementPage>();
            // A tap before the page has read the offer is ignored.
            for (var until = DateTime.UtcNow.AddSeconds(20); !app.Log.ToString().Contains("intent: android.intent.action.VIEW " + offer); System.Threading.Thread.Sleep(200))
            {
                // Checked before each tap, so the first pass after the deadline fails with the log
                // attached.
                Assert.True(DateTime.UtcNow < until, "the offer never opened\n" + app.Log);
                app.OnUi(() => page.ViewModel.AutoReplenishmentEnrollCommand.Execute().Subscribe());
            }
        }
    }
}
