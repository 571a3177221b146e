/*
 * Backs the hamburger menu: commands highlight an entry, close the drawer and dispatch navigation
 * actions to the store, and the device list is turned into robot cards. The constructor reads two
 * styles from application resources, starts an asynchronous lookup of the user's region and shop
 * URL, builds the commands, wires RobotsObservable to map devices to DurableCard items on the main
 * thread, and finally marks Home as selected. UpdateSelectedMenuItem gives exactly one of the four
 * entry style properties the selected style. Robots is shared state: the device mapping writes it
 * and the support command reads it. Tapping a card dispatches product control for that robot.
 */
using Obroria.VeldeNex;
using static Obroria.Internationalization.TranslateExtension;
using Obroria.Redux.Actions.Menu;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Models;
using Obroria.Ui.Pairing;
using Obroria.Utils;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace Obroria.Ui.Hamburger
{
    public class MenuPageViewModel : ReactiveObject
    {
        /// <summary>
        /// Identifies which of the four menu entries is highlighted; UpdateSelectedMenuItem
        /// switches on it.
        /// </summary>
        private enum MenuItem
        {
            Home,
            Support,
            Account,
            Shop
        }

        /// <summary>
        /// Read once from application resources in the constructor and assigned to whichever entry
        /// style property is selected.
        /// </summary>
        private readonly Style SelectedMenuItemStyle;
        private readonly Style MenuItemStyle;
        private IAppStore _store;
        private readonly IThingsService _thingsService;
        private readonly IUserService _userService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IProductService _productService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;

        /// <summary>
        /// Home, Support and Account highlight their entry, close the drawer and dispatch a
        /// navigation action; Shop highlights its entry and opens the browser but leaves the drawer
        /// open; AddProduct closes the drawer and starts pairing without changing the highlight.
        /// </summary>
        public ReactiveCommand<Unit, Unit> OpenHomeScreenCommand;
        public ReactiveCommand<Unit, Unit> OpenSupportScreenCommand;
        public ReactiveCommand<Unit, Unit> OpenAccountScreenCommand;
        public ReactiveCommand<Unit, Unit> ShopPopOutCommand;
        public ReactiveCommand<Unit, Unit> AddProductCommand;

        /// <summary>
        /// Emits a freshly built card list for each device-list update and also stores it in
        /// Robots; as a cold Rx pipeline, the mapping runs once per subscriber and only while
        /// subscribed.
        /// </summary>
        public IObservable<List<DurableCard>> RobotsObservable { get; }
        /// <summary>
        /// Emits "greeting, FirstName!" for each user-data update that has a non-empty first name;
        /// updates with a null or empty name are skipped.
        /// </summary>
        public IObservable<string> FirstNameObservable { get; }

        /// <summary>
        /// True only once the region lookup has produced a non-empty shop URL.
        /// </summary>
        private bool _showShopIconContainer;
        public bool ShowShopIconContainer
        {
            get => _showShopIconContainer;
            set => this.RaiseAndSetIfChanged(ref _showShopIconContainer, value);
        }

        private Style _menuItemHomeStyle;
        public Style MenuItemHomeStyle
        {
            get => _menuItemHomeStyle;
            set => this.RaiseAndSetIfChanged(ref _menuItemHomeStyle, value);
        }

        private Style _menuItemSupportStyle;
        public Style MenuItemSupportStyle
        {
            get => _menuItemSupportStyle;
            set => this.RaiseAndSetIfChanged(ref _menuItemSupportStyle, value);
        }

        private Style _menuItemAccountStyle;
        public Style MenuItemAccountStyle
        {
            get => _menuItemAccountStyle;
            set => this.RaiseAndSetIfChanged(ref _menuItemAccountStyle, value);
        }

        private Style _menuItemShopStyle;
        public Style MenuItemShopStyle
        {
            get => _menuItemShopStyle;
            set => this.RaiseAndSetIfChanged(ref _menuItemShopStyle, value);
        }

        /// <summary>
        /// Latest card list, written by the RobotsObservable mapping and read by the support
        /// command; it stays null until the first device update arrives.
        /// </summary>
        private List<DurableCard> _robots;
        public List<DurableCard> Robots
        {
            get => _robots;
            set => this.RaiseAndSetIfChanged(ref _robots, value);
        }

        /// <summary>
        /// ThingName of the robot whose card is built with a cyan background; every menu selection
        /// empties it.
        /// </summary>
        private String _selectedRobotPage;
        public String SelectedRobotPage
        {
            get => _selectedRobotPage;
            set => this.RaiseAndSetIfChanged(ref _selectedRobotPage, value);
        }

        /// <summary>
        /// SetUserRegionAndShopUrl writes _url and _region directly, not through these setters, so
        /// that lookup raises no change notification for Url or Region.
        /// </summary>
        private string _url;
        public string Url
        {
            get => _url;
            set => this.RaiseAndSetIfChanged(ref _url, value);
        }

        private string _region;
        public string Region
        {
            get => _region;
            set => this.RaiseAndSetIfChanged(ref _region, value);
        }

        /// <summary>
        /// Localized strings fetched once, when the view model is created: one prefixes the
        /// first-name greeting, the other replaces blank robot names.
        /// </summary>
        private String base_greeting = StringProviderService.GetString("menu_greeting");
        private string aRobotWithNoName = StringProviderService.GetString("control_bar_robot_name_empty");

        public MenuPageViewModel(IAppStore store,
            IImageFileForModelNumber imageFileForModelNumber,
            IThingsService thingsService,
            IUserService userService,
            IDurableWizardService durableWizardService,
            IAnalyticsService analyticsService,
            IProductService productService,
            IXamarinFormsDevice xamarinFormsDevice)
        {
            _store = store;
            _thingsService = thingsService;
            _userService = userService;
            _analyticsService = analyticsService;
            _productService = productService;
            _xamarinFormsDevice = xamarinFormsDevice;

            // These must be loaded before the UpdateSelectedMenuItem call at the end of the
            // constructor, which assigns them to the entry styles.
            SelectedMenuItemStyle = (Style)Application.Current.Resources["Menu_Item_Selected"];
            MenuItemStyle = (Style)Application.Current.Resources["Menu_Item"];
            // Async void, so the constructor does not wait: _url and ShowShopIconContainer may be
            // set only after construction, and ShopPopOutCommand uses whatever _url holds at the
            // moment it runs.
            SetUserRegionAndShopUrl();
            AddProductCommand = ReactiveCommand.Create(() =>
            {
                HideMenu();
                _analyticsService.TrackEvent
                (
                    AnalyticsConstants.HamburgerMenu.PageName,
                    AnalyticsConstants.HamburgerMenu.AddAProduct
                );
                durableWizardService.GetProductDetails(PairingType.Pairing);
            });

            OpenHomeScreenCommand = ReactiveCommand.Create(() =>
            {
                UpdateSelectedMenuItem(MenuItem.Home);
                HideMenu();
                store.Dispatch(new OpenHomePage());
            });

            OpenSupportScreenCommand = ReactiveCommand.Create(() =>
            {
                UpdateSelectedMenuItem(MenuItem.Support);
                HideMenu();

                // Null when no device list has arrived yet. Distinct compares model numbers, so
                // models A, A count as one and open the single-model support page, while A, B
                // count as two and open the general page.
                List<String> modelList = Robots?
                    .Select(robot => robot.DurableModelNumber)
                    .Distinct()
                    .ToList();

                // A null list makes Count null, and null == 1 is false, so that case falls through
                // to the general support page.
                if (modelList?.Count == 1)
                {
                    // With only one distinct model, every card carries it, so the first card
                    // supplies the model type and number.
                    DurableCard robot = Robots.FirstOrDefault();
                    store.Dispatch(new OpenSupportPageWithSingleModel(robot.ModelType, robot.DurableModelNumber));
                }
                else
                {
                    store.Dispatch(new OpenSupportPage());
                }

            });

            OpenAccountScreenCommand = ReactiveCommand.Create(() =>
            {
                UpdateSelectedMenuItem(MenuItem.Account);
                HideMenu();
                store.Dispatch(new OpenAccountPage());
            });

            ShopPopOutCommand = ReactiveCommand.Create(() =>
            {
                UpdateSelectedMenuItem(MenuItem.Shop);
                _xamarinFormsDevice.LaunchBrowser(_url);
                _analyticsService.TrackEvent
                (
                    AnalyticsConstants.DALRORELLinks.ShopMenuItem,
                    AnalyticsConstants.DALRORELLinks.DALRORELShopUrlLink
                );
            });

            // Updates are moved to the UI thread before mapping because the mapping sets the bound
            // Robots property; a null device list produces a null Robots value and a null
            // emission.
            RobotsObservable = _thingsService.ThingsListObservable
                .ObserveOn(RxApp.MainThreadScheduler).Select(devices =>
            {
                Robots = devices?.Select(robot =>
                {
                    // A robot with no product type falls back to IconPet, the Robot family and an
                    // unspecified color.
                    ModelType modelType = robot.ProductType?.ModelType ?? ModelType.IconPet;
                    ProductFamily productFamily = robot.ProductType?.ProductFamily ?? ProductFamily.Robot;
                    ModelColor color = robot.ProductType?.ModelColor ?? ModelColor.Unspecified;
                    // Only a SpinWave2 robot with a dirt bin gets "_dry" appended to the image
                    // file name returned by the lookup; every other robot keeps the unchanged
                    // name.
                    string revisionType = "";
                    if (modelType == ModelType.SpinWave2)
                    {
                        if (robot.DirtBinPresent)
                        {
                            revisionType = "_dry";
                        }
                    }
                    var imageSource = ImageSource.FromFile(imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.LargeDurableImage, modelType, color)+revisionType);

                    // Cyan only when SelectedRobotPage is non-empty and equals this robot's
                    // ThingName; otherwise white.
                    Color backgroundColor = (!string.IsNullOrEmpty(SelectedRobotPage) && (robot.ThingName == SelectedRobotPage) ? ObroriaColor.Cyan : Color.White);

                    string robotName = string.IsNullOrWhiteSpace(robot.Name) ? aRobotWithNoName : robot.Name;

                    // A missing model number or base model number is replaced with the string "1".
                    return new DurableCard(
                        robotName,
                        robot.ThingName,
                        robot.BatteryStatus,
                        robot.IsConnected,
                        IsFirmwareUpdateAvailable(robot),
                        robot.ModelNumber ?? "1",
                        robot.BaseModelNumber ?? "1",
                        robot.IsCharging,
                        modelType,
                        productFamily,
                        imageSource,
                        backgroundColor
                    );
                }).ToList();
                return Robots;
            });
            // Runs last, so the menu starts with Home highlighted; it also logs a Home-selected
            // analytics event during construction.
            UpdateSelectedMenuItem(MenuItem.Home);

            FirstNameObservable = _userService.UserDataObservable
                .Where(userData => !string.IsNullOrEmpty(userData?.FirstName))
                .Select(userData => $"{base_greeting}, {userData.FirstName}!");
        }

        /// <summary>
        /// Returns false whenever auto-update is on, without asking the device; otherwise it passes
        /// false through to the device's own check.
        /// </summary>
        private bool IsFirmwareUpdateAvailable(ConnectedDevice device)
        {
            if (device.AutoUpdateEnabled) return false;
            return device.IsFirmwareUpdateAvailable(false);
        }
        /// <summary>
        /// Item-tapped handler for the robot list that ignores anything that is not a DurableCard;
        /// unlike the menu commands, it leaves the highlighted entry unchanged.
        /// </summary>
        public void OnProductEvent(object sender, ItemTappedEventArgs args)
        {
            if (args.Item is DurableCard message)
            {
                HideMenu();
                _store.Dispatch(new OpenProductControl(
                    message.DurableThingName,
                    message.DurableName,
                    message.ModelType,
                    message.BaseModelNumber,
                    message.ProductFamily)
                );
            }
        }

        /// <summary>
        /// Closes the drawer only when the app's main page is a RootPage; with any other main page
        /// it does nothing.
        /// </summary>
        private void HideMenu()
        {
            if (Application.Current.MainPage is RootPage rootPage)
            {
                rootPage.IsPresented = false;
            }
        }

        /// <summary>
        /// Clears SelectedRobotPage first, so cards rebuilt afterwards are all white. Then it gives
        /// the chosen entry the selected style, sets the other three to the plain style, and logs
        /// which entry was selected.
        /// </summary>
        private void UpdateSelectedMenuItem(MenuItem selectedMenuItem)
        {
            SelectedRobotPage = string.Empty;
            switch (selectedMenuItem)
            {
                case MenuItem.Home:
                    MenuItemHomeStyle = SelectedMenuItemStyle;
                    MenuItemAccountStyle = MenuItemSupportStyle = MenuItemShopStyle = MenuItemStyle;
                    _analyticsService.TrackEvent(
                        AnalyticsConstants.HamburgerMenu.PageName,
                        AnalyticsConstants.HamburgerMenu.HomeSelected);
                    break;
                case MenuItem.Account:
                    MenuItemAccountStyle = SelectedMenuItemStyle;
                    MenuItemHomeStyle = MenuItemSupportStyle = MenuItemShopStyle = MenuItemStyle;
                    _analyticsService.TrackEvent(
                        AnalyticsConstants.HamburgerMenu.PageName,
                        AnalyticsConstants.HamburgerMenu.AccountSelected);
                    break;
                case MenuItem.Support:
                    MenuItemSupportStyle = SelectedMenuItemStyle;
                    MenuItemHomeStyle = MenuItemAccountStyle = MenuItemShopStyle = MenuItemStyle;
                    _analyticsService.TrackEvent(
                        AnalyticsConstants.HamburgerMenu.PageName,
                        AnalyticsConstants.HamburgerMenu.SupportSelected);
                    break;
                case MenuItem.Shop:
                    MenuItemShopStyle = SelectedMenuItemStyle;
                    MenuItemAccountStyle = MenuItemHomeStyle = MenuItemSupportStyle = MenuItemStyle;
                    _analyticsService.TrackEvent(
                        AnalyticsConstants.HamburgerMenu.PageName,
                        AnalyticsConstants.HamburgerMenu.ShopSelected);
                    break;
            }
        }
        /// <summary>
        /// The region string is stored as returned, and an empty string is passed as the last
        /// argument of the URL lookup; the shop icon shows only when that lookup returns a
        /// non-empty URL. Because the method is async void, the caller cannot catch a failure in
        /// GetUserRegion.
        /// </summary>
        public async void SetUserRegionAndShopUrl()
        {
            string result = await _userService.GetUserRegion();
            _region = result?.ToString();
            _url = _productService.GetObroriaLocallyStoredUrl(_region, UrlType.ShopUrl, "");
            ShowShopIconContainer = !string.IsNullOrEmpty(_url);
        }
    }
}
