/*
 * Builds the support page's list of products from the connected devices and dispatches store
 * actions when a product or Contact Us is chosen. On activation it fetches product details, then
 * product names. It then builds ProductRows on the main thread from thingsService's device list.
 * GetProductRows drops unusable and repeated devices and labels each row with a name. Where two
 * rows would share a name, it makes the names distinct before sorting.
 */
using System;
using Obroria.VeldeNex;
using ReactiveUI;
using Obroria.Redux;
using Obroria.RobotCore;
using System.Linq;
using Obroria.Redux.Actions.SupportProductSelectionPage;
using System.Reactive;
using System.Collections.Generic;
using Obroria.Redux.Actions.Menu;
using Obroria.Ui.Models;
using Obroria.Utils;
using Obroria.Redux.Actions.Loading;
using Xamarin.Forms;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Products;
using System.Reactive.Disposables;
using Obroria.RobotCore.Devices;
using Obroria.Internationalization;
using Obroria.RobotCore.Models;
using StructuredLogging;

namespace Obroria.ViewModels
{
    public class SupportViewModel : ReactiveObject, IActivatableViewModel
    {
        readonly IImageFileForModelNumber _imageFileForModelNumber;
        readonly IAppStore _store;
        readonly IProductService _productService;
        readonly IStringProvider _stringProvider;
        List<ProductRowViewModel> _productRows;

        public IObservable<bool> LoadingSpinnerVisibleObservable { get; }
        public ReactiveCommand<Unit, Unit> ContactUsCommand;
        public ReactiveCommand<Unit, Unit> LandingPageCommand;
        public ReactiveCommand<ProductRowViewModel, Unit> SelectProductCommand;

        public List<ProductRowViewModel> ProductRows
        {
            get { return _productRows; }
            set { this.RaiseAndSetIfChanged(ref _productRows, value); }
        }

        /// <summary>
        /// WhenActivated below depends on this activator, so the commands exist only once the view
        /// has activated the view model.
        /// </summary>
        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public SupportViewModel(IAppStore store,
                                IImageFileForModelNumber imageFileForModelNumber,
                                IProductService productService,
                                IThingsService thingsService,
                                IXamarinFormsDevice xamarinFormsDevice,
                                IStringProvider stringProvider)
        {
            _productService = productService;
            _imageFileForModelNumber = imageFileForModelNumber;
            LoadingSpinnerVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);
            _store = store;
            _stringProvider = stringProvider;

            // The commands are recreated on every activation and disposed with it. Anything bound
            // to them must read them after activation.
            this.WhenActivated(disposable =>
            {
                // The rows are assigned on the main thread because ProductRows raises a change
                // notification. If product details come back null, the names are never fetched and
                // ProductRows keeps its earlier value.
                productService.GetProductDetails()
                              .ContinueWith(async task =>
                              {
                                  var productDetails = await task;
                                  if (productDetails != null)
                                  {
                                      var productNames = await productService.GetProductNamesDictionary();
                                      xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                                     {
                                         ProductRows = GetProductRows(productNames, thingsService.ThingsList());
                                     });
                                  }
                              });
                // LoadingStarted is dispatched before the selection. If either dispatch throws,
                // LoadingComplete is dispatched so the spinner is not left running.
                SelectProductCommand = ReactiveCommand.Create((ProductRowViewModel selected) =>
                {
                    try
                    {
                        store.Dispatch(new LoadingStarted());
                        store.Dispatch(new ProductSelectedFromList(selected.ModelName, selected.ModelType, selected.ModelNumber));
                    }
                    catch (Exception ex)
                    {
                        StructuredLogger.Error($"Error selecting this product for support: {ex}");
                        store.Dispatch(new LoadingComplete());
                    }
                }).DisposeWith(disposable);

                ContactUsCommand = ReactiveCommand.Create(() =>
                {
                    store.Dispatch(new ContactUsSelected());
                }).DisposeWith(disposable);
            });
        }

        public void OpenLandingPage()
        {
            _store.Dispatch(new OpenHomePage());
        }

        /// <summary>
        /// Returns an empty list for a null device list. Otherwise it returns one row per distinct
        /// model number, sorted by display name.
        /// </summary>
        public List<ProductRowViewModel> GetProductRows(Dictionary<ModelType, string> productNames, List<RobotCore.Models.ConnectedDevice> devices)
        {
            List<ProductRowViewModel> rows = new List<ProductRowViewModel>();
            if (devices is null)
            {
                return rows;
            }

            foreach (var device in devices)
            {
                ProductType productType;
                // Reading ProductType throws for a device whose model number is invalid; such
                // devices, and those with no product type, get no row.
                try
                {
                    productType = device.ProductType;
                }
                catch (InvalidModelNumberException)
                {
                    continue;
                }

                if (productType is null)
                {
                    continue;
                }
                var modelType = productType.ModelType;
                // Only the first device with a given model number gets a row.
                if (rows.Any(row => row.ModelNumber == device.ModelNumber))
                {
                    continue;
                }
                var image = _imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.LargeDurableImage, modelType, ModelColor.Unspecified);
                productNames.TryGetValue(modelType, out string modelName);
                // A model type missing from the dictionary, or mapped to an empty name, falls back
                // to the service's default name.
                modelName = string.IsNullOrEmpty(modelName) ? _productService.GetDefaultName(modelType) : modelName;
                // Each row holds the SelectProductCommand instance that exists when this runs. A
                // later activation creates a new command that rows built earlier do not get.
                rows.Add(new ProductRowViewModel()
                {
                    ImageSource = ImageSource.FromFile(image),
                    ModelName = modelName,
                    ModelType = modelType,
                    ModelNumber = device.ModelNumber,
                    SelectProductCommand = SelectProductCommand
                });
            }

            // If two rows end up with the same name, SpinWave2 and CrossWaveX7 rows in that group
            // are renamed. The new name comes from a string whose key is "product_name_" plus the
            // lower-cased enum member value. Rows of other model types keep their names.
            rows.GroupBy(g => g.ModelName).ToList().ForEach(products =>
            {
                if (products.Count() > 1)
                {
                    products.ToList().ForEach(p =>    // Get strings for SpinWave 2 and CrossWave X7 names to clear up ambiguity
                    {
                        if (p.ModelType == ModelType.SpinWave2 || p.ModelType == ModelType.CrossWaveX7)
                        {
                            p.ModelName = _stringProvider.GetString($"product_name_{p.ModelType.GetEnumMemberValue().ToLower()}");
                        }
                    });
                }
            });

            // Rows of one model type all get their model number added to the name. For example,
            // two rows named "Name" with numbers A1 and B2 become "Name (A1)" and "Name (B2)".
            rows.GroupBy(g => g.ModelType).ToList().ForEach(products =>
            {
                if (products.Count() > 1)
                {
                    products.ToList().ForEach(p => p.ModelName = $"{p.ModelName} {"(" + p.ModelNumber + ")"}");
                }
            });

            return rows.OrderBy(o => o.ModelName).ToList();

        }
    }
}
