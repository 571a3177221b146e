/*
 * Drives the robot's settings, Wi-Fi change, removal, scheduling, history and maintenance screens
 * of the running app against the stubbed cloud. Each test signs in with one product and opens it
 * from the home page, then works through page view models. Where the schedule list needs real
 * input, it uses the list's own controls instead. Results are checked on the stub's thing, either
 * with WaitForCloud or while holding Store.Gate. The schedule helpers act on whatever row is on
 * screen at each poll, because the list is rebuilt on every robot report.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Obroria.Stubs.Cloud;
using System.Text.Json.Nodes;
using Obroria.Ui.Landing;
using Obroria.Ui.ProductControl.Scheduling;
using Obroria.Ui.Modals;
using Obroria.ViewModels;
using Obroria.Views;
using Xamarin.Forms;
using Xunit;
using static Obroria.Tests.RunningApp;

namespace Obroria.Tests
{
    public class RobotSettingsJobTests
    {
        /// <summary>Signs in an account that owns one product of the given model and opens it from the home page.</summary>
        static (RunningApp App, Thing Thing) SignedInWithProduct(string sku, JsonObject reported = null)
        {
            // A null reported shadow is passed on as it is, and SignedInOwner decides the
            // product's shadow.
            var (app, thing, landing) = SignedInOwner(sku, reported);
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(), "product card shown");
            // The first card is tapped without waiting for the product page, so each caller waits
            // for the page it expects.
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new ItemTappedEventArgs(null, landing.ViewModel.DurableCardList.First(), 0)));
            return (app, thing);
        }

        static ManageDurablePage OpenSettings(RunningApp app)
        {
            // Waits for the V1 ProductControlPage, so this helper suits only products that open
            // that page.
            var control = app.WaitForPage<ProductControlPage>();
            app.OnUi(() => control.ViewModel.ManageDurableCommand.Execute().Subscribe());
            return app.WaitForPage<ManageDurablePage>();
        }

        [Fact]
        public void SettingsHubRenamesSetsTimeZoneAndChangesWiFi()
        {
            var (app, thing) = SignedInWithProduct("2291");
            using var _ = app;
            var manage = OpenSettings(app);

            // The name is typed with a space on each side, and the cloud must hold it trimmed to
            // "Kitchen".
            app.OnUi(() => { manage.ViewModel.EditedDurableName = " Kitchen "; manage.ViewModel.SaveDurableNameCommand.Execute().Subscribe(); });
            // WaitForCloud polls a condition on the stub's data, and Json.Str reads a string field
            // of the thing's userConfig.
            WaitForCloud(app, () => Json.Str(thing.UserConfig, "friendlyName") == "Kitchen", "robot renamed in the cloud");

            app.WaitUntil(() => manage.ViewModel.AvailableTimezones?.Length > 1, "time zones listed");
            // The last zone is picked by index and saved, and its name is returned, so the cloud
            // check compares against the same entry. The list must hold more than one zone first.
            var zone = app.OnUi(() => { manage.ViewModel.SelectedTimezone = manage.ViewModel.AvailableTimezones.Length - 1; manage.ViewModel.SaveTimezoneCommand.Execute().Subscribe(); return manage.ViewModel.AvailableTimezones.Last(); });
            WaitForCloud(app, () => Json.Str(thing.UserConfig, "timezoneName") == zone, "time zone set in the cloud");

            // Change Wi-Fi: a robot whose connection details the phone does not hold is found again from its product details and
            // its QR code, joined to the new network, and the change confirmed.
            app.OnUi(() => manage.ViewModel.WifiSettingsSelectedCommand.Execute().Subscribe());
            var wifi = app.WaitForPage<WiFiSettingsPage>();
            app.OnUi(() => wifi.ViewModel.ChangeCommand.Execute().Subscribe());
            var confirm = app.WaitForPage<MultiOptionModal>();
            // The confirm modal's first option leads on to choosing the product.
            app.OnUi(() => confirm.ViewModel.Options[0].Command.Execute(null));
            var selection = app.WaitForPage<FindProductDetailsSelectionPage>();
            app.WaitUntil(() => selection.ViewModel.Products?.Count > 0, "products offered");
            // Single requires exactly one product to be offered.
            app.OnUi(() => selection.ViewModel.OnProductSelected(selection.ViewModel.Products.Single()));
            var turnOn = app.WaitForPage<TurnOnProductPage>();
            app.OnUi(() => turnOn.ViewModel.PowerOnButtonCommand.Execute().Subscribe());
            var details = app.WaitForPage<FindProductDetailsPage>();
            app.OnUi(() => details.ViewModel.FoundProductDetailsCommand.Execute().Subscribe());
            var setUp = app.WaitForPage<SetUpProductPage>();
            app.OnUi(() => setUp.ViewModel.GetStartedWithPairingCommand.Execute().Subscribe());
            var scan = app.WaitForPage<ScanQRCodePage>();
            // The new network is added to the stub's known networks before the scan, so the
            // robot's network scan can list it.
            lock (app.Cloud.Store.Gate)
                app.Cloud.Store.KnownNetworks.Add("NewHomeNet");
            // The scanned value names this SKU and the thing's serial, with the robot's access
            // point name and password in the WIFI part. It uses the format QRParserUtilityTests
            // reads.
            app.OnUi(() => scan.ViewModel.HandleBarcodeScan(new Obroria.Models.BarcodeScanResult { Value = $"https://qr.example/p?SKU=2291&SN={thing.Serial}&WIFI=T:WPA;S:Robot_A1B2C3D4E5F6;P:secret" }));
            var carousel = app.WaitForPage<Obroria.Ui.Provisioning.PairingCarouselPage>();
            app.WaitUntil(() => carousel.ViewModel.CurrentScreen is Obroria.Ui.Provisioning.ConnectionSuccessfulView, "robot access point joined", 30);
            app.OnUi(() => ((Obroria.Ui.Provisioning.ConnectionSuccessfulView)carousel.ViewModel.CurrentScreen).ViewModel.NextCommand.Execute().Subscribe());
            // The screen cast with as is null on any other screen. The comparison with true keeps
            // polling until the network list is shown and contains NewHomeNet.
            app.WaitUntil(() => (carousel.ViewModel.CurrentScreen as Obroria.Ui.Provisioning.WifiSelectNetworkView)?.ViewModel.WifiNetworks.Any(n => n.SsidName == "NewHomeNet") == true, "robot's scan listed", 30);
            // The chosen network is passed as the command's parameter.
            app.OnUi(() => { var networks = ((Obroria.Ui.Provisioning.WifiSelectNetworkView)carousel.ViewModel.CurrentScreen).ViewModel; networks.NetworkSelectedCommand.Execute(networks.WifiNetworks.First(n => n.SsidName == "NewHomeNet")).Subscribe(); });
            var password = app.WaitForPage<Obroria.Ui.Provisioning.WifiPasswordPage>();
            app.OnUi(() => { password.ViewModel.Password = "new-secret"; password.ViewModel.NextCommand.Execute().Subscribe(); });
            app.WaitUntil(() => carousel.ViewModel.CurrentScreen is Obroria.Ui.Pairing.Wifi.WiFiChangedSuccessView, "the Wi-Fi change confirmed", 30);
            lock (app.Cloud.Store.Gate)
                Assert.Equal("NewHomeNet", thing.HomeSsid);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RemovingTheRobotKeepsItsHistoryUnlessFactoryReset(bool factoryReset)
        {
            var (app, thing) = SignedInWithProduct("2291");
            using var _ = app;
            var manage = OpenSettings(app);
            // Factory reset goes through FactoryResetPage, and plain removal through
            // RemoveRobotPage. Both must return to the landing page and leave the thing without an
            // owner.
            if (factoryReset)
            {
                app.OnUi(() => manage.ViewModel.FactoryResetSelectedCommand.Execute().Subscribe());
                var reset = app.WaitForPage<FactoryResetPage>();
                app.OnUi(() => reset.ViewModel.ResetRobotCommand.Execute().Subscribe());
            }
            else
            {
                app.OnUi(() => manage.ViewModel.RemoveRobotSelectedCommand.Execute().Subscribe());
                var remove = app.WaitForPage<RemoveRobotPage>();
                app.OnUi(() => remove.ViewModel.RemoveRobotCommand.Execute().Subscribe());
            }
            WaitForTop<LandingPage>(app);
            lock (app.Cloud.Store.Gate)
            {
                Assert.Null(thing.OwnerId);
                // Only plain removal keeps the thing in the stub, so ContainsKey must equal
                // !factoryReset.
                Assert.Equal(!factoryReset, app.Cloud.Store.Things.ContainsKey(thing.Name));
            }
        }

        /// <summary>The user presses the add button in the schedule list's header (a ListView's header is not among its logical children).</summary>
        static void PressAddSchedule(RunningApp app, View schedules) =>
            app.Press(app.OnUi(() => ((IListViewController)schedules.FindByName<ListView>("ScheduleListView")).HeaderElement), "AddScheduleButton");

        // The list of schedules is made again for each report of the robot and of its map: the row on screen as the
        // finger lands is the one touched.

        /// <summary>The user switches the listed schedule off, and the robot holds it off.</summary>
        static void SwitchOff(RunningApp app, Thing thing, View schedules, string id)
        {
            app.WaitUntil(() =>
            {
                // Each poll takes the first toggled switch bound to a schedule and sets it off as
                // its renderer would. The wait ends on the first poll that finds one.
                var toggle = RunningApp.Descendants(schedules).OfType<Switch>().FirstOrDefault(s => s.BindingContext != null && s.IsToggled);
                ((IElementController)toggle)?.SetValueFromRenderer(Switch.IsToggledProperty, false);
                return toggle != null;
            }, "the schedule's switch turned off");
            // The schedule stored under this id on the robot must read enable false.
            WaitForCloud(app, () => Json.Bool(Cleanings(app, thing)[id], "enable") == false, "the schedule switched off on the robot");
        }

        /// <summary>The user taps the listed schedule's row, and the schedule opens.</summary>
        static EditSchedulePage OpenSchedule(RunningApp app, View schedules)
        {
            app.WaitUntil(() =>
            {
                // Each poll taps the first row through the Android ItemViews helper. The wait ends
                // on the first poll that finds a row.
                var row = RunningApp.Descendants(schedules).OfType<ViewCell>().FirstOrDefault();
                if (row != null)
                    Xamarin.Forms.Platform.Android.ItemViews.Tap(row);
                return row != null;
            }, "the schedule's row tapped");
            return app.WaitForPage<EditSchedulePage>();
        }

        [Fact]
        public void ScheduleIsAddedToggledAndDeleted()
        {
            var (app, thing) = SignedInWithProduct("2291");
            using var _ = app;
            var control = app.WaitForPage<ProductControlPage>();
            // ShowTab returns the view shown under the SCHEDULE tab.
            var schedules = app.ShowTab<ProductControlScheduleView>(control, "SCHEDULE");

            PressAddSchedule(app, schedules);
            var edit = app.WaitForPage<EditSchedulePage>();
            app.OnUi(() =>
            {
                edit.ViewModel.Name = "Mornings";
                edit.ViewModel.ScheduleTime = new TimeSpan(8, 30, 0);
                // Days are passed to DaySelected as strings.
                edit.ViewModel.DaySelected.Execute("1").Subscribe();
            });
            app.OnUi(() => edit.ViewModel.SaveCommand.Execute().Subscribe());
            WaitForCloud(app, () => Cleanings(app, thing).Count == 1, "schedule saved on the robot");
            // Each entry pairs the schedule's id with its JSON. The key is the id that SwitchOff
            // later checks, and the 8:30 time set above must be stored as "08:30".
            var saved = Cleanings(app, thing).Single();
            Assert.Equal("Mornings", Json.Str(saved.Value, "label"));
            Assert.Equal("08:30", Json.Str(saved.Value, "start"));
            Assert.Equal(true, Json.Bool(saved.Value, "enable"));
            WaitForTop<ProductControlPage>(app);
            // The product page builds its views again each time it comes back on screen.
            app.WaitUntil(() => (control.ViewModel.CurrentPage as ProductControlScheduleView)?.ViewModel.ScheduledCleanings?.Count == 1, "schedule listed");
            schedules = app.OnUi(() => (ProductControlScheduleView)control.ViewModel.CurrentPage);

            SwitchOff(app, thing, schedules, saved.Key);

            edit = OpenSchedule(app, schedules);
            // A visible trash button shows that the page opened the existing schedule.
            app.WaitUntil(() => edit.FindByName<View>("DeleteScheduleButton")?.IsVisible == true, "the schedule opens with its trash button");
            app.OnUi(() => edit.ViewModel.DeleteSelectedSchedule.Execute().Subscribe());
            var confirm = app.WaitForPage<DeleteScheduleAlertView>();
            // The delete alert's content is cast to reach its ApplyCommand.
            app.OnUi(() => ((DeleteScheduleAlertContent)confirm.PopupContent).ViewModel.ApplyCommand.Execute().Subscribe());
            WaitForCloud(app, () => Cleanings(app, thing).Count == 0, "schedule deleted on the robot");
            WaitForTop<ProductControlPage>(app);
        }

        [Fact]
        public void HistoryShowsLifetimeTotalsAndCommands()
        {
            var (app, thing) = SignedInWithProduct("2291");
            using var _ = app;
            lock (app.Cloud.Store.Gate)
            {
                // Adds one 45-minute session that started two hours ago, and one clean command
                // received at that same start.
                var start = DateTime.UtcNow.AddHours(-2);
                thing.Sessions.Add(new CleanSession { Start = start, End = start.AddMinutes(45) });
                thing.Commands.Add(new JsonObject { ["state"] = "clean", ["receivedTime"] = new DateTimeOffset(start).ToUnixTimeMilliseconds() });
            }
            var control = app.WaitForPage<ProductControlPage>();
            var history = app.ShowTab<ProductControlHistoryView>(control, "HISTORY");
            // Only the "1 " prefix is checked, because the label goes on after the count.
            app.WaitUntil(() => history.ViewModel.LifeTimeCleans.StartsWith("1 "), "lifetime clean count shown");
            app.WaitUntil(() => history.ViewModel.CommandItemsListView.Any(), "commands listed");
            // The lifetime duration must be something other than the empty-label text.
            Assert.NotEqual(ProductControlHistoryViewModel.EmptyLabelText, app.OnUi(() => history.ViewModel.LifeTimeDuration));
            // The week's summary card shows the clean and its time.
            Label Shown(string name) => Descendants(history).OfType<Label>().Single(l => l.AutomationId == name);
            app.WaitUntil(() => Shown("ColumnThreeValue").Text == "1" && Shown("ColumnOneValue").Text == "45", "the week's summary shown");
        }

        [Fact]
        public void MaintenanceShowsConsumableLifeResetsItAndPlaysVideos()
        {
            var (app, thing) = SignedInWithProduct("3377", new JsonObject { ["sv"] = "3.0", ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true } });
            using var _ = app;
            lock (app.Cloud.Store.Gate)
            {
                // A filter value of 100 hours and one session of 10 hours: the view must then show
                // 90% of the filter's life left.
                thing.ConsumableHours["filter"] = 100;
                thing.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-12), End = DateTime.UtcNow.AddHours(-2) });
            }
            var page = app.WaitForPage<ProductControlPageV2>();
            var view = app.ShowTab<MappingMaintenanceView>(page, "MAINTENANCE");
            app.WaitUntil(() => view.ViewModel.ConsumableUsageList?.SingleOrDefault()?.PercentageText == "90%", "filter shown with 90% of its life left");

            app.OnUi(() => view.ViewModel.ConsumableUsageList.Single().ResetUsageCommand.Execute().Subscribe());
            var reset = app.WaitForPage<Obroria.Ui.ProductControl.Maintenance.ConsumableResetModal>();
            app.OnUi(() => ((Obroria.Ui.ProductControl.Maintenance.ConsumableResetContent)reset.PopupContent).ViewModel.ResetCommand.Execute().Subscribe());
            // The reset must reach the stub's ConsumableReset, and the row on screen must then
            // show 100%.
            WaitForCloud(app, () => thing.ConsumableReset.ContainsKey("filter"), "filter reset on the robot");
            var rows = app.OnUi(() => view.FindByName<Obroria.Controls.GridViewList>("ConsumablesContainer"));
            app.WaitUntil(() => rows.Children.SingleOrDefault()?.FindByName<Label>("PercentageLabel").Text == "100%", "the filter's row shows it new");

            // The video address is built on the stub's CloudUrl, and opening it must show the
            // video player page.
            app.OnUi(() => view.ViewModel.OpenVideoPlayerCommand.Execute(new Obroria.Controls.VideoCardContent { VideoUrl = app.Cloud.CloudUrl + "/videos/filter.mp4" }).Subscribe());
            app.WaitForPage<Obroria.Ui.Landing.VideoPlayerPage>();
        }

        [Fact]
        public void MappingRobotHistoryShowsLifetimeTotals()
        {
            var (app, thing) = SignedInWithProduct("3377", new JsonObject { ["sv"] = "3.0", ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true } });
            using var _ = app;
            lock (app.Cloud.Store.Gate)
            {
                // Two one-hour sessions, so the lifetime count must start with "2 ".
                thing.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-5), End = DateTime.UtcNow.AddHours(-4) });
                thing.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-3), End = DateTime.UtcNow.AddHours(-2) });
            }
            var page = app.WaitForPage<ProductControlPageV2>();
            var view = app.ShowTab<Obroria.Ui.ProductControlV2.Products.Mapping.MappingHistoryView>(page, "HISTORY");
            app.WaitUntil(() => view.ViewModel.LifeTimeCleans.StartsWith("2 "), "lifetime clean count shown");
        }

        [Fact]
        public void MappingRobotScheduleIsAddedAndSwitchedOff()
        {
            var (app, thing) = SignedInWithProduct("3377", new JsonObject { ["sv"] = "3.0", ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true } });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var view = app.ShowTab<Obroria.Ui.ProductControlV2.Scheduling.ProductControlV2ScheduleView>(page, "SCHEDULE");
            app.WaitUntil(() => view.ViewModel.CurrentConnectedDevice != null, "schedule view shows the robot");
            PressAddSchedule(app, view);
            var edit = app.WaitForPage<EditSchedulePage>();
            // Only a name and day "5" are set, and the time is left at the editor's default.
            app.OnUi(() => { edit.ViewModel.Name = "Evenings"; edit.ViewModel.DaySelected.Execute("5").Subscribe(); });
            app.OnUi(() => edit.ViewModel.SaveCommand.Execute().Subscribe());
            WaitForCloud(app, () => Cleanings(app, thing).Count == 1, "schedule saved on the robot");
            var id = Cleanings(app, thing).Single().Key;
            app.WaitUntil(() => view.ViewModel.ScheduledCleanings?.Count == 1, "schedule listed");
            // The id taken from the stub tells SwitchOff which stored schedule must turn off.
            SwitchOff(app, thing, view, id);
        }
    }
}
