/*
 * Drives the whole running app through sign-in, product set-up, pairing, registration and warranty
 * flows against a local cloud, then checks what the cloud store kept. Each test seeds the store
 * under its Gate lock and then acts through view-model commands run on the UI thread with OnUi.
 * After each step it waits with WaitForPage, WaitForView or WaitUntil for the next page or state.
 * The helpers build on each other: SignIn ends on the landing page, SetUpProduct signs in and
 * reaches the set-up page, and ScanRobot goes on from there to the pairing carousel. Screen waits
 * for a given step inside that carousel.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Obroria.RobotCore.Content.Models;
using Obroria.Stubs.Cloud;
using Obroria.Ui.Provisioning;
using Obroria.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Obroria.Tests
{
    public class PairingJobTests
    {
        /// <summary>
        /// SKU 2291 matches the Thing that SignIn seeds, so this model is offered for pairing.
        /// SN123 is the serial the tests later look up in the store. One test replaces the network
        /// name Robot_A1B2C3D4E5F6 with RobotAP to get the connection error.
        /// </summary>
        const string RobotQr = "https://qr.example/p?SKU=2291&SN=SN123&WIFI=T:WPA;S:Robot_A1B2C3D4E5F6;P:secret";

        /// <summary>A user with accepted terms signs in through the welcome and sign-in pages.</summary>
        static void SignIn(RunningApp app, Action<User> owns = null)
        {
            // In these tests the store is read or written only while Gate is held; the user, its
            // products and the networks are all added under one lock.
            lock (app.Cloud.Store.Gate)
            {
                // The email and password must equal the ones typed on the sign-in page below, or
                // the sign-in fails and the landing page never appears.
                var user = new User { Id = Guid.NewGuid().ToString(), Email = "pat@example.com", Password = "Secret123!", AcceptedTermsId = "terms-us" };
                user.Data = new JsonObject { ["firstname"] = "Pat", ["email"] = user.Email, ["country"] = "US", ["landingPagePreferences"] = new JsonObject() };
                app.Cloud.Store.Users[user.Id] = user;
                // Runs inside the lock, after the user is stored, so a test can attach products to
                // the user before the app signs in.
                owns?.Invoke(user);
                // HomeNet is the network that PairNewProduct picks from the robot's list of home
                // networks.
                app.Cloud.Store.KnownNetworks.Add("HomeNet");
                // A robot of this model paired before: the cloud offers the model for pairing.
                app.Cloud.Store.Things["SN000"] = new Thing { Name = "SN000", Serial = "SN000", Sku = "2291" };
            }
            // The start may show the welcome page once more as it settles: the sign-in is tapped until it opens.
            SignInPage signIn = null;
            // Attempts 0 to 4 swallow a TimeoutException and go round again. At attempt 5 the
            // exception filter is false, so a sixth timeout leaves the test as a failure.
            for (var attempt = 0; signIn == null; attempt++)
            {
                try
                {
                    var welcome = app.WaitForWelcome();
                    app.OnUi(() => welcome.ViewModel.SignInCommand.Execute().Subscribe());
                    var modal = app.WaitForPage<SignInModalPage>(3);
                    app.OnUi(() => modal.ViewModel.ObroriaLoginCommand.Execute().Subscribe());
                    signIn = app.WaitForPage<SignInPage>(3);
                }
                catch (TimeoutException) when (attempt < 5) { }
            }
            app.OnUi(() =>
            {
                signIn.ViewModel.Email = "pat@example.com";
                signIn.ViewModel.Password = "Secret123!";
                signIn.ViewModel.SignInCommand.Execute().Subscribe();
            });
            // The landing page only appears after a successful sign-in, so reaching it confirms
            // that the credentials were accepted.
            app.WaitForPage<Obroria.Ui.Landing.LandingPage>();
        }

        /// <summary>
        /// Signed in, Add product in the menu, the product chosen, turned on (a robot; over its bumper page if asked) and its
        /// details found (the page shows the product's picture): the set-up page.
        /// </summary>
        static SetUpProductPage SetUpProduct(RunningApp app, ModelType model = ModelType.IconPet, string picture = "product_details_icon_pet", bool bumper = false)
        {
            SignIn(app);
            // The cast assumes that the main page after sign-in is a FlyoutPage whose flyout is
            // the menu; any other main page makes it throw.
            var menu = app.OnUi(() => (Obroria.Ui.Hamburger.MenuPage)((FlyoutPage)Application.Current.MainPage).Flyout);
            app.OnUi(() => menu.ViewModel.AddProductCommand.Execute().Subscribe());
            var selection = app.WaitForPage<FindProductDetailsSelectionPage>();
            // Products is null until it has loaded, and comparing with true treats null as "not
            // yet", so the wait keeps polling instead of throwing.
            app.WaitUntil(() => selection.ViewModel.Products?.Any(p => p.Type == model) == true, "product offered for pairing");
            // Single throws if the model is listed twice, so a duplicate in the offer fails the
            // test here.
            var product = app.OnUi(() => selection.ViewModel.Products.Single(p => p.Type == model));
            // The tapped view is the CollectionView item bound to that product.
            app.TapItem(app.WaitForView<View>(selection, v => v.Parent is CollectionView && v.BindingContext == product));
            // The Air320 purifier has no turn-on step, so it goes straight to the details page.
            if (model != ModelType.Air320)
            {
                var turnOn = app.WaitForPage<TurnOnProductPage>();
                if (bumper)
                {
                    app.OnUi(() => turnOn.ViewModel.R5BumperPageCommand.Execute().Subscribe());
                    var bumperPage = app.WaitForPage<R5BumperPage>();
                    Assert.NotNull(app.OnUi(() => bumperPage.ViewModel.R5BumperImage));
                    app.OnUi(() => bumperPage.ViewModel.PowerOnButtonCommand.Execute().Subscribe());
                }
                else
                    app.OnUi(() => turnOn.ViewModel.PowerOnButtonCommand.Execute().Subscribe());
            }
            var details = app.WaitForPage<FindProductDetailsPage>();
            // The selection must have stored the chosen model in the app's state; the wrong model
            // there would pair the wrong product.
            Assert.Equal(model, app.OnUi(() => Obroria.VeldeNex.ObroriaApp.Current.Container.GetInstance<Obroria.VeldeNex.IAppStore>().State.CurrentModelType.Value));
            // Both conditions must hold together: the title is visible and the image file equals
            // picture, for example product_details_aircare for the Air320.
            app.WaitUntil(() => details.FindByName<Label>("ProductDetailsTitle").IsVisible
                && (details.FindByName<Image>("DurableImage").Source as FileImageSource)?.File == picture, "product's details shown");
            app.OnUi(() => details.ViewModel.FoundProductDetailsCommand.Execute().Subscribe());
            return app.WaitForPage<SetUpProductPage>();
        }

        /// <summary>From the set-up page's Get started, the robot's QR code scanned: the pairing carousel.</summary>
        static PairingCarouselPage ScanRobot(RunningApp app, string qr = RobotQr, ModelType model = ModelType.IconPet, string picture = "product_details_icon_pet")
        {
            var setUp = SetUpProduct(app, model, picture);
            app.OnUi(() => setUp.ViewModel.GetStartedWithPairingCommand.Execute().Subscribe());
            var scan = app.WaitForPage<ScanQRCodePage>();
            // The scan result goes straight to the view model, because the stub camera source
            // never reports a barcode.
            app.OnUi(() => scan.ViewModel.HandleBarcodeScan(new Obroria.Models.BarcodeScanResult { Value = qr }));
            return app.WaitForPage<PairingCarouselPage>();
        }

        /// <summary>The screen of type T, once the pairing step reaches it and the carousel shows it.</summary>
        static T Screen<T>(RunningApp app, PairingCarouselPage carousel, string what) where T : Element
        {
            // The wait is first on the view model's current screen and only then on the view, so
            // that a screen left over from an earlier step is not picked.
            app.WaitUntil(() => carousel.ViewModel.CurrentScreen is T, what, 30);
            return app.WaitForView<T>(carousel);
        }

        /// <summary>
        /// The Android head's renderers and effects are joined to the Forms host as MainActivity starts it: each renderer
        /// draws the app's control it names (FrameShadowRenderer names none), each effect answers its routing name.
        /// </summary>
        [Fact]
        public void AndroidRenderersAndEffectsAreRegistered()
        {
            using var app = RunningApp.Start();
            app.WaitForPage<WelcomePage>();
            var droid = typeof(Obroria.Droid.MainActivity).Assembly;
            // The candidates are every concrete VisualElement in the app assembly, plus
            // Xamarin.Forms' TimePicker, which the Android head can also render.
            var controls = typeof(Obroria.App).Assembly.GetTypes().Append(typeof(TimePicker)).Where(t => typeof(VisualElement).IsAssignableFrom(t) && !t.IsAbstract);
            // This set holds the renderer types that the Forms registrar hands out for those
            // controls; controls without a registered handler are dropped.
            var drawn = app.OnUi(() => controls.Select(c => Xamarin.Forms.Internals.Registrar.Registered.GetHandlerType(c)).Where(h => h != null).ToHashSet());
            // Only top-level types in the CustomRenderers namespace whose names end in Renderer
            // are counted, and FrameShadowRenderer is left out. Each of them must appear in the
            // registrar's set.
            var renderers = droid.GetTypes().Where(t => t.Namespace?.StartsWith("Obroria.Droid.CustomRenderers") == true && t.Name.EndsWith("Renderer")
                && !t.IsNested && t.Name != "FrameShadowRenderer").ToList();
            Assert.NotEmpty(renderers);
            Assert.All(renderers, r => Assert.Contains(r, drawn));

            var effects = droid.GetTypes().Where(t => t.IsSubclassOf(typeof(Xamarin.Forms.Platform.Android.PlatformEffect))).ToList();
            // The count is fixed at five, so adding or removing a PlatformEffect in the Android
            // head changes it and fails here.
            Assert.Equal(5, effects.Count);
            // Each effect must resolve under the group Obroria and its own class name; for
            // example, a class named X must answer Obroria.X.
            Assert.All(effects, e => Assert.IsType(e, app.OnUi(() => Effect.Resolve("Obroria." + e.Name))));
        }

        [Fact]
        public void RegisterProductWithoutPairing()
        {
            using var app = RunningApp.Start();
            // bumper: true also passes through the R5 bumper page on the way to set-up.
            var setUp = SetUpProduct(app, bumper: true);
            app.OnUi(() => setUp.ViewModel.SkipPairingCommand.Execute().Subscribe());
            var skip = app.WaitForPage<Obroria.Ui.Pairing.SkipSetupPage>();
            app.OnUi(() => ((Obroria.Ui.Pairing.SkipSetupView)skip.PopupContent).ViewModel.RegisterAProductCommand.Execute().Subscribe());
            var register = app.WaitForPage<RegisterProductPage>();
            // Defined once and run twice, so the second attempt sends exactly the same model,
            // serial, date and store.
            void Register() => app.OnUi(() =>
            {
                register.ViewModel.ModelNumber = "2291";
                register.ViewModel.SerialNumber = "SN777";
                register.ViewModel.DatePurchased = DateTime.Today.AddDays(-3);
                // The last store is picked, together with free text in OtherPurchaseLocation.
                register.ViewModel.SelectedPurchaseLocation = register.ViewModel.AvailablePurchaseLocations.Last();
                register.ViewModel.OtherPurchaseLocation = "Corner shop";
                register.ViewModel.RegisterCommand.Execute().Subscribe();
            });
            // Register runs only once stores are listed, because Last throws on an empty list.
            app.WaitUntil(() => register.ViewModel.AvailablePurchaseLocations?.Count() > 0, "stores listed");
            Register();
            var registered = app.WaitForPage<ProductRegisteredPage>();
            // Single on both users and registrations also proves that nothing else was stored.
            lock (app.Cloud.Store.Gate)
                Assert.Equal("SN777", app.Cloud.Store.Users.Values.Single().Registrations.Single()["SerialNumber"]?.ToString());

            // The same product registered again: the cloud refuses it and the error shows.
            app.OnUi(() => registered.ViewModel.AddAnotherProduct.Execute().Subscribe());
            register = app.WaitForPage<RegisterProductPage>();
            app.WaitUntil(() => register.ViewModel.AvailablePurchaseLocations?.Count() > 0, "stores listed");
            Register();
            // The cloud refuses the duplicate serial, so an ErrorAlert is expected instead of the
            // registered page.
            app.WaitForPage<Obroria.Ui.Alerts.ErrorAlert>();
            // The store still holds one registration after the refused attempt.
            lock (app.Cloud.Store.Gate)
                Assert.Single(app.Cloud.Store.Users.Values.Single().Registrations);
        }

        [Fact]
        public void FirmwareUpdateDuringPairing()
        {
            using var app = RunningApp.Start();
            // The image's key joins the SKU, the wifi component and the version 2.0 that the
            // robot's wifi firmware is asserted to reach.
            var image = System.Text.Encoding.UTF8.GetBytes("robot wifi firmware 2.0");
            lock (app.Cloud.Store.Gate)
            {
                // This feature row turns the PairingOTA feature on for SKU 2291, so pairing checks
                // the robot's firmware.
                app.Cloud.Store.Features.Add(new JsonObject { ["feature"] = "PairingOTA", ["sku"] = "2291", ["status"] = true });
                app.Cloud.Store.FirmwareImages["2291/wifi/2.0"] = image;
                // The robot already exists with wifi firmware 1.0, older than the stored 2.0, so
                // pairing asks for an update.
                var robot = new Thing { Name = "SN123", Serial = "SN123", Sku = "2291" };
                robot.Firmware["wifi"] = "1.0";
                app.Cloud.Store.Things[robot.Name] = robot;
            }
            var carousel = ScanRobot(app);

            var joined = Screen<ConnectionSuccessfulView>(app, carousel, "robot access point joined");
            app.Press(joined, "NextButton");
            var needed = app.WaitForPage<FirmwareUpdateNeededPage>();
            app.OnUi(() => needed.ViewModel.UpdateFirmwareCommand.Execute().Subscribe());
            var updating = app.WaitForPage<UpdatingFirmwareLoadingPage>();
            // The update counts as finished once the progress indicator is hidden. The store is
            // checked only after that.
            app.WaitUntil(() => !updating.ViewModel.ProgressIsVisible, "update reported done");
            lock (app.Cloud.Store.Gate)
                Assert.Equal("2.0", app.Cloud.Store.Things["SN123"].Firmware["wifi"]);

            // Next: the update's pages close and pairing goes on from the access point, now with nothing to update.
            app.OnUi(() => updating.ViewModel.NextCommand.Execute().Subscribe());
            // Next must take the app back to the same carousel instance, not to a new one.
            app.WaitUntil(() => Obroria.App.Navigator.CurrentPage == carousel, "update pages closed");
            joined = Screen<ConnectionSuccessfulView>(app, carousel, "robot access point joined again");
            app.Press(joined, "NextButton");
            // This time no update page comes up, because the wifi firmware is now 2.0; pairing
            // goes straight to the home network list.
            Screen<WifiSelectNetworkView>(app, carousel, "home network list");
        }

        [Fact]
        public void RobotAccessPointNamedWithoutItsAddressShowsTheConnectionError()
        {
            using var app = RunningApp.Start();
            // The network name RobotAP replaces Robot_A1B2C3D4E5F6, so only the network name
            // differs from the standard QR code.
            ScanRobot(app, RobotQr.Replace("Robot_A1B2C3D4E5F6", "RobotAP"));

            var alert = app.WaitForPage<Obroria.Ui.Pairing.DeviceConnection.DeviceConnectionErrorAlertView>();
            var content = (Obroria.Ui.Pairing.DeviceConnection.DeviceConnectionErrorAlertContent)alert.PopupContent;
            Assert.Equal(Obroria.Ui.Pairing.DeviceConnection.DeviceConnectionErrorReason.InvalidProductSsid, app.OnUi(() => content.ViewModel.ErrorReason));
            // The failed connection must not have created the robot SN123 in the store.
            lock (app.Cloud.Store.Gate)
                Assert.False(app.Cloud.Store.Things.ContainsKey("SN123"));

            // Try again fails the same way: the alert is replaced by the new one, not stacked under it.
            app.OnUi(() => content.ViewModel.TryAgainCommand.Execute().Subscribe());
            // The stack must hold exactly one popup, and it must not be the old alert, so a
            // stacked second alert fails the wait.
            app.WaitUntil(() => PopupNavigation.Instance.PopupStack.Count == 1 && PopupNavigation.Instance.PopupStack[0] != alert, "alert replaced");
            content = (Obroria.Ui.Pairing.DeviceConnection.DeviceConnectionErrorAlertContent)app.WaitForPage<Obroria.Ui.Pairing.DeviceConnection.DeviceConnectionErrorAlertView>().PopupContent;

            // Scan QR code closes the alert over the scan page; the code entered by hand there pairs the robot.
            app.OnUi(() => content.ViewModel.ScanQRCodeCommand.Execute().Subscribe());
            var scan = app.WaitForPage<ScanQRCodePage>();
            // The popup stack must be empty and the scan page on top before manual entry starts.
            app.WaitUntil(() => PopupNavigation.Instance.PopupStack.Count == 0 && Obroria.App.Navigator.CurrentPage == scan, "alert closed over the scan page");
            app.OnUi(() => scan.ViewModel.ContinueToManualEntryCommand.Execute().Subscribe());
            var manual = app.WaitForPage<QRCodeManualEntryPage>();
            // The Next button ignores taps until it stops being InputTransparent, so the fields
            // are filled only after that.
            app.WaitUntil(() => !manual.FindByName<VisualElement>("NextButton").InputTransparent, "Next takes taps");
            app.OnUi(() =>
            {
                manual.ViewModel.SelectedModelNumber = "2291";
                // Manual entry uses another serial and only the part of the network name after
                // Robot_.
                manual.ViewModel.RobotSerialNumber = "1234567890";
                manual.ViewModel.RobotSsid = "A1B2C3D4E5F6";
                manual.ViewModel.RobotWifiPassword = "secret";
                manual.ViewModel.NextSelectedCommand.Execute().Subscribe();
            });
            var carousel = app.WaitForPage<PairingCarouselPage>();
            var joined = Screen<ConnectionSuccessfulView>(app, carousel, "robot access point joined");
            app.Press(joined, "NextButton");
            Screen<WifiSelectNetworkView>(app, carousel, "home network list");
        }

        [Fact]
        public void PairAirPurifier()
        {
            using var app = RunningApp.Start();
            lock (app.Cloud.Store.Gate)
                app.Cloud.Store.Things["SN900"] = new Thing { Name = "SN900", Serial = "SN900", Sku = "3138" };
            var carousel = ScanRobot(app, "https://qr.example/p?SKU=3138&SN=SN901&WIFI=T:WPA;S:Purifier_A1B2C3D4E5F7;P:secret", ModelType.Air320, "product_details_aircare");

            var joined = Screen<ConnectionSuccessfulView>(app, carousel, "purifier access point joined");
            // The Next command runs straight on the view model instead of pressing the button.
            app.OnUi(() => joined.ViewModel.NextCommand.Execute().Subscribe());
            Screen<WifiSelectNetworkView>(app, carousel, "home network list");
        }

        /// <summary>From the home page, the settings of its first robot.</summary>
        static ManageDurablePage OpenSettings(RunningApp app, Obroria.Ui.Landing.LandingPage landing)
        {
            app.WaitUntil(() => landing.ViewModel.DurableCardList.Any(), "robot on the home page");
            // The tap is simulated with a null sender and the first card as the tapped item.
            app.OnUi(() => landing.ViewModel.LaunchProductControl(null, new ItemTappedEventArgs(null, landing.ViewModel.DurableCardList.First(), 0)));
            var control = app.WaitForPage<ProductControlPage>();
            app.OnUi(() => control.ViewModel.ManageDurableCommand.Execute().Subscribe());
            return app.WaitForPage<ManageDurablePage>();
        }

        [Fact]
        public void WarrantyOfARobotAlreadyInTheAccount()
        {
            using var app = RunningApp.Start();
            Thing robot = null;
            // The product is added in the SignIn callback, so the robot exists in the account
            // before the app signs in.
            SignIn(app, user => robot = app.Cloud.Store.AddProduct(user, "2291"));
            var landing = app.WaitForPage<Obroria.Ui.Landing.LandingPage>();
            var manage = OpenSettings(app, landing);
            app.WaitUntil(() => manage.ViewModel.DurableSerialNumber == robot.Serial, "robot's serial shown");

            // Unregistered: the form is submitted with the robot's serial.
            app.OnUi(() => manage.ViewModel.WarrantySelectedCommand.Execute().Subscribe());
            var warranty = app.WaitForPage<WarrantySettingsPage>();
            app.WaitUntil(() => warranty.ViewModel.AvailablePurchaseLocations?.Length > 0, "stores listed");
            // Here SelectedPurchaseLocation is an index, 0 for the first store listed.
            app.OnUi(() => warranty.ViewModel.SelectedPurchaseLocation = 0);
            app.WaitUntil(() => warranty.FindByName<VisualElement>("SubmitWarrantyButton").IsEnabled, "Submit enabled");
            app.OnUi(() => warranty.ViewModel.RegisterRobotCommand.Execute().Subscribe());
            var success = app.WaitForPage<Obroria.Ui.ProductControl.Warranty.WarrantySuccessModal.WarrantySuccessModalPage>();
            lock (app.Cloud.Store.Gate)
                Assert.Equal(robot.Serial, app.Cloud.Store.Users.Values.Single().Registrations.Single()["SerialNumber"]?.ToString());

            // The registration the cloud keeps for it is shown when its warranty is opened again.
            app.OnUi(() => ((Obroria.Ui.ProductControl.Warranty.WarrantySuccessModal.WarrantySuccessModalContent)success.PopupContent).ViewModel.OkCommand.Execute().Subscribe());
            app.WaitUntil(() => PopupNavigation.Instance.PopupStack.Count == 0, "success closed");
            app.OnUi(() => Obroria.App.Navigator.PopAsync());
            app.WaitUntil(() => Obroria.App.Navigator.CurrentPage == manage, "back in the robot's settings");
            app.OnUi(() => manage.ViewModel.WarrantySelectedCommand.Execute().Subscribe());
            // Reopening the warranty creates a new page. That page must show the
            // already-registered fields and the first store that was submitted.
            app.WaitUntil(() => Obroria.App.Navigator.CurrentPage is WarrantySettingsPage page && page != warranty
                && page.ViewModel.AlreadyRegisteredFieldsAreVisible && page.ViewModel.RegistrationPurchaseLocation == warranty.ViewModel.AvailablePurchaseLocations[0], "registration shown");
        }

        [Fact]
        public void PairNewProduct()
        {
            using var app = RunningApp.Start();
            var carousel = ScanRobot(app);

            // Back out of the carousel to the scan page and scan again: the robot's network, asked for anew, stays joined.
            var joined = Screen<ConnectionSuccessfulView>(app, carousel, "robot access point joined");
            // The carousel's web-view back button leads back to the scan page.
            app.Press(carousel, "WebViewBackButton");
            var scan = app.WaitForPage<ScanQRCodePage>();
            app.OnUi(() => scan.ViewModel.HandleBarcodeScan(new Obroria.Models.BarcodeScanResult { Value = RobotQr }));
            carousel = app.WaitForPage<PairingCarouselPage>();
            joined = Screen<ConnectionSuccessfulView>(app, carousel, "robot access point joined again");
            app.Press(joined, "NextButton");
            var select = Screen<WifiSelectNetworkView>(app, carousel, "home network list");
            // The cell tapped is the one bound to the Ssid named HomeNet, which SignIn seeded as a
            // known network.
            app.TapItem(app.WaitForView<ViewCell>(select, c => (c.BindingContext as Obroria.RobotCore.Api.Client.Models.Ssid)?.SsidName == "HomeNet"));
            var password = app.WaitForPage<WifiPasswordPage>();
            app.Type(app.WaitForView<Entry>(password, e => e.StyleId == "PasswordEntry"), "home-secret");
            app.Press(password, "NextButton");
            var complete = Screen<FinalizingCompleteView>(app, carousel, "pairing session completed");
            app.Press(complete, "NextButton");
            var name = Screen<NameRobotView>(app, carousel, "name robot");
            app.Type(app.WaitForView<Entry>(name, e => e.StyleId == "NameEntry"), "Rover");
            app.Press(name, "NextButton");
            var warranty = app.WaitForPage<RobotPairingWarrantyPage>();
            app.WaitUntil(() => warranty.ViewModel.AvailablePurchaseLocations?.Length > 0, "stores listed");
            app.OnUi(() =>
            {
                warranty.ViewModel.SelectedPurchaseLocation = 0;
                warranty.ViewModel.RegisterRobotCommand.Execute().Subscribe();
            });
            // The app is waited on until the store holds one registration for the single user.
            app.WaitUntil(() => app.Cloud.Store.Users.Values.Single().Registrations.Count == 1, "product registered");
            var landing = app.WaitForPage<Obroria.Ui.Landing.LandingPage>();

            // The robot's warranty in its settings shows the registration the cloud keeps.
            var manage = OpenSettings(app, landing);
            app.WaitUntil(() => manage.ViewModel.SerialNumber == "SN123", "robot's settings loaded");
            app.OnUi(() => manage.ViewModel.WarrantySelectedCommand.Execute().Subscribe());
            var warrantySettings = app.WaitForPage<WarrantySettingsPage>();
            // The location the cloud kept must equal the first store that was chosen during
            // pairing.
            app.WaitUntil(() => warrantySettings.ViewModel.RegistrationPurchaseLocation == warranty.ViewModel.AvailablePurchaseLocations[0], "registration shown");

            lock (app.Cloud.Store.Gate)
            {
                var robot = app.Cloud.Store.Things["SN123"];
                Assert.Equal("HomeNet", robot.HomeSsid);
                Assert.True(robot.PairingCompleted);
                Assert.Equal("Rover", robot.UserConfig["friendlyName"]?.ToString());
                // The cloud should receive the phone's default time zone ID, as Java.Util.TimeZone
                // reports it.
                Assert.Equal(Java.Util.TimeZone.Default.ID, robot.UserConfig["timezoneName"]?.ToString()); // the phone's time zone
                Assert.Equal("SN123", app.Cloud.Store.Users.Values.Single().Registrations[0]["SerialNumber"]?.ToString());
            }
        }
    }
}
