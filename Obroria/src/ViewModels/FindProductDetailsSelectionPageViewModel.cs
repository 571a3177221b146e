/*
 * Turns the products available for pairing into a selectable list and routes the user onward after
 * a choice. Product data arrives through ProductsObservable, whose Do step runs HandleProductList
 * on each emission once a view subscribes. ReloadCommand only asks the product service to fetch
 * again, so its results also come back through that observable. A selection either opens an
 * external URL, moves straight to the next page when Wi-Fi is on, or shows a Wi-Fi-required modal.
 * That modal's WillComplete handler can open settings or, on iOS, let the user continue anyway.
 * GoToNextPage stores the chosen model in the durable wizard state and dispatches the page action
 * for that model.
 */
using ReactiveUI;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.Api.Client.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.Ui.Modals;
using Obroria.Utils;
using Obroria.Redux.Actions.FindProductDetailsSelectionPage;
using Obroria.Redux.Actions.TurnOnProductPage;
using Obroria.RobotCore.Wizard;
using Obroria.RobotCore.Content.Models;
using System.Threading.Tasks;
using Xamarin.Forms;
using Obroria.RobotCore;
using StructuredLogging;
using static Obroria.RobotCore.AnalyticsConstants.ProductSelection;

namespace Obroria.ViewModels
{
    /// <summary>
    /// Holds one row of the selection list; HandleProductList fills AutomationId and Type with the
    /// same ModelType.
    /// </summary>
    public class ProductSelectionModels
    {
        public string ImageUrl { get; set; }
        public string Title { get; set; }
        public ModelType Type { get; set; }
        public ModelType AutomationId { get; set; }
        public string RedirectUrl { get; set; }
    }

    public class FindProductDetailsSelectionPageViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Sentinel value for the iOS Wi-Fi override. It differs from the modal option indices 0
        /// and 1, so OnProductSelected can tell the override apart from a plain option choice.
        /// </summary>
        private const int IOS_WIFI_OVERRIDE = -1;

        private List<ProductSelectionModels> _products;
        private bool _isLoading;
        private bool _errorLoading;

        public ReactiveCommand<Unit, Unit> ReloadCommand;

        private IAppStore _appStore;
        private readonly IProductService _productService;
        private readonly IStringProvider _stringProvider;
        private readonly IConnectivityService _connectivityService;
        private readonly IModalPresenter _modalPresenter;
        private readonly IPlatformService _platformService;
        private readonly IDurableWizardService _durableWizardService;
        /// <summary>
        /// Set by OnProductSelected and read by GoToNextPage, including when GoToNextPage runs
        /// later from the modal handler.
        /// </summary>
        private ModelType _selectedModelType;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;

        private Dictionary<string, PairingProduct> _productsList;

        public List<ProductSelectionModels> Products { get => _products; set => this.RaiseAndSetIfChanged(ref _products, value); }
        public bool IsLoading { get => _isLoading; set => this.RaiseAndSetIfChanged(ref _isLoading, value); }

        public IObservable<Dictionary<string, PairingProduct>> ProductsObservable { get; }
        public bool ErrorLoading { get => _errorLoading; set => this.RaiseAndSetIfChanged(ref _errorLoading, value); }
        public ViewModelActivator Activator => _activator;

        readonly ViewModelActivator _activator = new ViewModelActivator();

        public FindProductDetailsSelectionPageViewModel(IAppStore appStore,
                                                        IStringProvider stringProvider,
                                                        IProductService productService,
                                                        IConnectivityService connectivityService,
                                                        IModalPresenter modalPresenter,
                                                        IPlatformService platformService,
                                                        IDurableWizardService durableWizardService,
                                                        IAnalyticsService analyticsService,
                                                        IXamarinFormsDevice xamarinFormsDevice)

        {
            _appStore = appStore;
            _stringProvider = stringProvider;
            _productService = productService;
            _connectivityService = connectivityService;
            _modalPresenter = modalPresenter;
            _platformService = platformService;
            _durableWizardService = durableWizardService;
            _analyticsService = analyticsService;
            _xamarinFormsDevice = xamarinFormsDevice;
            ErrorLoading = false;

            IsLoading = false;

            // The Do side effect runs only while something subscribes to ProductsObservable, and
            // each emission rebuilds Products from scratch.
            ProductsObservable = _productService.ProductsAvailableForPairingObservable.Do(products => {
                HandleProductList(products);
            });            

            ReloadCommand = ReactiveCommand.Create(() =>
            {
                // HandleProductList clears IsLoading when the fetched list arrives through
                // ProductsObservable; this command does not clear it.
                IsLoading = true;
                _productService.GetProductsAvailableForPairing();
            });

            // Every activation resets the flags to loading with no error. It does not fetch, so
            // the list appears only when the observable emits.
            this.WhenActivated((System.Reactive.Disposables.CompositeDisposable disposable) =>
            {
                IsLoading = true;
                ErrorLoading = false;
            });
        }

        public void HandleProductList(Dictionary<string, PairingProduct> products)
        {
            // A null list returns early and leaves Products, IsLoading and ErrorLoading untouched.
            if (products == null)
            {
                return;
            }

            var productModels = new List<ProductSelectionModels>();
            // Example: take three entries, one whose model number throws
            // InvalidModelNumberException and one with no ProductSelection stage. They yield one
            // row and ErrorLoading false. Row order follows the dictionary's enumeration.
            foreach (var band in products)
            {
                var modelNumber = band.Key;
                ProductType productType;
                try
                {
                    productType = _productService.GetProductType(modelNumber);
                }
                catch (RobotCore.Models.InvalidModelNumberException)
                {
                    StructuredLogger.Error($"Unknown model number returned from the service: {modelNumber}");
                    // An unknown model number skips only that entry, and the rest of the list is
                    // still built.
                    continue;
                }

                var pairingStage = band.Value.GetPairingStage(PairingWizardScreen.ProductSelection);
                if (pairingStage != null)
                {
                    productModels.Add(new ProductSelectionModels
                    {
                        ImageUrl = pairingStage.ImageUrl,
                        Title = _stringProvider.GetString(pairingStage.TitleStringToken),
                        RedirectUrl = pairingStage.RedirectUrl,
                        AutomationId = productType.ModelType,
                        Type = productType.ModelType
                    });
                }
            }
            Products = productModels;
            IsLoading = false;
            // An empty result, whether from an empty input or from every entry being skipped, is
            // shown as a loading error.
            ErrorLoading = productModels.Count == 0;
        }

        /// <summary>
        /// Returns true when the flow moved on, either because Wi-Fi is enabled or because the
        /// modal returned the iOS override value. Returns false for an external redirect or any
        /// other modal outcome.
        /// </summary>
        public async Task<bool> OnProductSelected(ProductSelectionModels model)
        {
            _selectedModelType = model.Type;
            // Check for external product page 
            if (!string.IsNullOrEmpty(model.RedirectUrl))
            {
                // Redirect products leave the app and never reach GoToNextPage, so the durable
                // wizard model type is not updated for them.
                await _xamarinFormsDevice.LaunchBrowser(model.RedirectUrl);
                _analyticsService.TrackEvent(ExternalRedirect, ReadyCleanRedirectUrl);
                return false;
            }

            bool wifiEnabled = await _connectivityService.IsWifiEnabled();

            if (wifiEnabled)
            {
                GoToNextPage();
                return true;
            }

            // The second option depends on the platform. On iOS it is the manual override that
            // WillComplete turns into IOS_WIFI_OVERRIDE; elsewhere it is a plain OK that does
            // nothing.
            string secondaryButtonToken = _platformService.GetPlatform() == PlatformOS.iOS ? "ios_manual_wifi_override_button" : "ok_button";
            ModalOptions options = new ModalOptions
            {
                ModalKey = "WifiRequiredModal",
                TitleToken = "wifi_required_modal_title",
                BodyToken = "wifi_required_modal_description",
                OptionsTokens = new[] { "settings_button", secondaryButtonToken },
                WillCompleteHandler = WillComplete,
                ShowXToClose = false,
            };

            int? result = await _modalPresenter.PresentMultiOptionModal(options);

            // Only the override value counts as success; Settings (0), the non-iOS OK (1) or a
            // null result all give false.
            return (result == IOS_WIFI_OVERRIDE);
        }

        /// <summary>
        /// Option 0 opens the system settings. Option 1 on iOS navigates at once and rewrites the
        /// result to IOS_WIFI_OVERRIDE. Other values pass through unchanged.
        /// </summary>
        private Task<int?> WillComplete(int? arg)
        {
            switch (arg)
            {
                case 0:
                    _connectivityService.OpenSettings();
                    break;
                case 1:
                    if (_platformService.GetPlatform() == PlatformOS.iOS)
                    {
                        GoToNextPage();
                        StructuredLogger.Warn("User has manually indicated that WiFi is enabled but they are NOT connected to WiFi.");
                        arg = IOS_WIFI_OVERRIDE;
                    }
                    break;
            }
            return Task.FromResult(arg);
        }

        private void GoToNextPage()
        {
            // The selection is written to the durable wizard service before the page action is
            // dispatched, so it is already set when that action is handled.
            _durableWizardService.SelectedModelType = _selectedModelType;
            // These five models go to the turn-on page first, and every other model goes straight
            // to the find-product-details page.
            if (_selectedModelType == ModelType.CleanView || _selectedModelType == ModelType.EV775 || _selectedModelType == ModelType.IconPet || _selectedModelType == ModelType.SpinWave || _selectedModelType == ModelType.SpinWave2)
            {
                _appStore.Dispatch(new ShowTurnOnProductPage(_selectedModelType));
            }
            else
            {
                _appStore.Dispatch(new ShowFindProductDetailsPage(_selectedModelType, false));
            }
        }
    }
}
