/*
 * Drives the auto-replenishment section of a product page. GetEnrollmentStatus gathers the user's
 * region, the connected device's product details and the user data, stores the learn-more and
 * manage URLs, and sets the enrollment visibility and the management opacity. The two commands
 * read those stored URLs, so they do nothing until GetEnrollmentStatus has stored non-empty ones.
 * Opening a URL records an analytics event, logs it and raises NavigateToUrl, leaving the actual
 * navigation to whoever handles the event.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using Obroria.Redux.Actions.ReplenishmentManagement;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.Ui;
using Obroria.Ui.ProductControlV2;
using ReactiveUI;
using StructuredLogging;

namespace Obroria.ViewModels
{
    public class ReplenishmentManagementViewModel : ReactiveObject
    {
        public delegate void OnNavigateToUrl(string url);

        /// <summary>
        /// With no handler attached, opening a URL only tracks and logs.
        /// </summary>
        public event OnNavigateToUrl NavigateToUrl;

        bool _isAutoReplenishmentEnrollmentVisible = false;

        public bool IsAutoReplenishmentEnrollmentVisible
        {
            get => _isAutoReplenishmentEnrollmentVisible;
            set => this.RaiseAndSetIfChanged(ref _isAutoReplenishmentEnrollmentVisible, value);
        }

        /// <summary>
        /// Starts at the disabled opacity so the management control looks inactive until enrollment
        /// is confirmed.
        /// </summary>
        double _autoReplenishmentManagementOpacity = OPACITY_DISABLED;

        public double AutoReplenishmentManagementOpacity
        {
            get => _autoReplenishmentManagementOpacity;
            set => this.RaiseAndSetIfChanged(ref _autoReplenishmentManagementOpacity, value);
        }

        public ReactiveCommand<Unit, Unit> AutoReplenishmentEnrollCommand;
        public ReactiveCommand<Unit, Unit> AutoReplenishmentManageCommand;

        string _userRegion;
        const double OPACITY_ENABLED = 1.0;
        const double OPACITY_DISABLED = 0.4;

        ConnectedDevice _connectedDevice;
        readonly IUserService _userService;
        readonly IProductService _productService;
        readonly IThingsService _thingsService;
        readonly IAnalyticsService _analyticsService;
        string _autoReplenishLearnMoreUrl;
        string _autoReplenishManageUrl;

        public ReplenishmentManagementViewModel(IProductController productController, IThingsService thingsService, IProductService productService, IUserService userService, IAnalyticsService analyticsService)
        {
            _userService = userService;
            _productService = productService;
            _thingsService = thingsService;
            _analyticsService = analyticsService;
            // The device is looked up once, here, from the controller's thing name; later calls to
            // GetEnrollmentStatus reuse it.
            _connectedDevice = _thingsService.GetThing(productController.thingName);

            AutoReplenishmentEnrollCommand = ReactiveCommand.Create(() =>
            {
                if (!string.IsNullOrEmpty(_autoReplenishLearnMoreUrl))
                {
                    OpenUrl(_autoReplenishLearnMoreUrl, AnalyticsConstants.ReplenishmentManagementPage.AutoReplenishmentEnrollmentSelected);
                }
            });

            AutoReplenishmentManageCommand = ReactiveCommand.Create(() =>
            {
                if (!string.IsNullOrEmpty(_autoReplenishManageUrl))
                {
                    OpenUrl(_autoReplenishManageUrl, AnalyticsConstants.ReplenishmentManagementPage.AutoReplenishmentManagementSelected);
                }
            });
        }

        void OpenUrl(string url, string analyticsToken)
        {
            // Repeats the callers' empty check, so OpenUrl never tracks or raises the event for an
            // empty URL.
            if (!string.IsNullOrEmpty(url))
            {
                _analyticsService.TrackEvent(AnalyticsConstants.ReplenishmentManagementPage.PageName, analyticsToken);
                StructuredLogger.Debug("Open URL " + url, StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown, StructuredLog.SLogCode.Unknown);
                NavigateToUrl?.Invoke(url);
            }
        }

        public async Task GetEnrollmentStatus()
        {
            // The region is fetched on the first call and cached for later ones.
            if (_userRegion == null)
            {
                _userRegion = await _userService.GetUserRegion();
            }

            ProductDetails productDetails = null;

            var productDetailsDictionary = await _productService.GetProductDetails(false);
            // The details map is keyed by the device model number; a missing entry leaves
            // productDetails null, and the method returns without touching any state.
            productDetailsDictionary?.TryGetValue(_connectedDevice?.ModelNumber, out productDetails);

            if (productDetails == null)
            {
                return;
            }

            string callToActionUrl = productDetails?.ObroriaAutoReplenishment?.CallToActionUrl;

            string manageUrl = _productService.GetObroriaLocallyStoredUrl(_userRegion,
                UrlType.AutoReplenishmentManagementUrl,
                _connectedDevice.BaseModelNumber);

            // Both URLs are stored before the check below, so a command can still open one URL
            // even when the other is empty and the visibility state is left unchanged.
            _autoReplenishLearnMoreUrl = callToActionUrl;
            _autoReplenishManageUrl = manageUrl;

            if (string.IsNullOrEmpty(callToActionUrl) || string.IsNullOrEmpty(manageUrl))
            {
                return;
            }

            var userData = await _userService.UserData(false);

            if (userData == null)
            {
                return;
            }

            // Enrolled users see no enrollment prompt and a fully opaque manage control (1.0); all
            // others see the prompt and a manage control at 0.4.
            if (userData.ObroriaAutoReplenishmentEnrolled)
            {
                IsAutoReplenishmentEnrollmentVisible = false;
                AutoReplenishmentManagementOpacity = OPACITY_ENABLED;
            }
            else
            {
                IsAutoReplenishmentEnrollmentVisible = true;
                AutoReplenishmentManagementOpacity = OPACITY_DISABLED;
            }
        }
    }
}
