/*
 * Backs the warranty settings page for one robot, which either shows its existing registration or
 * collects what is needed to register it. The constructor wires store projections into observables
 * whose Do side effects set the bindable properties, so those properties update only while the
 * view subscribes, once per subscriber. Initialize supplies the thing name and builds
 * ConnectedDeviceObservable, whose emissions fill in model and serial numbers, look up a warranty
 * guide and load purchase locations. The two commands read this shared state and dispatch store
 * actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Products;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Ui.Support;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;

namespace Obroria.ViewModels
{
    /// <summary>
    /// Acts as the page's binding source; Initialize must run before ConnectedDeviceObservable is
    /// read, since it stays null until then.
    /// </summary>
    public class WarrantySettingsPageViewModel : ReactiveObject, IContainerInitializable<string>
    {
        private readonly ICultureService _cultureService;
        private readonly IThingsService _thingsService;
        private readonly IProductService _productDetailsRepository;
        private readonly IPurchaseLocationsService _purchaseLocationsService;
        private readonly IAppStore _appStore;
        private readonly IStringProvider _stringProvider;

        private string[] _availablePurchaseLocations;
        private string _registrationPurchaseDate;
        private string _registrationPurchaseLocation;
        private string _purchaseLocation;
        private string _thingName;
        /// <summary>
        /// Holds the list exposed through UserGuidesWarranty; nothing else here assigns it.
        /// </summary>
        private List<SupportProductSelectedUserGuideViewModel> _userGuideWarranty;
        private bool _userGuidePdfExists;
        private bool _showUnableToRetrieveDataView;
        private bool _showMainContentContainer;

        public ReactiveCommand<Unit, Unit> RegisterRobotCommand;
        public ReactiveCommand<Unit, Unit> SelectUserGuidePdfCommand;

        /// <summary>
        /// Turned on only when registration info with a serial number arrives from the store.
        /// </summary>
        private bool _alreadyRegisteredFieldsAreVisible = false;
        public bool AlreadyRegisteredFieldsAreVisible
        {
            get { return _alreadyRegisteredFieldsAreVisible; }
            set
            {
                this.RaiseAndSetIfChanged(ref _alreadyRegisteredFieldsAreVisible, value);
            }
        }

        /// <summary>
        /// Set true through the spinner observable and set false when an existing registration is
        /// found.
        /// </summary>
        private bool _registerProductFieldsAreVisible = false;
        public bool RegisterProductFieldsAreVisible
        {
            get { return _registerProductFieldsAreVisible; }
            set
            {
                this.RaiseAndSetIfChanged(ref _registerProductFieldsAreVisible, value);
            }
        }

        private string _robotModelNumber = string.Empty;
        public string RobotModelNumber
        {
            get { return _robotModelNumber; }
            set
            {
                this.RaiseAndSetIfChanged(ref _robotModelNumber, value);
            }
        }

        private string _robotSerialNumber = string.Empty;
        public string RobotSerialNumber
        {
            get { return _robotSerialNumber; }
            set
            {
                this.RaiseAndSetIfChanged(ref _robotSerialNumber, value);
            }
        }

        private DateTime _datePurchased = DateTime.Today;
        public DateTime DatePurchased
        {
            get { return _datePurchased; }
            set
            {
                this.RaiseAndSetIfChanged(ref _datePurchased, value);
            }
        }

        /// <summary>
        /// Uses -1 to mean nothing is selected, which keeps RegisterRobotFieldsValidObservable
        /// false.
        /// </summary>
        private int _selectedPurchaseLocation = -1;
        public int SelectedPurchaseLocation
        {
            get { return _selectedPurchaseLocation; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedPurchaseLocation, value);
            }
        }

        public string[] AvailablePurchaseLocations
        {
            get { return _availablePurchaseLocations; }
            set
            {
                this.RaiseAndSetIfChanged(ref _availablePurchaseLocations, value);
            }
        }

        public string RegistrationPurchaseDate
        {
            get { return _registrationPurchaseDate; }
            set
            {
                this.RaiseAndSetIfChanged(ref _registrationPurchaseDate, value);
            }
        }

        public string RegistrationPurchaseLocation
        {
            get { return _registrationPurchaseLocation; }
            set
            {
                this.RaiseAndSetIfChanged(ref _registrationPurchaseLocation, value);
            }
        }

        public string PurchaseLocation
        {
            get { return _purchaseLocation; }
            set
            {
                this.RaiseAndSetIfChanged(ref _purchaseLocation, value);
            }
        }

        public List<SupportProductSelectedUserGuideViewModel> UserGuidesWarranty
        {
            get => _userGuideWarranty;
            set => this.RaiseAndSetIfChanged(ref _userGuideWarranty, value);
        }

        /// <summary>
        /// Starts with an empty Url, so SelectUserGuidePdfCommand dispatches nothing until a
        /// warranty guide has been found.
        /// </summary>
        private ProductDetailsUserGuide _userGuidePdf = new ProductDetailsUserGuide() { Title = string.Empty, Url = string.Empty };
        public ProductDetailsUserGuide UserGuidePdf
        {
            get { return _userGuidePdf; }
            set
            {
                this.RaiseAndSetIfChanged(ref _userGuidePdf, value);
            }
        }

        public bool UserGuidePdfExists
        {
            get => _userGuidePdfExists;
            set => this.RaiseAndSetIfChanged(ref _userGuidePdfExists, value);
        }

        public bool ShowUnableToRetrieveDataView
        {
            get => _showUnableToRetrieveDataView;
            set => this.RaiseAndSetIfChanged(ref _showUnableToRetrieveDataView, value);
        }

        public bool ShowMainContentContainer
        {
            get => _showMainContentContainer;
            set => this.RaiseAndSetIfChanged(ref _showMainContentContainer, value);
        }

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; set; }
        public IObservable<ConnectedDevice> ConnectedDeviceObservable { get; set; }
        public IObservable<bool> ShowUnableToRetrieveDataViewObservable { get; set; }
        public IObservable<ProductRegistrationInfo> ProductRegistrationInfoObservable { get; set; }
        public IObservable<bool> RegisterRobotFieldsValidObservable { get; set; }
        public IObservable<bool> CanRegisterRobotObservable { get; set; }
        public IObservable<ModelType> ModelTypeObservable { get; set; }

        /// <summary>
        /// Falls back to IconPet until ModelTypeObservable has emitted and been subscribed to.
        /// </summary>
        private ModelType _currentModelType = ModelType.IconPet;

        public WarrantySettingsPageViewModel(
            IAppStore store,
            ICultureService cultureService,
            IProductService productDetailsRepository,
            IThingsService thingsService,
            IPurchaseLocationsService purchaseLocationsService,
            IStringProvider stringProvider)
        {
            _cultureService = cultureService;
            _thingsService = thingsService;
            _productDetailsRepository = productDetailsRepository;
            _purchaseLocationsService = purchaseLocationsService;
            _appStore = store;
            _stringProvider = stringProvider;

            // Asks the store to open the current guide; an empty Url leaves the command doing
            // nothing.
            SelectUserGuidePdfCommand = ReactiveCommand.Create(() =>
            {
                if (!string.IsNullOrEmpty(UserGuidePdf.Url))
                {
                    _appStore.Dispatch(new Obroria.Redux.Actions.SupportProductSelectedPage.UserGuideSelected(UserGuidePdf.Url));
                }
            });

            // Dispatches a registration with the model and serial numbers from the device, the
            // thing name captured in Initialize, the chosen date and location, and the model type
            // tracked from the store.
            RegisterRobotCommand = ReactiveCommand.Create(() => {
                // Needs a loaded location list, a selected index of zero or more and a non-empty
                // PurchaseLocation, otherwise the command finishes without dispatching.
                if (AvailablePurchaseLocations != null && AvailablePurchaseLocations.Count() >= SelectedPurchaseLocation && SelectedPurchaseLocation >= 0 && !string.IsNullOrEmpty(PurchaseLocation))
                {
                    _appStore.Dispatch(
                        new Obroria.Redux.Actions.RobotPairingWarrantyPage.RegisterRobotSelected(RobotModelNumber, RobotSerialNumber, _thingName, DatePurchased, PurchaseLocation, _currentModelType, true));
                }
            }, CanRegisterRobotObservable);

            // Emits true only when serial and model are non-empty and a location index is
            // selected; for example serial "A1", model "" and index 2 gives false.
            RegisterRobotFieldsValidObservable = this.WhenAnyValue(
                x => x.RobotSerialNumber,
                x => x.RobotModelNumber,
                x => x.SelectedPurchaseLocation,
                (serial, model, purchaseLocation) =>
                {
                    return !string.IsNullOrEmpty(serial) && !string.IsNullOrEmpty(model) && purchaseLocation >= 0;
                });

            // The OR-assignment only ever turns the register fields on: when the spinner hides
            // while no existing registration is shown, they appear and stay visible through later
            // spinner changes.
            LoadingSpinnerIsVisibleObservable = _appStore.Observe(Projections.LoadingSpinnerVisible).Do(isVisible =>
            {
                RegisterProductFieldsAreVisible |= !isVisible && !AlreadyRegisteredFieldsAreVisible;
            });

            // Because CombineLatest waits for both sources, this yields nothing until the store
            // has emitted a spinner state; then registration is allowed only while the spinner is
            // hidden and the fields are valid.
            CanRegisterRobotObservable =
                LoadingSpinnerIsVisibleObservable.CombineLatest(
                    RegisterRobotFieldsValidObservable,
                    (loadingSpinnerVisible, registerRobotFieldsValid) => {
                        return !loadingSpinnerVisible && registerRobotFieldsValid;
                    }
                );

            // Keeps the error view and the main content mutually exclusive, so exactly one of them
            // is shown for each emitted value.
            ShowUnableToRetrieveDataViewObservable = _appStore.Observe(Projections.UnableToRetrieveContentViewVisible).Do(isVisible =>
            {
                ShowMainContentContainer = !isVisible;
                ShowUnableToRetrieveDataView = isVisible;
            });

            // Treats the product as registered only when the info carries a non-empty serial
            // number; then it shows the stored date and location and hides the register form.
            ProductRegistrationInfoObservable = _appStore.Observe(Projections.CurrentProductRegistrationInfo).Do(registrationInfo => {
                if (registrationInfo != null && !string.IsNullOrEmpty(registrationInfo.SerialNumber))
                {
                    // The date is formatted through the culture service, so its text follows the
                    // user's culture.
                    RegistrationPurchaseDate = registrationInfo.GetDisplayDate(_cultureService);
                    // A null stored location becomes an empty string, so the bound label never
                    // receives null.
                    RegistrationPurchaseLocation = registrationInfo.PurchaseLocation ?? string.Empty;
                    AlreadyRegisteredFieldsAreVisible = true;
                    RegisterProductFieldsAreVisible = false;
                }
            });

            // Only caches the latest model type for RegisterRobotCommand, which is why this must
            // be subscribed before registering.
            ModelTypeObservable = _appStore.Observe(Projections.CurrentModelType)
                .Do(currentModelType => _currentModelType = currentModelType);
        }

        public void Initialize(string thingName)
        {
            // For each device emission, fields are refreshed and the guide flag is reset to false
            // before the asynchronous lookups, so a stale warranty link is not shown while details
            // load.
            ConnectedDeviceObservable = _thingsService.ThingObservable(thingName).Do(async device =>
            {
                RobotModelNumber = device.ModelNumber;
                RobotSerialNumber = device.SerialNumber;
                UserGuidePdfExists = false;
                _thingName = device.ThingName;

                var productDetailsDictionary = await _productDetailsRepository.GetProductDetails(false);
                // Product details are keyed by model number; a missing dictionary or a model
                // without an entry leaves UserGuidePdf unchanged.
                if (productDetailsDictionary != null && productDetailsDictionary.ContainsKey(RobotModelNumber))
                {
                    ProductDetails productDetails;
                    var flag = productDetailsDictionary.TryGetValue(RobotModelNumber, out productDetails);

                    if (productDetails != null &&
                        productDetails.UserGuides.Any())
                    {
                        // Takes the first guide whose upper-cased title contains WARRANTY; for
                        // example "Limited Warranty" becomes "LIMITED WARRANTY" and matches. The
                        // predicate also sets UserGuidePdfExists as it finds the match.
                        UserGuidePdf = productDetails.UserGuides.FirstOrDefault(userGuide =>
                        {
                            if (!string.IsNullOrEmpty(userGuide.Title) && Regex.IsMatch(userGuide.Title.ToUpper(), @"WARRANTY"))
                            {
                                UserGuidePdfExists = true;
                                return true;
                            }
                            return false;
                        });
                    }
                }

                try
                {
                    // On success the location names replace the bound list; on failure the
                    // previous list stays.
                    AvailablePurchaseLocations = await _purchaseLocationsService.GetAvailablePurachaseLocations();
                }
                catch (Exception ex)
                {
                    // Failure is logged with the full exception and reported to the user through a
                    // localized error alert dispatched to the store, without rethrowing.
                    StructuredLogger.Error($"Error in getting purchase locations: {ex}");
                    var errorTitle = _stringProvider.GetString("error_dialog_title");
                    var errorDescription = _stringProvider.GetString("error_retrieving_purchase_locations");
                    _appStore.Dispatch(new Obroria.Redux.Actions.ErrorAlerts.ShowErrorAlert(errorTitle, errorDescription));
                }
            });
        }
    }
}
