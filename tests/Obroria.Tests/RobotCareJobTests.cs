using System;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Obroria.Stubs.Cloud;
using Obroria.Views;
using Xamarin.Forms;
using Xunit;

namespace Obroria.Tests
{
    /// <summary>The history and maintenance pages of the floor products other than the V1 robot, opened from the product's page.</summary>
    public class RobotCareJobTests
    {
        static readonly JsonObject MappingRobot = new JsonObject { ["sv"] = "3.0", ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true } };
        static readonly JsonObject CrossWave = new JsonObject { ["state"] = new JsonObject { ["wifi"] = new JsonObject { ["connected"] = true }, ["battery"] = new JsonObject { ["isCharging"] = true, ["state"] = "full" } } };

        /// <summary>Signs in an account owning one product of the given model, with what the cloud holds for it, and opens it from the home page.</summary>
        static (RunningApp App, Thing Thing) Opened(string sku, JsonObject reported, Action<Store, Thing> seed = null)
        {
            var app = RunningApp.Start();
            var welcome = app.WaitForPage<WelcomePage>();
            Thing thing;
            lock (app.Cloud.Store.Gate)
            {
                var user = app.Cloud.Store.Users["u1"] = new User { Id = "u1", Email = "owner@example.com", Password = "pw", AcceptedTermsId = "terms-us", Data = new JsonObject { ["email"] = "owner@example.com", ["country"] = "US" } };
                thing = app.Cloud.Store.AddProduct(user, sku);
                thing.Reported = (JsonObject)reported.DeepClone();
                seed?.Invoke(app.Cloud.Store, thing);
            }
            if (app.Cloud.Store.Features.Count > 0)
            {
                // Feature flags are read as the app starts.
                app.Restart();
                welcome = app.WaitForPage<WelcomePage>();
            }
            app.OnUi(() => welcome.ViewModel.SignInCommand.Execute().Subscribe());
            var modal = app.WaitForPage<SignInModalPage>();
            app.OnUi(() => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
            var signIn = app.WaitForPage<SignInPage>();
            app.OnUi(() => { signIn.ViewModel.Email = "owner@example.com"; signIn.ViewModel.Password = "pw"; signIn.ViewModel.SignInCommand.Execute().Subscribe(); });
            var landing = app.WaitForPage<Obroria.Ui.Landing.LandingPage>();
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(c => c.DurableConnectivityStatus), "the product is shown online");
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new ItemTappedEventArgs(null, landing.ViewModel.DurableCardList.First(), 0)));
            return (app, thing);
        }

        static System.Collections.Generic.IEnumerable<Element> Descendants(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Descendants));

        /// <summary>As the platform's carousel renderer does: the view its template gives for the page of type T, shown in it.</summary>
        static T ShowCarouselPage<T>(RunningApp app, Page page) where T : View => app.OnUi(() =>
        {
            var carousel = Descendants(page).OfType<CarouselView>().First();
            var selector = (DataTemplateSelector)carousel.ItemTemplate;
            var item = carousel.ItemsSource.Cast<object>().First(i => selector.SelectTemplate(i, carousel).CreateContent() is T);
            var view = (T)selector.SelectTemplate(item, carousel).CreateContent();
            view.BindingContext = item;
            view.Parent = carousel;
            return view;
        });

        static void WaitForCloud(RunningApp app, Func<bool> condition, string what)
        {
            for (var until = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < until; System.Threading.Thread.Sleep(100))
                lock (app.Cloud.Store.Gate)
                    if (condition())
                        return;
            throw new TimeoutException(what + " never happened\n" + app.Log);
        }

        [Fact]
        public void CrossWaveX7HistoryAndCleanCycle()
        {
            var (app, thing) = Opened("2306", CrossWave, (store, t) =>
            {
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-3), End = DateTime.UtcNow.AddHours(-2) });
                store.Features.Add(new JsonObject { ["feature"] = "CWProductHistory", ["status"] = true });
            });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var history = ShowCarouselPage<Obroria.Ui.ProductControlV2.Products.Crosswave7.MultisurfaceHistoryView>(app, page);
            app.WaitUntil(() => history.ViewModel.LifeTimeCleans?.StartsWith("1 ") == true, "lifetime cleans shown");

            var control = ShowCarouselPage<ProductControlCrosswaveX7View>(app, page);
            app.WaitUntil(() => control.ViewModel.CurrentDevice != null, "device");
            app.OnUi(() => control.ViewModel.ShowCleanCycleCommand.Execute().Subscribe());
            var cycle = app.WaitForPage<CleanCyclePage>();
            try { app.WaitUntil(() => cycle.ViewModel.LifetimeCleanCount == "1", "clean count", 8); } catch (TimeoutException) { throw new Exception("COUNT=" + app.OnUi(() => cycle.ViewModel.LifetimeCleanCount + "/" + cycle.ViewModel.IsAppearing + "/" + cycle.ViewModel.IsCwProductHistoryStatusEnabled) + app.Log); }
        }

        [Fact]
        public void CrossWaveX7FloorTypes()
        {
            var (app, thing) = Opened("2306", CrossWave);
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var control = ShowCarouselPage<ProductControlCrosswaveX7View>(app, page);
            app.WaitUntil(() => control.ViewModel.CurrentDevice != null, "device");
            app.OnUi(() => control.ViewModel.ShowFloorTypesCommand.Execute().Subscribe());
            var floors = app.WaitForPage<FloorTypesPage>();
            app.WaitUntil(() => floors.ViewModel.FloorTypeCardList?.Count == 5, "five floor types");
            app.OnUi(() => floors.ViewModel.FloorTypeCardList[3].CardTappedCommand.Execute(null));
            var selected = app.WaitForPage<FloorTypeSelectedPage>();
            app.WaitUntil(() => selected.ViewModel.FloorType?.Name == "pet", "pet");
        }

        [Fact]
        public void CrossWaveX7Maintenance()
        {
            var (app, thing) = Opened("2306", CrossWave, (store, t) =>
            {
                t.ConsumableHours["filter"] = 10;
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-3), End = DateTime.UtcNow.AddHours(-2) });
            });
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var control = ShowCarouselPage<ProductControlCrosswaveX7View>(app, page);
            app.WaitUntil(() => control.ViewModel.ConsumablesUsageList?.First().PercentageText == "90%", "filter 90%");
            app.OnUi(() => control.ViewModel.ConsumablesUsageList.First().InformationCommand.Execute().Subscribe());
            var maintenance = app.WaitForPage<MultisurfaceMaintenance>();
            app.WaitUntil(() => maintenance.ViewModel.PercentageText == "90%", "maint 90%");
        }

        [Fact]
        public void MappingHistoryDetail()
        {
            var (app, thing) = Opened("3377", MappingRobot, (store, t) =>
                t.Sessions.Add(new CleanSession { Start = DateTime.UtcNow.AddHours(-3), End = DateTime.UtcNow.AddHours(-2) }));
            using var _ = app;
            var page = app.WaitForPage<ProductControlPageV2>();
            var history = ShowCarouselPage<Obroria.Ui.ProductControlV2.Products.Mapping.MappingHistoryView>(app, page);
            app.WaitUntil(() => history.ViewModel.HistoryItemsListView?.Any() == true, "days listed");
            app.OnUi(() => history.ViewModel.HistoryItemsListView.First().CleanDates.First().DetailedHistoryCommand.Execute(null));
            var detail = app.WaitForPage<Obroria.Ui.ProductControlV2.Products.Mapping.MappingHistoryDetailView>();
            app.WaitUntil(() => detail.ViewModel.SessionSummary != null, "session summary");
        }
    }
}
