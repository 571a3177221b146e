/*
 * End-to-end tests that sign an owner into the running app with one stubbed cloud product of a
 * given SKU. They drive view models and commands on the UI thread and watch both the app's screens
 * and the stub's reported shadow. Each change to the stub is made while holding Store.Gate and is
 * followed by Announce, and results are awaited with WaitUntil because the app applies reports
 * asynchronously. Helpers build a V1 shadow, walk the element tree, read the reported state, wait
 * out a view model's command throttle, and open settings for a robot that has newer firmware
 * available.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Obroria.Stubs.Cloud;
using Obroria.Ui.Landing;
using Obroria.Views;
using Xamarin.Forms;
using Xunit;
using static Obroria.Tests.RunningApp;

namespace Obroria.Tests
{
    public class RobotControlJobTests
    {
        /// <summary>
        /// V1 shadow: a "status" block with the given state, connected, battery 80 and "normal",
        /// plus a userConfig block with fan speed and clean mode. State reads this state back under
        /// "status".
        /// </summary>
        static JsonObject V1Robot(string state) => new JsonObject
        {
            ["status"] = new JsonObject { ["state"] = state, ["connected"] = true, ["battery"] = new JsonObject { ["level"] = 80, ["state"] = "normal" } },
            ["userConfig"] = new JsonObject { ["fanSpeed"] = "mid", ["cleanMode"] = "auto" }
        };

        static T Find<T>(RunningApp app, Element root) where T : Element => app.OnUi(() => Descendants(root).OfType<T>().FirstOrDefault());

        /// <summary>
        /// Walks Parent links upward, nearest first, and stops at the element whose Parent is null.
        /// The starting element is not included, which is why a caller Prepends it.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Element> Ancestors(Element e) =>
            e.Parent == null ? Enumerable.Empty<Element>() : new[] { e.Parent }.Concat(Ancestors(e.Parent));

        [Fact]
        public void HomeShowsLiveStatusAndOpensTheProduct()
        {
            // SignedInOwner returns the app, the stub's thing and the landing page. The using
            // declaration disposes the app when the test ends, even when a wait fails.
            var (app, thing, landing) = SignedInOwner("2291", V1Robot("idle"));
            using var _ = app;
            // The first report must be on the card before the state is changed, so the cleaning
            // status awaited below comes from the announce.
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(c => c.DurableConnectivityStatus), "the robot is shown online");
            // The state change and its Announce are both made under the stub's lock.
            lock (app.Cloud.Store.Gate)
            {
                app.Cloud.Store.SetOperatingState(thing, "cleaning");
                app.Cloud.Store.Announce(thing);
            }
            // The card shows the upper-case key, while the robot view in
            // V1RobotStartsStopsAndDocks shows the lower-case one. Single also requires exactly
            // one card.
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Single().DurableOperationStatus == "ROBOT_CLEANING_STATUS", "the card shows the robot cleaning");
            // The commands are ReactiveUI commands, whose Execute runs nothing until it is
            // subscribed, so each one is subscribed on the UI thread.
            app.OnUi(() => Menu().OpenAccountScreenCommand.Execute().Subscribe());
            app.WaitForPage<Obroria.Ui.Account.AccountPage>();
            app.OnUi(() => Menu().OpenSupportScreenCommand.Execute().Subscribe());
            app.WaitForPage<SupportProductSelectedPage>();
            app.OnUi(() => Menu().OpenHomeScreenCommand.Execute().Subscribe());
            // Going home shows a landing page again, so landing is replaced with the page now
            // shown before the card list is read.
            landing = app.WaitForPage<LandingPage>();
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(), "the robot is listed again");
            // A tap is simulated by calling the handler directly with the first card as the tapped
            // item and a null sender.
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new ItemTappedEventArgs(null, landing.ViewModel.DurableCardList.First(), 0)));
            app.WaitForPage<ProductControlPage>();
        }

        /// <summary>A product taken off the account elsewhere leaves the home page on a refresh; the other one's live status still shows.</summary>
        [Fact]
        public void HomeKeepsLiveStatusAfterAProductLeavesTheAccount()
        {
            // The setup callback fills this in with a second product for user u1 of the same SKU,
            // so two cards come up.
            Thing gone = null;
            var (app, thing, landing) = SignedInOwner("2291", V1Robot("idle"), (store, t) =>
            {
                gone = store.AddProduct(store.Users["u1"], "2291");
                // The second thing gets its own copy of the first thing's reported JSON, so later
                // state changes to the first leave it alone.
                gone.Reported = (JsonObject)t.Reported.DeepClone();
            });
            using var _ = app;
            // Both cards must be online before one product is taken away.
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Count(c => c.DurableConnectivityStatus) == 2, "both robots are shown online");
            lock (app.Cloud.Store.Gate)
                app.Cloud.Store.Things.Remove(gone.Name);
            app.OnUi(() => landing.ViewModel.UserRefreshedCommand.Execute().Subscribe());
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Count == 1, "the removed robot leaves the home page");
            lock (app.Cloud.Store.Gate)
            {
                // The live status must still follow the remaining product after the list has
                // shrunk to one card.
                app.Cloud.Store.SetOperatingState(thing, "cleaning");
                app.Cloud.Store.Announce(thing);
            }
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Single().DurableOperationStatus == "ROBOT_CLEANING_STATUS", "the card shows the robot cleaning");
        }

        /// <summary>A CrossWave whose status carries no battery block is still shown online on the home page.</summary>
        [Fact]
        public void CrossWaveReportingNoBatteryIsShownOnline()
        {
            // This shadow has connected, a version block and an empty dirtBin block, but no state
            // and no battery. The test only waits for the card to count as online.
            var (app, thing, landing) = SignedInOwner("9003", new JsonObject
            {
                ["status"] = new JsonObject { ["connected"] = true, ["version"] = new JsonObject { ["wifi"] = "1.0" }, ["dirtBin"] = new JsonObject() }
            });
            using var _ = app;
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(c => c.DurableConnectivityStatus), "the CrossWave is shown online");
        }

        /// <summary>
        /// Reaches the flyout menu's view model through Application.Current.MainPage. The casts
        /// throw InvalidCastException unless MainPage is a FlyoutPage whose Flyout is a MenuPage.
        /// </summary>
        static Obroria.Ui.Hamburger.MenuPageViewModel Menu() => ((Obroria.Ui.Hamburger.MenuPage)((FlyoutPage)Application.Current.MainPage).Flyout).ViewModel;

        /// <summary>
        /// Reads "state" under the given top-level block of the stub's reported shadow while
        /// holding Gate. V1 shadows keep it under "status" and the mapping robot's under "state". A
        /// missing block or key gives null through the null-conditional reads.
        /// </summary>
        static string State(RunningApp app, Thing thing, string holder = "status")
        {
            lock (app.Cloud.Store.Gate)
                return thing.Reported[holder]?["state"]?.ToString();
        }

        [Fact]
        public void V1RobotStartsStopsAndDocks()
        {
            // Opened leaves the app on its way to the product's page. The robot starts docked, so
            // the first press of the control command starts a clean.
            var (app, thing) = Opened("2291", V1Robot("docked"));
            using var _ = app;
            var page = app.WaitForPage<ProductControlPage>();
            ProductControlRobotView view = null;
            // The robot view is nested in the page and may appear late, so each poll searches for
            // it again. The assignment keeps it in view once it is found with a device attached.
            app.WaitUntil(() => (view = Descendants(page).OfType<ProductControlRobotView>().FirstOrDefault()) != null && view.ViewModel.CurrentConnectedDevice != null, "the robot view shows the robot");
            // The same RobotControlCommand is pressed twice: from docked it must start cleaning,
            // and from cleaning it must pause.
            app.OnUi(() => view.ViewModel.RobotControlCommand.Execute().Subscribe());
            app.WaitUntil(() => State(app, thing) == "cleaning" && view.ViewModel.RobotStatus == "robot_cleaning_status", "the robot cleans");
            app.OnUi(() => view.ViewModel.RobotControlCommand.Execute().Subscribe());
            // The pause is checked on the device's OperationMode rather than on the RobotStatus
            // text used for cleaning.
            app.WaitUntil(() => State(app, thing) == "paused" && view.ViewModel.CurrentConnectedDevice.OperationMode == Obroria.RobotCore.Models.OperationStatusType.Paused, "the robot pauses");
            app.OnUi(() => view.ViewModel.RobotStopCommand.Execute().Subscribe());
            // Stop opens a popup, and its content is cast to reach the dock command on its view
            // model.
            var stop = (Obroria.Ui.ProductControl.StopModalContent)app.WaitForPage<Obroria.Ui.ProductControl.StopModalPage>().PopupContent;
            app.OnUi(() => stop.ViewModel.DockButtonCommand.Execute().Subscribe());
            // Docking must both set the shadow state and close the stop popup, which is checked on
            // the popup stack of Rg.Plugins.Popup.
            app.WaitUntil(() => State(app, thing) == "docking" && !Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.OfType<Obroria.Ui.ProductControl.StopModalPage>().Any(), "the robot docks and the stop modal closes");
            // ShowTab selects a tab by its title, and the page view model's CurrentPage confirms
            // which view is shown.
            app.ShowTab<ProductControlHistoryView>(page, "HISTORY");
            app.WaitUntil(() => page.ViewModel.CurrentPage is ProductControlHistoryView, "the history tab shows the history");
            app.ShowTab<ProductControlRobotView>(page, "ROBOT");
            app.WaitUntil(() => page.ViewModel.CurrentPage is ProductControlRobotView, "the robot tab shows the robot");
        }

        /// <summary>Waits until the view model takes a robot command again: it drops those sent within a second of the last.</summary>
        static void WaitForThrottle(RunningApp app, object viewModel)
        {
            // The throttle is read by reflection from the private _throttleOperationMode field on
            // the view model's runtime type. If that type has no such field, GetField returns null
            // and the GetValue call throws.
            var throttle = (Obroria.Utils.Throttle)viewModel.GetType().GetField("_throttleOperationMode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(viewModel);
            // Polls IsThrottleOpen. A command sent before it reports open would be dropped, and
            // the state wait after it would time out.
            app.WaitUntil(() => throttle.IsThrottleOpen(), "robot commands taken again");
        }

        [Fact]
        public void MappingRobotStartsPausesAndDocksOverMqtt()
        {
            // The mapping robot's shadow keeps its operating state under "state", next to an sv
            // string of "3.0", so State is called with "state" throughout this test.
            var (app, thing) = Opened("3377", new JsonObject
            {
                ["sv"] = "3.0",
                ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true, ["battery"] = new JsonObject { ["level"] = 90, ["state"] = "normal" } }
            });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            // WaitForView waits for a view of this type somewhere inside the page.
            var view = app.WaitForView<Obroria.Ui.ProductControlV2.Products.Mapping.ProductControlMappingRobotView>(page);
            app.WaitUntil(() => view.ViewModel.CurrentConnectedDevice?.IsConnected == true, "the robot view shows the robot");
            app.OnUi(() => view.ViewModel.RobotControlCommand.Execute().Subscribe());
            app.WaitUntil(() => State(app, thing, "state") == "cleaning" && view.ViewModel.CurrentConnectedDevice.OperationMode == Obroria.RobotCore.Models.OperationStatusType.Cleaning, "the robot cleans");
            // Every command after the first waits out the throttle first, because the commands
            // here would otherwise follow each other inside its window.
            WaitForThrottle(app, view.ViewModel);
            app.OnUi(() => view.ViewModel.RobotControlCommand.Execute().Subscribe());
            app.WaitUntil(() => State(app, thing, "state") == "paused", "the robot pauses");
            WaitForThrottle(app, view.ViewModel);
            app.OnUi(() => view.ViewModel.RobotDockCommand.Execute().Subscribe());
            app.WaitUntil(() => State(app, thing, "state") == "docking" && view.ViewModel.CurrentConnectedDevice.OperationMode == Obroria.RobotCore.Models.OperationStatusType.Docking, "the robot docks");
            WaitForThrottle(app, view.ViewModel);
            app.OnUi(() => view.ViewModel.LocateRobotCommand.Execute().Subscribe());
            // Locate must append a command whose state is "ping" to the thing's log. The reported
            // state stays "docking", as the assertion after it checks.
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return thing.Commands.Last()["state"]?.ToString() == "ping"; }, "the robot is asked to chime");
            Assert.Equal("docking", State(app, thing, "state"));
            // The maintenance tab is the carousel's position 3. It is recognised by a view whose
            // binding context is the carousel's current item.
            app.ShowTab<View>(page, "MAINTENANCE");
            app.WaitForView<View>(page, v => v.Parent is CarouselView c && c.Position == 3 && v.BindingContext == c.CurrentItem);
            app.ShowTab<View>(page, "SPINWAVE2");
            // The pattern binds the page's single carousel to c so its Position can be read in the
            // same expression. Single fails if the page holds more than one carousel.
            app.WaitUntil(() => Descendants(page).OfType<CarouselView>().Single() is var c && c.Position == 0, "the first tab shows the robot");
            app.OnUi(() => page.ViewModel.CloseModalCommand.Execute().Subscribe());
            app.WaitForPage<LandingPage>();
        }

        [Fact]
        public void CrossWaveX7StatusFollowsTheShadow()
        {
            // This unit's shadow has wifi.connected and a battery block with isCharging and a
            // state, and no operating state.
            var (app, thing) = Opened("2306", new JsonObject
            {
                ["state"] = new JsonObject { ["wifi"] = new JsonObject { ["connected"] = true }, ["battery"] = new JsonObject { ["isCharging"] = true, ["state"] = "full" } }
            });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var view = app.WaitForView<ProductControlCrosswaveX7View>(page);
            app.WaitUntil(() => view.ViewModel.CurrentDevice?.IsCharging == true && view.ViewModel.ErrorMessage == "", "the status shows the unit charging without error");
            lock (app.Cloud.Store.Gate)
            {
                // The whole battery block is replaced and announced. Not charging with state "low"
                // must show as BatteryState.Low.
                thing.Reported["state"]["battery"] = new JsonObject { ["isCharging"] = false, ["state"] = "low" };
                app.Cloud.Store.Announce(thing);
            }
            app.WaitUntil(() => !view.ViewModel.CurrentDevice.IsCharging && view.ViewModel.CurrentDevice.BatteryStatus == Obroria.RobotCore.Models.BatteryState.Low, "the unit's low battery off the charger is shown");
        }

        [Fact]
        public void AirPurifierPowerFanBrightnessAndTelemetry()
        {
            // Purifier shadow: unit "no", fan mode "auto" and display mode "auto". The power
            // toggle below must turn unit into "yes".
            var (app, thing) = Opened("3138", new JsonObject
            {
                ["state"] = new JsonObject { ["unit"] = "no", ["wifi"] = new JsonObject { ["connected"] = true }, ["mode"] = new JsonObject { ["fan"] = "auto" }, ["display"] = new JsonObject { ["mode"] = "auto" } }
            });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var view = app.WaitForView<ProductControlAirCareView>(page);
            // Deep-clones the reported value while holding Gate, so the caller can inspect it
            // after the lock is released while the stub keeps writing.
            JsonNode Unit(string key) { lock (app.Cloud.Store.Gate) return thing.Reported["state"][key]?.DeepClone(); }
            // Online is read as a set MqttDisconnectedTitle with the not-connected message hidden.
            app.WaitUntil(() => view.ViewModel.MqttDisconnectedTitle != null && !view.ViewModel.ShowNotConnectedToMqttMsg, "the purifier is shown online");
            app.OnUi(() => view.ViewModel.PowerToggleCommand.Execute().Subscribe());
            app.WaitUntil(() => Unit("unit")?.ToString() == "yes", "the purifier is switched on");
            // Night mode is checked through the display mode turning "off".
            app.OnUi(() => view.ViewModel.NightModeToggleCommand.Execute().Subscribe());
            app.WaitUntil(() => Unit("display")?["mode"]?.ToString() == "off", "the display goes dark");
            app.OnUi(() => view.ViewModel.FanSpeedCommand.Execute().Subscribe());
            var fan = (Obroria.Ui.ProductControlV2.Products.Air.AircareSettingsContentView)app.WaitForPage<Obroria.Ui.ProductControlV2.Products.Air.AirCareSettingsModal>().PopupContent;
            app.OnUi(() =>
            {
                // The level is chosen by setting SelectedButton to the button whose Data is
                // Level_Three and then applying it. The stub must then report the fan as "mode3"
                // and the popup must close.
                fan.ViewModel.SelectedButton = fan.ViewModel.AvailableFanSpeeds.First(b => (Obroria.RobotCore.Models.AirFanPowerLevel)b.Data == Obroria.RobotCore.Models.AirFanPowerLevel.Level_Three);
                fan.ViewModel.ApplyCommand.Execute().Subscribe();
            });
            app.WaitUntil(() => Unit("mode")?["fan"]?.ToString() == "mode3" && !Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.OfType<Obroria.Ui.ProductControlV2.Products.Air.AirCareSettingsModal>().Any(), "the fan runs at level three and the panel closes");
            // A reading is published on the thing's realtime_dev topic instead of changing the
            // shadow. A PM2.5 value of 180 must show as the text "180" with the poor-air-quality
            // colour.
            app.Cloud.Store.Publish($"{thing.Name}/realtime_dev", new JsonObject { ["pmValue_2_5"] = 180, ["vocValue"] = 1 });
            app.WaitUntil(() => view.ViewModel.AirQualityValue == "180", "the particle reading is shown");
            Assert.Equal(Obroria.Utils.Aircare280GraphingUtils.POOR_AIR_QUALITY_COLOR, app.OnUi(() => view.ViewModel.AirQualityValueColor));
        }

        [Fact]
        public void CleaningSettingsAreSentToTheRobot()
        {
            var (app, thing) = Opened("2291", V1Robot("docked"));
            using var _ = app;
            var page = app.WaitForPage<ProductControlPage>();
            ProductControlRobotView robot = null;
            // Same lookup as in V1RobotStartsStopsAndDocks: each poll searches for the robot view
            // until it is found with a device attached.
            app.WaitUntil(() => (robot = Descendants(page).OfType<ProductControlRobotView>().FirstOrDefault()) != null && robot.ViewModel.CurrentConnectedDevice != null, "the robot view shows the robot");
            app.OnUi(() => robot.ViewModel.RobotSettingsCommand.Execute().Subscribe());
            var content = (Obroria.Ui.ProductControl.DurableSettingsContentView)app.WaitForPage<Obroria.Ui.ProductControl.DurableSettingsModal>().PopupContent;
            var settings = content.ViewModel;
            // The fan speed buttons are found by name in the modal and clicked through
            // IButtonController.SendClicked, which goes through the button rather than setting the
            // view model.
            var fanSpeeds = app.OnUi(() => content.FindByName<FlexLayout>("FanSpeedListGrid"));
            app.WaitUntil(() => fanSpeeds.Children.OfType<Button>().Any(), "the fan speeds are offered");
            app.OnUi(() =>
            {
                ((IButtonController)fanSpeeds.Children.OfType<Button>().Single(b => ((Obroria.ViewModels.FanSpeedModel)b.BindingContext).FanSpeed == Obroria.RobotCore.Models.FanSpeedType.High)).SendClicked();
                // The V1 shadow has no returnToDock key, and after Apply the stub must hold "true"
                // there.
                settings.DockAfterCleanClicked.Execute().Subscribe();
                settings.ApplyCommand.Execute().Subscribe();
            });
            app.WaitUntil(() => !Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.OfType<Obroria.Ui.ProductControl.DurableSettingsModal>().Any(), "the settings close");
            lock (app.Cloud.Store.Gate)
            {
                Assert.Equal("high", thing.Reported["userConfig"]["fanSpeed"].ToString());
                Assert.Equal("true", thing.Reported["userConfig"]["returnToDock"].ToString());
                // The robot's next report keeps the fan speed it was given.
                thing.Reported["status"]["battery"]["level"] = 50;
                app.Cloud.Store.Announce(thing);
            }
            // The app's own IThingsService is taken from its registry, so the robot is read as the
            // app holds it.
            var things = app.OnUi(() => ((App)Application.Current).GetRegisteredInstance<Obroria.RobotCore.Devices.IThingsService>());
            // Level 50 shows the new report was applied before the fan speed is compared.
            app.WaitUntil(() => things.GetThing(thing.Name).BatteryLevel == 50, "the robot's next report");
            Assert.Equal(Obroria.RobotCore.Models.FanSpeedType.High, app.OnUi(() => things.GetThing(thing.Name).FanSpeed));
            // Reopened, the settings show dock after clean ticked, and Apply with nothing changed keeps it.
            app.OnUi(() => robot.ViewModel.RobotSettingsCommand.Execute().Subscribe());
            content = (Obroria.Ui.ProductControl.DurableSettingsContentView)app.WaitForPage<Obroria.Ui.ProductControl.DurableSettingsModal>().PopupContent;
            var dock = app.OnUi(() => content.FindByName<Button>("DockAfterCleanButton"));
            // Ticked is read from the button's image file being icon_checked.
            app.WaitUntil(() => (dock.ImageSource as FileImageSource)?.File == "icon_checked", "dock after clean reopens ticked", 5);
            // Press taps the named button in the content instead of running ApplyCommand directly.
            app.Press(content, "ApplyButton");
            app.WaitUntil(() => !Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.OfType<Obroria.Ui.ProductControl.DurableSettingsModal>().Any(), "the settings close again");
            lock (app.Cloud.Store.Gate) Assert.Equal("true", thing.Reported["userConfig"]["returnToDock"].ToString());
        }

        /// <summary>A V1 robot running wifi firmware 1.0 while another robot of its model already runs 1.1; its settings page opened.</summary>
        static (RunningApp App, Thing Thing, ManageDurablePage Settings) SettingsOfOutdatedRobot(JsonObject settings = null)
        {
            // The reported wifi app version of 1.0 is what the app shows as installed. A given
            // settings object replaces the whole userConfig block.
            var reported = V1Robot("docked");
            reported["status"]["version"] = new JsonObject { ["wifi"] = new JsonObject { ["app"] = "1.0" } };
            if (settings != null) reported["userConfig"] = settings;
            // The stub's firmware record for this thing must agree with the reported 1.0. The
            // other user's product of the same SKU at 1.1 is the version the firmware page must
            // offer.
            var (app, thing) = Opened("2291", reported, (store, thing) =>
            {
                thing.Firmware["wifi"] = "1.0";
                store.AddProduct(new User { Id = "someone else" }, "2291").Firmware["wifi"] = "1.1";
            });
            var page = app.WaitForPage<ProductControlPage>();
            app.OnUi(() => page.ViewModel.ManageDurableCommand.Execute().Subscribe());
            // The returned app is not disposed here, so each caller disposes it with a using
            // declaration.
            return (app, thing, app.WaitForPage<ManageDurablePage>());
        }

        [Fact]
        public void CloudFirmwareUpdateInstallsTheNewerVersion()
        {
            var (app, thing, settings) = SettingsOfOutdatedRobot();
            using var _ = app;
            app.OnUi(() => settings.ViewModel.FirmwareSelectedCommand.Execute().Subscribe());
            var firmware = app.WaitForPage<ProductFirmwarePage>();
            app.WaitUntil(() => firmware.ViewModel.InstalledFirmwareVersion == "1.0" && firmware.ViewModel.AvailableFirmwareVersion == "1.1", "the newer firmware is offered");
            // Back on the online robot's settings, the firmware entry shows the known update; a tap opens it again.
            app.OnUi(() => App.Navigator.PopAsync());
            var entry = app.OnUi(() => settings.FindByName<StackLayout>("FirmwareStatus"));
            // The entry counts as shown only when it and every ancestor are visible, because a
            // hidden parent hides it too.
            app.WaitUntil(() => Ancestors(entry).Prepend(entry).OfType<VisualElement>().All(e => e.IsVisible), "the firmware entry shown");
            // The tap is sent straight to the entry's single tap recognizer.
            app.OnUi(() => entry.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(entry));
            firmware = app.WaitForPage<ProductFirmwarePage>();
            app.WaitUntil(() => firmware.ViewModel.AvailableFirmwareVersion == "1.1", "the newer firmware is offered again");
            // The update must raise both the page's installed version and the stub's firmware
            // record to 1.1.
            app.OnUi(() => firmware.ViewModel.UpdateFirmwareCommand.Execute().Subscribe());
            app.WaitUntil(() => firmware.ViewModel.InstalledFirmwareVersion == "1.1", "the robot runs the new firmware");
            lock (app.Cloud.Store.Gate)
                Assert.Equal("1.1", thing.Firmware["wifi"]);
        }

        [Fact]
        public void FirmwarePageOpenedDuringACloudUpdateShowsItsProgress()
        {
            var (app, thing, settings) = SettingsOfOutdatedRobot();
            using var _ = app;
            lock (app.Cloud.Store.Gate)
                thing.Job = new JsonObject { ["date"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["status"] = "IN_PROGRESS", ["jobId"] = "job1", ["progress"] = "40" };
            app.OnUi(() => settings.ViewModel.FirmwareSelectedCommand.Execute().Subscribe());
            var firmware = app.WaitForPage<ProductFirmwarePage>();
            app.WaitUntil(() => firmware.ViewModel.UpdateStatus == UpdateStatusType.InProgress && firmware.ViewModel.PercentComplete == 40, "the running update shown");
        }

        [Fact]
        public void RobotLanguageIsChanged()
        {
            // The settings object starts the robot's interface language at en-us.
            var (app, thing, settings) = SettingsOfOutdatedRobot(new JsonObject { ["ui"] = new JsonObject { ["language"] = "en-us" } });
            using var _ = app;
            lock (app.Cloud.Store.Gate)
            {
                // Two packs exist: en-us on this thing and de-de on the other user's product. The
                // page must list exactly these two, with en-us as the device's language.
                thing.Firmware["language"] = "en-us";
                app.Cloud.Store.AddProduct(new User { Id = "someone else" }, "2291").Firmware["language"] = "de-de";
            }
            app.OnUi(() => settings.ViewModel.RobotLanguageSelectedCommand.Execute().Subscribe());
            var language = app.WaitForPage<RobotLanguagePage>();
            app.WaitUntil(() => language.ViewModel.AvailableLanguages?.Count == 2 && language.ViewModel.DeviceLanguage.Name == "en-us", "the language packs are offered");
            app.OnUi(() =>
            {
                // After de-de is chosen and applied, the app returns to settings and the robot's
                // userConfig ui language must become de-de.
                language.ViewModel.SelectedLanguage = language.ViewModel.AvailableLanguages.Single(l => l.Name == "de-de");
                language.ViewModel.UpdateLanguageCommand.Execute().Subscribe();
            });
            app.WaitForPage<ManageDurablePage>();
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return thing.Reported["userConfig"]["ui"]["language"].ToString() == "de-de"; }, "the robot speaks German");
        }
    }
}
