/*
 * UI tests for an air purifier's product pages: each signs in an account owning one seeded
 * purifier, opens its product page, then drives the schedule, history, maintenance and control
 * tabs through their view models, gestures and popups. Changes on the phone are checked against
 * the cloud stub's store, and changes made to that store (mostly under its Gate lock, then
 * Announce) are checked on screen. Every test owns its RunningApp and disposes it when the test
 * ends.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Obroria.Stubs.Cloud;
using Obroria.Ui.Landing;
using Obroria.Ui.ProductControl.Scheduling;
using Obroria.Ui.ProductControlV2;
using Obroria.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;
using static Obroria.Tests.RunningApp;

namespace Obroria.Tests
{
    /// <summary>
    /// Each test builds its own app and purifier, so tests share no state; none depends on another
    /// running first.
    /// </summary>
    public class AirPurifierJobTests
    {
        /// <summary>
        /// Builds a new JsonObject on every call, so a test that changes the purifier's state does
        /// not affect another test's purifier; it starts online, with the fan and display both on
        /// auto.
        /// </summary>
        static JsonObject Purifier() => new JsonObject
        {
            ["state"] = new JsonObject { ["unit"] = "yes", ["wifi"] = new JsonObject { ["connected"] = true }, ["mode"] = new JsonObject { ["fan"] = "auto" }, ["display"] = new JsonObject { ["mode"] = "auto" } }
        };

        /// <summary>Signs in an account that owns one purifier (model 3138, or 2847 for the 280), seeded as given, and opens it from the home page.</summary>
        static (RunningApp App, Thing Thing, ProductControlPageV2 Page) OpenedPurifier(Action<Store, Thing> seed = null, string sku = "3138")
        {
            // The seed runs on the store and the thing before sign-in, so whatever it adds is
            // already there when the app first reads the purifier.
            var (app, thing) = Opened(sku, Purifier(), seed);
            // Opening the purifier ends on the product control page, which every test then uses to
            // switch tabs.
            return (app, thing, app.WaitForPage<ProductControlPageV2>());
        }

        /// <summary>The header of the list under the view, shown above its rows.</summary>
        static Element ListHeader(RunningApp app, View view) => app.OnUi(() => ((IListViewController)Descendants(view).OfType<ListView>().Single()).HeaderElement);

        [Fact]
        public void ScheduleIsAddedWithFanAndLightingToggledAndDeleted()
        {
            // The scheduling feature flag is seeded for the same sku as the purifier; the other
            // tests that use the schedule tab seed it the same way.
            var (app, thing, page) = OpenedPurifier((store, _) => store.Features.Add(new JsonObject { ["feature"] = "AirSchedulingEnabled", ["sku"] = "3138", ["status"] = true }));
            // Disposing the app at the end of the test also runs when an assertion fails.
            using var _ = app;
            var list = app.ShowTab<Obroria.Ui.ProductControlV2.Scheduling.AirCareProductControlV2ScheduleView>(page, ProductControlPages.airSchedule);
            // The list can only add a schedule once it knows the connected purifier, so the header
            // is not pressed before then.
            app.WaitUntil(() => list.ViewModel.CurrentConnectedDevice != null, "the schedule list shows the purifier");
            app.Press(ListHeader(app, list), "AddScheduleButton");
            var edit = app.WaitForPage<AirEditSchedulePage>();
            app.OnUi(() =>
            {
                edit.ViewModel.Name = "Nights";
                edit.ViewModel.ScheduleTime = new TimeSpan(22, 15, 0);
                edit.ViewModel.DaySelected.Execute("3").Subscribe();
                // Opens the fan speed and lighting popup; its result is only carried back to the
                // edit page by its Apply command.
                edit.ViewModel.EditFanSpeedOrLightingCommand.Execute().Subscribe();
            });
            var fan = (EditScheduleFanSpeedAndLightingContent)app.WaitForPage<EditScheduleFanSpeedAndLightingView>().PopupContent;
            app.OnUi(() =>
            {
                fan.ViewModel.SelectedFanSpeedMode = Obroria.RobotCore.Models.AirFanPowerLevel.Level_Two;
                fan.ViewModel.SelectedLightingMode = Obroria.RobotCore.Models.DisplayIntensity.Off;
                fan.ViewModel.ApplyCommand.Execute().Subscribe();
            });
            // Both conditions are needed: the lighting value proves Apply reached the edit page,
            // and the empty popup stack proves the popup is gone before Save is pressed.
            app.WaitUntil(() => edit.ViewModel.SelectedLightingMode == Obroria.RobotCore.Models.DisplayIntensity.Off && !PopupNavigation.Instance.PopupStack.Any(), "the fan and lighting are chosen");
            app.OnUi(() => edit.ViewModel.SaveCommand.Execute().Subscribe());
            // The cloud keeps schedules as named objects under the purifier's cleanings; exactly
            // one must appear.
            WaitForCloud(app, () => Cleanings(app, thing).Count == 1, "schedule saved on the purifier");
            var saved = Cleanings(app, thing).Single();
            Assert.Equal("Nights", Json.Str(saved.Value, "label"));
            Assert.Equal("22:15", Json.Str(saved.Value, "start"));
            // The fan level chosen as Level_Two is expected to be stored as "mode2", and lighting
            // Off as "off".
            Assert.Equal("mode2", Json.Str(saved.Value, "airFanSpeed"));
            Assert.Equal("off", Json.Str(saved.Value, "display"));
            // Saving returns to the product control page, so the page and the schedule view are
            // fetched again rather than reused.
            page = app.WaitForPage<ProductControlPageV2>();

            list = app.ShowTab<Obroria.Ui.ProductControlV2.Scheduling.AirCareProductControlV2ScheduleView>(page, ProductControlPages.airSchedule);
            app.WaitUntil(() => list.ViewModel.ScheduledCleanings?.Count == 1, "schedule listed");
            // The user switches the row's schedule off, as the switch's renderer hands it on.
            var toggle = app.WaitForView<Obroria.Controls.CustomSwitch>(list, s => s.IsToggled);
            app.OnUi(() => ((IElementController)toggle).SetValueFromRenderer(Switch.IsToggledProperty, false));
            // The schedule's key in the cloud is reused here and on the phone's cache below, so
            // both sides must name the same schedule.
            WaitForCloud(app, () => Json.Bool(Cleanings(app, thing)[saved.Key], "enable") == false, "schedule switched off on the purifier");
            // The phone keeps it off, and the purifier's next report shows it so.
            var things = app.OnUi(() => ((App)Application.Current).GetRegisteredInstance<Obroria.RobotCore.Devices.IThingsCacheRepository>());
            app.WaitUntil(() => things.GetThingDetails(thing.Name).Schedules[saved.Key].Enabled == false, "the schedule kept off on the phone");
            // Holding the current list lets the next wait detect a new list by reference, which
            // only appears once the announced report has been processed.
            var shown = app.OnUi(() => list.ViewModel.ScheduledCleanings);
            // The cloud store is shared with the stub's own work, so it is changed and announced
            // only while holding its Gate.
            lock (app.Cloud.Store.Gate) app.Cloud.Store.Announce(thing);
            app.WaitUntil(() => list.ViewModel.ScheduledCleanings != shown, "the purifier's report is listed");
            Assert.False(app.OnUi(() => list.ViewModel.ScheduledCleanings.Single().Enabled));

            // A tap on the row opens the schedule with its trash button. Each report of the purifier lists the rows anew:
            // the row on screen as the finger lands is the one tapped.
            app.WaitUntil(() =>
            {
                // Only cells whose parent is the ListView itself are rows; matching on the
                // schedule's name keeps the tap on the saved schedule.
                var row = Descendants(list).OfType<ViewCell>().FirstOrDefault(c => c.Parent is ListView && (c.BindingContext as Obroria.RobotCore.Models.ProductSchedule)?.Name == "Nights");
                if (row != null)
                    Xamarin.Forms.Platform.Android.ItemViews.Tap(row);
                // Returning false while no row is found makes the wait retry, finding and tapping
                // the row anew.
                return row != null;
            }, "the row is tapped");
            edit = app.WaitForPage<AirEditSchedulePage>();
            // The delete button is looked for as shown, since opening an existing schedule is what
            // brings it up.
            app.WaitUntil(() => edit.ViewModel.Name == "Nights" && Descendants(edit).OfType<Button>().Single(b => b.AutomationId == "DeleteScheduleButton").IsVisible, "the schedule is opened for editing");
            app.OnUi(() => edit.ViewModel.DeleteSelectedSchedule.Execute().Subscribe());
            var confirm = app.WaitForPage<DeleteScheduleAlertView>();
            app.OnUi(() => ((DeleteScheduleAlertContent)confirm.PopupContent).ViewModel.ApplyCommand.Execute().Subscribe());
            // The delete confirmation must reach the cloud, leaving the purifier with no schedules
            // at all.
            WaitForCloud(app, () => Cleanings(app, thing).Count == 0, "schedule deleted on the purifier");
        }
    
        [Fact]
        public void ScheduleIsNotSavedWithoutANameAndDaysNorWhenTheCloudRefusesIt()
        {
            var (app, thing, page) = OpenedPurifier((store, _) => store.Features.Add(new JsonObject { ["feature"] = "AirSchedulingEnabled", ["sku"] = "3138", ["status"] = true }));
            using var _ = app;
            var list = app.ShowTab<Obroria.Ui.ProductControlV2.Scheduling.AirCareProductControlV2ScheduleView>(page, ProductControlPages.airSchedule);
            app.WaitUntil(() => list.ViewModel.CurrentConnectedDevice != null, "the schedule list shows the purifier");
            app.Press(ListHeader(app, list), "AddScheduleButton");
            var edit = app.WaitForPage<AirEditSchedulePage>();
            // Saving a blank new schedule must only flag the missing fields, not reach the cloud.
            app.OnUi(() => edit.ViewModel.SaveCommand.Execute().Subscribe());
            app.WaitUntil(() => edit.ViewModel.ShowNameError && edit.ViewModel.ShowDaysError, "the name and the days are asked for");

            // The purifier was given away meanwhile: the cloud refuses the schedule, and the page stays with an error.
            lock (app.Cloud.Store.Gate) thing.OwnerId = "someone else";
            app.OnUi(() => { edit.ViewModel.Name = "Mornings"; edit.ViewModel.DaySelected.Execute("1").Subscribe(); });
            app.OnUi(() => edit.ViewModel.SaveCommand.Execute().Subscribe());
            var error = app.WaitForPage<Obroria.Ui.Modals.MultiOptionModal>();
            // The error modal has exactly one option, and running it closes the modal.
            app.OnUi(() => error.ViewModel.Options.Single().Command.Execute(null));
            app.WaitUntil(() => !PopupNavigation.Instance.PopupStack.Any(), "the error closes");
            // The edit page is still the top page, so the refused schedule is not dropped.
            Assert.IsType<AirEditSchedulePage>(app.VisiblePages().Last());
            // Nothing from the refused save, nor from the earlier blank save, reached the
            // purifier.
            Assert.Empty(Cleanings(app, thing));
        }

        [Fact]
        public void SchedulesTheCloudHoldsAreListedAndTwoAtOnceAreFlagged()
        {
            var (app, _, page) = OpenedPurifier((store, t) =>
            {
                store.Features.Add(new JsonObject { ["feature"] = "AirSchedulingEnabled", ["sku"] = "3138", ["status"] = true });
                // Both schedules run on the same two days and are two minutes apart, at 07:00 and
                // 07:02, which the list is expected to flag as a conflict.
                JsonObject Cleaning(string start) => new JsonObject { ["enable"] = true, ["label"] = "at " + start, ["start"] = start, ["days"] = new JsonArray("1", "2"), ["on"] = true, ["airFanSpeed"] = "auto", ["display"] = "auto" };
                t.Reported["settings"] = new JsonObject { ["cleanings"] = new JsonObject { ["a"] = Cleaning("07:00"), ["b"] = Cleaning("07:02") } };
            });
            using var _ = app;
            var list = app.ShowTab<Obroria.Ui.ProductControlV2.Scheduling.AirCareProductControlV2ScheduleView>(page, ProductControlPages.airSchedule);
            app.WaitUntil(() => list.ViewModel.ScheduledCleanings?.Count == 2 && list.ViewModel.ScheduleConflictIsVisible, "both schedules are listed with a conflict");
            // The conflict banner's command opens the conflict alert; the test passes once that
            // alert page appears.
            app.OnUi(() => list.ViewModel.AlertBannerCommand.Execute().Subscribe());
            app.WaitForPage<ScheduleConflictAlertView>();
        }

        /// <summary>The purifier ran for an hour and sent two readings: the cloud's record of it.</summary>
        static void RanAndSentReadings(Store store, Thing thing)
        {
            // The run lasts sixty minutes and ends a minute ago, so it falls within the history's
            // current day.
            thing.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddMinutes(-61), End = DateTime.UtcNow.AddMinutes(-1) });
            store.Telemetry(thing, 10, 0);
            // The fan mode is changed between the two readings, so the second one is taken with
            // the fan on mode3.
            thing.Reported["state"]["mode"] = new JsonObject { ["fan"] = "mode3" };
            // With readings of 10 and 20, the expected day's average particle level is (10 + 20) /
            // 2 = 15.
            store.Telemetry(thing, 20, 2);
        }

        [Fact]
        public void HistoryShowsTheReadingsAndRunTimeTheCloudRecorded()
        {
            var (app, _, page) = OpenedPurifier(RanAndSentReadings);
            using var _ = app;
            var history = app.ShowTab<AirCareHistoryView>(page, ProductControlPages.history);
            app.WaitUntil(() => history.ViewModel.ProductSummary.ColumnOneValue == "15", "the average particle level of the day is shown");
            // The second column, the run time, must hold a value rather than the empty label.
            Assert.NotEqual(Obroria.ViewModels.AirCareHistoryViewModel.EmptyLabelText, app.OnUi(() => history.ViewModel.ProductSummary.ColumnTwoValue));
            Assert.False(app.OnUi(() => history.ViewModel.ShowNoRunDataView));
            // The day before, the purifier sent nothing.
            app.OnUi(() => history.ViewModel.BackDateCommand.Execute().Subscribe());
            // The previous day has no session and no readings, so both the no-run view and the
            // empty label are expected.
            app.WaitUntil(() => history.ViewModel.ShowNoRunDataView && history.ViewModel.ProductSummary.ColumnOneValue == Obroria.ViewModels.AirCareHistoryViewModel.EmptyLabelText, "the day before shows no run");
        }

        [Fact]
        public void HistoryChartMarksWhereTheAirLeavesThePoorAndModerateBands()
        {
            var (app, _, page) = OpenedPurifier((store, thing) =>
            {
                thing.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddMinutes(-61), End = DateTime.UtcNow.AddMinutes(-1) });
                // Six readings of 10 each, with VOC levels 2, 0, 1, none, 2, none, give six real
                // points on the chart.
                foreach (var voc in new int?[] { 2, 0, 1, null, 2, null })
                    store.Telemetry(thing, 10, voc);
            });
            using var _ = app;
            var history = app.ShowTab<AirCareHistoryView>(page, ProductControlPages.history);
            // Waiting on the count of points that are not GeneratedForTransition makes sure all
            // six readings are charted before the band edges are checked.
            var series = app.WaitForView<Syncfusion.SfChart.XForms.SfChart>(history, c => c.Series.FirstOrDefault()?.ItemsSource?.Cast<Obroria.Models.HistoryChartDataPoint>().Count(p => !p.GeneratedForTransition) == 6).Series.Single();
            var points = app.OnUi(() => series.ItemsSource.Cast<Obroria.Models.HistoryChartDataPoint>().ToList());
            // Poor to good, moderate to none, good to poor and poor to none each get their band edges, and the line takes each band's colour.
            Assert.Equal(new int?[] { 0, -1, 2, 0, -1 }, points.Where(p => p.GeneratedForTransition).Select(p => p.PointValue));
            var (poor, moderate, good) = (Obroria.Utils.Aircare280GraphingUtils.POOR_AIR_QUALITY_COLOR, Obroria.Utils.Aircare280GraphingUtils.MODERATE_AIR_QUALITY_COLOR, Obroria.Utils.Aircare280GraphingUtils.GOOD_AIR_QUALITY_COLOR);
            // Twelve brushes are expected in all: one for each of the eleven points, then plain
            // green last.
            Assert.Equal(new[] { poor, good, good, moderate, good, good, poor, poor, good, good, good, Color.Green }, app.OnUi(() => series.ColorModel.CustomBrushes));
        }

        [Fact]
        public void Air280HistoryShowsTheAverageVocLevel()
        {
            // The same run and readings are used for the 280 model; its VOC levels 0 and 2 are
            // expected to give a summary starting "Moderate".
            var (app, _, page) = OpenedPurifier(RanAndSentReadings, "2847");
            using var _ = app;
            var history = app.ShowTab<AirCare280HistoryView>(page, ProductControlPages.airHistory280);
            app.WaitUntil(() => history.ViewModel.ProductSummary?.ColumnOneValue?.StartsWith("Moderate") == true, "the average VOC level of the day is shown");
            Assert.False(app.OnUi(() => history.ViewModel.ShowNoRunDataView));
        }
    
        [Fact]
        public void MaintenanceShowsFilterLifeAndResetsIt()
        {
            var (app, thing, page) = OpenedPurifier((store, t) =>
            {
                // The filter has a life of 100 hours; the ten-hour session below uses ten of them,
                // which is expected to show as 90% left.
                t.ConsumableHours["pmFilter"] = 100;
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-12), End = DateTime.UtcNow.AddHours(-2) });
            });
            using var _ = app;
            var view = app.ShowTab<AirCareMaintenanceView>(page, ProductControlPages.maintenance);
            // The status label is waited for by its AutomationId and text, since it only reads 90%
            // once the purifier's data has loaded.
            app.WaitForView<Label>(view, l => l.AutomationId == "ConsumableUsageStatus_PMFILTER" && l.Text == "90%");
            var resetButton = app.WaitForView<Obroria.Controls.ImageButton>(view, b => b.AutomationId == "ResetConsumable_PMFILTER");
            // The reset button reacts to a tap gesture, so the tap is sent to its
            // TapGestureRecognizer.
            app.OnUi(() => resetButton.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(resetButton));
            var reset = app.WaitForPage<Obroria.Ui.ProductControl.Maintenance.ConsumableResetModal>();
            app.OnUi(() => ((Obroria.Ui.ProductControl.Maintenance.ConsumableResetContent)reset.PopupContent).ViewModel.ResetCommand.Execute().Subscribe());
            // A pmFilter entry in ConsumableReset is the sign that the reset reached the purifier.
            WaitForCloud(app, () => thing.ConsumableReset.ContainsKey("pmFilter"), "the filter reset on the purifier");
            // Labels are searched again on every check rather than reusing the earlier one, and
            // the filter must read 100% after the reset.
            app.WaitUntil(() => Descendants(view).OfType<Label>().Any(l => l.AutomationId == "ConsumableUsageStatus_PMFILTER" && l.Text == "100%"), "the filter's row on screen shows it new");
        }
    
        /// <summary>The maintenance tab left for the purifier's tab: the purifier's later report reaches the purifier's view,
        /// not the maintenance view taken off screen.</summary>
        [Fact]
        public void MaintenanceLeftForAnotherTabNoLongerFollowsThePurifier()
        {
            var (app, thing, page) = OpenedPurifier();
            using var _ = app;
            var maintenance = app.ShowTab<AirCareMaintenanceView>(page, ProductControlPages.maintenance);
            // The image is only waited for once its Source is set, so the reference kept next is
            // the one actually shown.
            var image = app.WaitForView<Image>(maintenance, i => i.AutomationId == "MaintenanceImage" && i.Source != null);
            var shown = app.OnUi(() => image.Source);
            var control = app.ShowTab<ProductControlAirCareView>(page, ProductControlPages.airControl);
            // The fan speed shown before the report is kept, so a change proves the report reached
            // the control view.
            var fan = app.OnUi(() => control.ViewModel.CurrentFanSpeed);
            lock (app.Cloud.Store.Gate)
            {
                thing.Reported["state"]["mode"] = new JsonObject { ["fan"] = "mode3" };
                app.Cloud.Store.Announce(thing);
            }
            // Only the control view's fan speed changing proves the report was processed before
            // the maintenance image is checked.
            app.WaitUntil(() => control.ViewModel.CurrentFanSpeed != fan, "the purifier's report shown");
            // The same Source reference means the maintenance view, now off screen, did not act on
            // the report.
            Assert.Same(shown, app.OnUi(() => image.Source));
        }

        [Fact]
        public void Air280MoreInfoOpensTheMaintenanceTab()
        {
            var (app, _, page) = OpenedPurifier((store, t) =>
            {
                t.ConsumableHours["carbonFilter"] = 100;
                // The session uses 97 of the carbon filter's 100 hours, which is expected to raise
                // the low-filter warning.
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-98), End = DateTime.UtcNow.AddHours(-1) });
            }, "2847");
            using var _ = app;
            var control = app.ShowTab<ProductControlAirCare280View>(page, ProductControlPages.airControl280);
            app.WaitUntil(() => control.ViewModel.HasWarning, "the low carbon filter banner is shown");
            // Running the warning's command stands in for a tap on the banner.
            app.OnUi(() => control.ViewModel.WarningTappedCommand.Execute().Subscribe());
            // The carousel shows the maintenance page, and its tab is the selected one.
            app.WaitForView<AirCareMaintenanceView>(page, v => v.Parent is CarouselView c && c.Position == page.ViewModel.AirMaintenancePagePosition);
            // The selected tab is the button at the maintenance page's position whose text is
            // cyan.
            app.WaitUntil(() => page.ViewModel.AirMaintenancePagePosition is var maintenance
                && Descendants(page).OfType<Obroria.Controls.ScrollableTabSelector>().SelectMany(Descendants).OfType<Button>().ElementAt(maintenance).TextColor == Obroria.ObroriaColor.Cyan, "the maintenance tab is shown");
        }

        [Fact]
        public void DismissedLowFilterAlertIsStoredOnThePhoneUntilANewFilter()
        {
            var (app, thing, page) = OpenedPurifier((store, t) =>
            {
                t.ConsumableHours["carbonFilter"] = 100;
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-98), End = DateTime.UtcNow.AddHours(-1) });
            });
            using var _ = app;
            var control = app.ShowTab<ProductControlAirCareView>(page, ProductControlPages.airControl);
            app.WaitUntil(() => control.ViewModel.HasWarning, "the low carbon filter banner is shown");
            // The close button on the warning banner is pressed through the control view.
            app.Press(control, "CloseWarningButton");
            app.WaitUntil(() => !control.ViewModel.HasWarning, "the banner is dismissed");

            // The dismissal is kept in the phone's store, where the purifier's next report reads it.
            var things = app.OnUi(() => ((App)Application.Current).GetRegisteredInstance<Obroria.RobotCore.Devices.IThingsCacheRepository>());
            // Dismissing the banner stores FilterLow as true in the purifier's alert preferences
            // on the phone.
            Assert.True(app.OnUi(() => things.GetThingAlertPreferences(thing.Name).ProductAlertPreferences[Obroria.RobotCore.Content.Models.DeviceAlertType.FilterLow]));
            lock (app.Cloud.Store.Gate) app.Cloud.Store.Announce(thing);
            // The online state shows that the report was received, but not that the banner was
            // recalculated from it.
            app.WaitUntil(() => !control.ViewModel.ShowNotConnectedToMqttMsg, "the purifier is shown online");
            // The pause gives the report time to reach the banner, so the assertion below is not
            // made before it could have changed.
            System.Threading.Thread.Sleep(1000);
            Assert.False(app.OnUi(() => control.ViewModel.HasWarning));

            // A new filter, and the purifier reports: the alerts are on again.
            lock (app.Cloud.Store.Gate)
            {
                // A reset time on the carbon filter marks it as new; the following report is
                // expected to turn the FilterLow preference back off.
                thing.ConsumableReset["carbonFilter"] = DateTime.UtcNow;
                app.Cloud.Store.Announce(thing);
            }
            app.WaitUntil(() => !things.GetThingAlertPreferences(thing.Name).ProductAlertPreferences[Obroria.RobotCore.Content.Models.DeviceAlertType.FilterLow], "the low filter alert is on again");
        }
    }
}
