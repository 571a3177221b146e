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

namespace Obroria.Tests
{
    public class MapJobTests
    {
        /// <summary>A signed-in account with one docked mapping robot, on the home page.</summary>
        static (RunningApp App, Thing Thing, LandingPage Landing) SignedInWithMappingRobot()
        {
            var app = RunningApp.Start();
            var welcome = app.WaitForPage<WelcomePage>();
            Thing thing;
            lock (app.Cloud.Store.Gate)
            {
                var user = app.Cloud.Store.Users["u1"] = new User { Id = "u1", Email = "owner@example.com", Password = "pw", AcceptedTermsId = "terms-us", Data = new JsonObject { ["email"] = "owner@example.com", ["country"] = "US" } };
                thing = app.Cloud.Store.AddProduct(user, "3377");
                thing.Reported = new JsonObject
                {
                    ["sv"] = "3.0",
                    ["state"] = new JsonObject { ["state"] = "docked", ["connected"] = true, ["battery"] = new JsonObject { ["level"] = 90, ["state"] = "normal" } }
                };
            }
            app.OnUi(() => welcome.ViewModel.SignInCommand.Execute().Subscribe());
            var modal = app.WaitForPage<SignInModalPage>();
            app.OnUi(() => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
            var signIn = app.WaitForPage<SignInPage>();
            app.OnUi(() => { signIn.ViewModel.Email = "owner@example.com"; signIn.ViewModel.Password = "pw"; signIn.ViewModel.SignInCommand.Execute().Subscribe(); });
            return (app, thing, app.WaitForPage<LandingPage>());
        }

        /// <summary>Taps the robot on the home page; its product page shows the robot view and the robot's map.</summary>
        static ProductControlMappingRobotView OpenRobot(RunningApp app, LandingPage landing)
        {
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(c => c.DurableConnectivityStatus), "the robot is shown online");
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new ItemTappedEventArgs(null, landing.ViewModel.DurableCardList.First(), 0)));
            var page = app.WaitForPage<ProductControlPageV2>();
            // As the platform's carousel renderer does: the robot view its template gives, shown in it.
            var view = app.OnUi(() =>
            {
                var carousel = Descendants(page).OfType<CarouselView>().First();
                var selector = (DataTemplateSelector)carousel.ItemTemplate;
                var item = carousel.ItemsSource.Cast<object>().First(i => selector.SelectTemplate(i, carousel).CreateContent() is ProductControlMappingRobotView);
                var robot = (ProductControlMappingRobotView)selector.SelectTemplate(item, carousel).CreateContent();
                robot.BindingContext = item;
                robot.Parent = carousel;
                return robot;
            });
            app.WaitUntil(() => view.ViewModel.HasMap && view.ViewModel.AreaListData != null, "the robot's map and areas are shown");
            return view;
        }

        static System.Collections.Generic.IEnumerable<Element> Descendants(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Descendants));

        /// <summary>As the platform lays out a shown page: its map fills the screen's width (the host's 1080 pixels at density 2.75).</summary>
        static MapView LaidOut(RunningApp app, Page page) => app.OnUi(() =>
        {
            var map = Descendants(page).OfType<MapView>().Single();
            map.Layout(new Rectangle(0, 0, 1080 / 2.75, 500));
            return map;
        });

        [Fact]
        public void ZoneDrawnOnTheMapIsKeptByTheRobotAndCleaned()
        {
            var (app, thing, landing) = SignedInWithMappingRobot();
            using var _ = app;
            var view = OpenRobot(app, landing);
            app.OnUi(() => view.ViewModel.EditCommand.Execute().Subscribe());
            var edit = app.WaitForPage<MappingEditPage>();
            LaidOut(app, edit);
            app.OnUi(() => edit.ViewModel.AddKeepInZoneCommand.Execute().Subscribe());
            app.WaitUntil(() => edit.ViewModel.KeepInsRemainingCount == 9, "a zone is drawn");
            app.OnUi(() => edit.ViewModel.SaveCommand.Execute().Subscribe());
            // The edit page opens straight above the root page (the home page here), and closes back to it.
            landing = app.WaitForPage<LandingPage>();
            int id = 0;
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return app.Cloud.Store.Maps[thing.Name].Areas.Count == 1; }, "the robot keeps the zone");
            lock (app.Cloud.Store.Gate)
                id = RobotMap.Number(app.Cloud.Store.Maps[thing.Name].Areas.Single().Header.FrameId, "ai");
            Assert.InRange(id, 1, RobotMap.TemporaryAreaIdMin - 1);

            view = OpenRobot(app, landing);
            app.WaitUntil(() => view.ViewModel.AreaListData.CleanAreaDryPolygonsStamped.Count == 1, "the robot's zone is shown");
            app.OnUi(() => view.ViewModel.TargetedCleanCommand.Execute().Subscribe());
            var clean = app.WaitForPage<MappingTargetedCleanPage>();
            var map = LaidOut(app, clean);
            // As a tap on the zone does.
            app.OnUi(() => map.SelectedNodes.Add(map.MapNodes.Single(n => n.Id == id)));
            app.WaitUntil(() => clean.ViewModel.StartCleaningButtonEnabled, "the zone is selected");
            app.OnUi(() => clean.ViewModel.StartCleaningCommand.Execute().Subscribe());
            app.WaitForPage<ProductControlPageV2>();
            app.WaitUntil(() => { lock (app.Cloud.Store.Gate) return thing.Commands.LastOrDefault()?["cmd"]?.ToString() == "areaClean"; }, "the robot is sent to clean the zone");
            lock (app.Cloud.Store.Gate)
            {
                Assert.Equal(id.ToString(), thing.Commands.Last()["areaid"].ToString());
                Assert.Equal("cleaning", thing.Reported["state"]["state"].ToString());
            }
        }
    }
}
