/*
 * Supplies product data to the rest of the app: per-product details (videos, user guides,
 * consumables, usage criteria) for the user's country and language, the list of products that can
 * be paired for a region, and a static table of product types read from an embedded JSON resource.
 * Product details are looked up in memory first, then in a local cache, then through the remote
 * API, and the API result is saved back to the cache. Both details and pairing lists are published
 * through BehaviorSubjects, so subscribers receive the latest value and later updates.
 * Model-number lookups search the embedded product types by sub-SKU model number, and the "OrNull"
 * variants turn an unknown model number into null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Obroria.Persistence;
using Obroria.RobotCore.Api;
using Newtonsoft.Json;
using Obroria.RobotCore.Internationalization;
using Obroria.Internationalization;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.User;
using Obroria.Utils;
using Obroria.Ui.Models;
using Newtonsoft.Json.Linq;
using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;


namespace Obroria.RobotCore.Products
{
    /// <summary>
    /// Holds two in-memory caches (the subjects) and a lazily loaded product type list. No method
    /// here awaits another caller's load, so concurrent first calls may each fetch or deserialize.
    /// </summary>
    public class ProductService : IProductService
    {
        public static readonly string SMARTCLEAN_DEFAULT_NAME = "SmartClean";
        public static readonly string ICONPET_DEFAULT_NAME = "ICONpet";
        public static readonly string CROSSWAVE_DEFAULT_NAME = "CrossWave";
        public static readonly string CLEANVIEW_DEFAULT_NAME = "CleanView";

        /// <summary>
        /// Set in the constructor, so it refers to the most recently constructed instance and stays
        /// null until one is created.
        /// </summary>
        public static ProductService StaticProductService;
        readonly IProductApiRepository _productApiRepostiory;
        readonly IProductRepository _productRepostiory;
        readonly IStringProvider _stringProvider;
        readonly IUserService _userService;
        readonly IUserGuideCacher _userGuideCacher;
        readonly ICultureService _cultureService;
        readonly IEmbeddedResourceService _embeddedResourceService;
        /// <summary>
        /// Null until the first GetProductTypes call fills it from the embedded resource. After
        /// that, every lookup reads this same list.
        /// </summary>
        public List<ProductType> _productTypes;
        readonly IProductCacheRepository _productCacheRepository;

        /// <summary>
        /// Each read starts GetProductsAvailableForPairing without awaiting it, so a subscriber
        /// gets the current value at once (null before any load) and the stored or fetched lists
        /// later as they are published.
        /// </summary>
        public IObservable<Dictionary<string, PairingProduct>> ProductsAvailableForPairingObservable
        {
            get
            {
                GetProductsAvailableForPairing();

                return _productsAvailableForPairingSubject.AsObservable();
            }
        }

        /// <summary>
        /// Like the pairing property, each read starts an unawaited GetProductDetails. When the
        /// subject already holds a non-empty dictionary, that call publishes nothing new.
        /// </summary>
        public IObservable<Dictionary<string, ProductDetails>> ProductDetails
        {
            get
            {
                GetProductDetails();

                return _productDetailsSubject.AsObservable();
            }
        }

        /// <summary>
        /// Seeded with null, and GetProductDetails treats both null and an empty dictionary as "not
        /// loaded". These are the values read by ObservableUtils.GetValue and published by
        /// GetProductDetails and ClearProductDetails.
        /// </summary>
        private BehaviorSubject<Dictionary<string, ProductDetails>> _productDetailsSubject = new BehaviorSubject<Dictionary<string, ProductDetails>>(null);
        private BehaviorSubject<Dictionary<string, PairingProduct>> _productsAvailableForPairingSubject = new BehaviorSubject<Dictionary<string, PairingProduct>>(null);

        public ProductService(
            IProductApiRepository productApiRepository,
            IProductRepository productRepository,
            IStringProvider stringProvider,
            IUserService userService,
            IUserGuideCacher userGuideCacher,
            ICultureService cultureService,
            IProductCacheRepository productCacheRepository, 
            ICredentialsService credentialsService,
            IObroriaApi obroriaApi,
            IEmbeddedResourceService embeddedResourceService)
        {
            _productApiRepostiory = productApiRepository;
            _productRepostiory = productRepository;
            _stringProvider = stringProvider;
            _userService = userService;
            _userGuideCacher = userGuideCacher;
            _cultureService = cultureService;
            _productCacheRepository = productCacheRepository;
            _embeddedResourceService = embeddedResourceService;

            // Registers this instance for static access; constructing another instance replaces
            // it.
            StaticProductService = this;
        }

        public void ClearProductDetails()
        {
            // Subscribers see null and then an empty dictionary. The empty value makes the next
            // GetProductDetails call treat details as unloaded.
            _productDetailsSubject.OnNext(null);
            _productDetailsSubject.OnNext(new Dictionary<string, ProductDetails>());
            // Clearing the stored responses too means the next load cannot be satisfied from the
            // cache and goes to the API.
            _productCacheRepository.RemoveAllProductInformation();
        }

        /// <summary>
        /// Returns details keyed by SKU. The order is: in-memory subject value (unless forced),
        /// then cached API responses (unless forced), then the API. Whatever is found is published,
        /// with null replaced by an empty dictionary. The returned dictionary itself can still be
        /// null when conversion of a response failed.
        /// </summary>
        public async Task<Dictionary<string, ProductDetails>> GetProductDetails(bool forceRefresh = false)
        {
            Dictionary<string, ProductDetails> productDetailsDictionary = new Dictionary<string, ProductDetails>();

            // With forceRefresh the subject value is ignored, so the dictionary stays empty and
            // the loading branch below always runs.
            if (!forceRefresh)
            {
                productDetailsDictionary = ObservableUtils.GetValue(_productDetailsSubject);
            }

            if (productDetailsDictionary == null || productDetailsDictionary.Count == 0)
            {
                SupportedLanguage currentLanguage = _stringProvider.CurrentLanguage;

                SupportedLanguage defaultLanguage = StringProviderService.DefaultLanguage;

                UserData userData = await _userService.UserData();

                // A signed-in user's country wins. For example, with no user data and a current
                // language whose Region is "US", the API is asked for "US".
                string currentCountry = userData?.CountryIso ?? currentLanguage.Region;

                // A forced refresh skips the cache as well as the in-memory value.
                if (!forceRefresh)
                {
                    try
                    {
                        StructuredLogger.Debug("Retrieving product details from cache...", StructuredLog.SLogProductFamily.Unknown , StructuredLog.SLogSubComponent.Unknown);
                        GetProductDetailsResponse[] cachedProductDetails = _productCacheRepository.GetProductDetailsResponse();

                        if (cachedProductDetails != null)
                        {
                            // Conversion returns null on any error, which sends the code on to the
                            // API below.
                            productDetailsDictionary = ProductDetailsResponseToProductDetails(cachedProductDetails.GetList(), currentLanguage, defaultLanguage);
                        }
                    }
                    catch (Exception e)
                    {
                        StructuredLogger.Error($"Failed to load product details from cache: {e}", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown);
                    }
                }
                
                // Reached when forced, or when both memory and cache yielded nothing usable.
                if (forceRefresh || productDetailsDictionary == null || productDetailsDictionary.Count == 0)
                {
                    try
                    {
                        StructuredLogger.Debug("Retrieving product information for: " + currentCountry + ", " + currentLanguage.Name , StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown);

                        GetProductDetailsResponse[] response = await _productApiRepostiory.GetProductContent(currentCountry, currentLanguage.Name);

                        // A null or empty response is not saved, so the cache is only written when
                        // the API returned at least one product.
                        if (response != null && response?.GetCount() > 0) {
                            _productCacheRepository.SaveProductDetailsResponse(response);
                        }

                        // A null response passes a null list to the conversion, which fails inside
                        // its own try and returns null. The subject then receives an empty
                        // dictionary.
                        productDetailsDictionary = ProductDetailsResponseToProductDetails(response?.GetList(), currentLanguage,
                            defaultLanguage);
                    }
                    catch (Exception e)
                    {
                        // If the API call throws, the dictionary keeps whatever the cache step
                        // produced, possibly empty or null.
                        StructuredLogger.Error($"Failed to retrieve product details from cloud {e}", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown);
                    }
                }

                // Published only when this branch ran, so a call served from memory never
                // re-publishes.
                _productDetailsSubject.OnNext(productDetailsDictionary ?? new Dictionary<string, ProductDetails>());
            }

            return productDetailsDictionary;
        }

        /// <summary>
        /// Publishes the locally stored pairing list first so subscribers get something
        /// immediately, then fetches the regional list from the API and publishes and stores it
        /// only when it is non-empty.
        /// </summary>
        public async Task<Dictionary<string, PairingProduct>> GetProductsAvailableForPairing()
        {
            Dictionary<string, PairingProduct> products = _productRepostiory.GetAvailableProductsForPairing();

            if (products != null)
            {
                _productsAvailableForPairingSubject.OnNext(products);
            }

            UserData user = await _userService.UserData();

            string region;
            // A signed-in user uses the region from the user service. Otherwise the device country
            // is lowercased, for example "US" becomes "us". Either way an unknown region becomes
            // an empty string.
            if (user != null)
            {
                var result =  await _userService.GetUserRegion();
                region = result ?? string.Empty;
            }
            else
            {
                region = _cultureService.GetDeviceCountry()?.ToLower() ?? string.Empty;
            }

            // Exceptions from the user service or this API call are not caught here and propagate
            // to the caller.
            products = await _productApiRepostiory.GetAvailableProductsForPairing(region);

            if(products == null)
            {
                products = new Dictionary<string, PairingProduct>();
            }

            // An empty API result leaves the previously published and stored lists untouched, but
            // is still returned to the caller as an empty dictionary.
            if (products != null && products.Count > 0)
            {
                _productsAvailableForPairingSubject.OnNext(products);

                _productRepostiory.SaveAvailableProductsForPairing(products);
            }

            return products;
        }

        /// <summary>
        /// Maps each SKU in the product details to its model type and keeps the product family as
        /// the name. SKUs with no known product type are skipped. When several SKUs share a model
        /// type, the one enumerated last wins.
        /// </summary>
        public async Task<Dictionary<ModelType, string>> GetProductNamesDictionary()
        {
            Dictionary<ModelType, string> productNames = new Dictionary<ModelType, string>();

            // Uses the cached/in-memory path of GetProductDetails, so this may trigger an API
            // fetch when nothing is loaded.
            Dictionary<string, ProductDetails> productDetails = await GetProductDetails();

            if (productDetails == null)
            {
                return productNames;
            }

            foreach (KeyValuePair<string, ProductDetails> kvp in productDetails)
            {
                string modelNumber = kvp.Key;

                ProductDetails productDetail = kvp.Value;

                ProductType productType = GetProductTypeOrNull(modelNumber);

                if (productType == null)
                    continue;

                productNames[productType.ModelType] = productDetail.Product.Family;
            }

            return productNames;
        }

        /// <summary>
        /// The embedded JSON is deserialized only on the first call; later calls return the same
        /// list instance.
        /// </summary>
        public List<ProductType> GetProductTypes()
        {
            if (_productTypes == null)
            {
                string productTypesData = _embeddedResourceService.GetObroriaEmbeddedResourceString("ProductTypes.json");

                _productTypes = JsonConvert.DeserializeObject<List<ProductType>>(productTypesData);
            }

            return _productTypes;
        }

        /// <summary>
        /// Null or empty input returns null rather than throwing. Otherwise a product type matches
        /// when any of its sub-SKUs has exactly this model number (case-sensitive string equality),
        /// and the first such type in list order is returned.
        /// </summary>
        public ProductType GetProductType(string modelNumber)
        {
            if (string.IsNullOrEmpty(modelNumber)) return null;
            
            List<ProductType> productTypes = GetProductTypes();

            ProductType productType = productTypes.Where(p => p.SubSkus.Any(s => s.ModelNumber == modelNumber))
                .FirstOrDefault();

            if (productType != null)
            {
                return productType;
            }

            // Callers that prefer null over an exception use GetProductTypeOrNull or
            // GetBaseModelNumberOrNull.
            throw new InvalidModelNumberException();
        }

        /// <summary>
        /// Returns the first product type with this model type, or null if none matches; it never
        /// throws for an unknown value.
        /// </summary>
        public ProductType GetProductType(ModelType modelType)
        {
            List<ProductType> productTypes = GetProductTypes();

            ProductType productType = productTypes.Where(p => p.ModelType == modelType)
                .FirstOrDefault();

            return productType;
        }

        /// <summary>
        /// Null for empty input (from GetProductType) and for unknown model numbers (from the
        /// caught exception).
        /// </summary>
        public ProductType GetProductTypeOrNull(string modelNumber)
        {
            try
            {
                return GetProductType(modelNumber);
            }
            catch(InvalidModelNumberException)
            {
                return null;
            }
        }

        public string GetBaseModelNumberOrNull(string modelNumber)
        {
            try
            {
                // The null-conditional covers the empty-input case, where GetProductType returns
                // null instead of throwing.
                return GetProductType(modelNumber)?.BaseModelNumber;
            }
            catch (InvalidModelNumberException)
            {
                return null;
            }
        }

        /// <summary>
        /// A null model number falls back to the pet product's default name. An unknown model
        /// number lets InvalidModelNumberException propagate.
        /// </summary>
        public string GetDefaultName(string modelNumber)
        {
            return GetDefaultName((modelNumber == null) ? ModelType.IconPet : GetProductType(modelNumber).ModelType);
        }

        /// <summary>
        /// Model types without their own case fall back to the same default name as IconPet.
        /// </summary>
        public string GetDefaultName(ModelType modelType)
        {
            switch (modelType)
            {
                case ModelType.SmartClean1:
                    return SMARTCLEAN_DEFAULT_NAME;
                case ModelType.CrossWave3:
                    return CROSSWAVE_DEFAULT_NAME;
                case ModelType.IconPet:
                    return ICONPET_DEFAULT_NAME;
                case ModelType.CleanView:
                    return CLEANVIEW_DEFAULT_NAME;
                default:
                    return ICONPET_DEFAULT_NAME;
            }
        }

        /// <summary>
        /// Converts raw API responses into ProductDetails keyed by SKU. A repeated SKU overwrites
        /// the earlier entry. Any exception, for example from a null element, aborts the whole
        /// conversion and returns null rather than a partial dictionary.
        /// </summary>
        private Dictionary<string, ProductDetails> ProductDetailsResponseToProductDetails(IList result,
            SupportedLanguage language, SupportedLanguage defaultLanguage)
        {
            try
            {
                Dictionary<string, ProductDetails> productDetailsDictionary = new Dictionary<string, ProductDetails>();

                foreach (GetProductDetailsResponse productDetailsResponse in result)
                {
                    ProductDetails productDetails = new ProductDetails();
                    productDetails.Sku = productDetailsResponse?.Sku;
                    // Both out lists are always non-null, even when the content is missing or
                    // malformed.
                    GetProductContent(productDetailsResponse?.ProductContent,out List<ProductDetailsVideo> videoList,out List<ProductDetailsUserGuide> userGuideList);
                    productDetails.Videos = videoList;
                    productDetails.UserGuides = userGuideList;
                    productDetails.Criteria = GetProductCriteria(productDetailsResponse.Criteria);
                    productDetails.Consumables = GetConsumables(language, defaultLanguage, productDetailsResponse.Consumables);
                    
                    // The replenishment config is only created when a call-to-action URL is
                    // present; otherwise the property is left as constructed.
                    if (productDetailsResponse?.ObroriaAutoReplenishment?.CallToActionUrl != null)
                    {
                        productDetails.ObroriaAutoReplenishment = new ObroriaAutoReplenishmentConfig
                            {CallToActionUrl = productDetailsResponse.ObroriaAutoReplenishment.CallToActionUrl};
                    }
                    productDetails.TutorialUrl = productDetailsResponse?.ProductContent?.TutorialUrl;
                    var product = productDetailsResponse?.Product?.Family;
                    productDetails.Product = new Product
                    {
                        Family = product,
                        Subcategory = productDetailsResponse?.Product?.Subcategory
                    };
                    // Assigning through the indexer alone would have the same effect; the branch
                    // makes the overwrite-on-duplicate rule explicit.
                    if (productDetailsDictionary.ContainsKey(productDetailsResponse.Sku))
                    {
                        productDetailsDictionary[productDetailsResponse.Sku] = productDetails;
                    }
                    else
                    {
                        productDetailsDictionary.Add(productDetailsResponse.Sku, productDetails);
                    }

                    // Caching user guides runs on a separate task that is not awaited, so the
                    // conversion returns without waiting for it. The lambda captures this
                    // iteration's response and details.
                    Task.Factory.StartNew(() =>
                    {
                        if (productDetails?.UserGuides != null)
                        {
                            _userGuideCacher.CacheUserGuidesAsync(productDetailsResponse.Sku,
                                productDetails.UserGuides);
                        }
                    });
                }

                return productDetailsDictionary;
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Error retreiving product details {e}", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown);
            }

            return null;
        }

        /// <summary>
        /// Internal method that returns a dictionary containing a list of consumables for each modelNumber.
        /// </summary>
        private Dictionary<string, List<Consumable>> GetConsumables(SupportedLanguage language, SupportedLanguage defaultLanguage, Dictionary<string, List<ConsumableResponse>>  consumableResponseDictionary)
        {
            Dictionary<string, List<Consumable>> consumables = new Dictionary<string, List<Consumable>>();

            // A null input dictionary or a null list value is treated as empty, so the result can
            // contain keys with empty lists.
            Dictionary<string, List<ConsumableResponse>> responseList = consumableResponseDictionary ?? new Dictionary<string, List<ConsumableResponse>>();

            foreach (KeyValuePair<string, List<ConsumableResponse>> listPair in responseList)
            {
                List<ConsumableResponse> value = listPair.Value ?? new List<ConsumableResponse>();

                List<Consumable> transformedValue = new List<Consumable>();
                
                foreach (ConsumableResponse consumableResponse in value)
                {
                  // Null consumables are skipped and do not appear in the transformed list.
                  if(consumableResponse == null)
                      continue;

                    // Looks up the current language's details first and falls back to the default
                    // language. If neither exists, the names below become empty strings.
                    LanguageBasedDataResponse languageData =
                        consumableResponse?.Product?.Details?.GetValueOrDefault(language.Name) ??
                        consumableResponse?.Product?.Details?.GetValueOrDefault(defaultLanguage.Name);

                    string displayName = languageData?.DisplayName ?? string.Empty;
                    string name = languageData?.Name ?? string.Empty;
                    string image = "";
                    List<ImageResponse> imageList = consumableResponse?.ProductContent?.ImageList ??
                                                    new List<ImageResponse>();

                    List<Image> imageListTransformed = new List<Image>();
                    
                    
                    // Each non-null image is copied. The last primary image's URL becomes the
                    // consumable's image, and it stays an empty string if no image is primary.
                    foreach (ImageResponse imageResponse in imageList)
                    {
                        if(imageResponse == null)
                            continue;
                        if (imageResponse?.IsPrimary == true)
                        {
                            image = imageResponse?.Url;
                        }

                        imageListTransformed.Add(new Image
                        {
                            Id = imageResponse.Id,
                            IsPrimary = imageResponse.IsPrimary == true,
                            LanguageCode = imageResponse.LanguageCode,
                            Region = imageResponse.Region,
                            Sku = imageResponse.Sku
                        });
                    }

                    ConsumableProductContent transformedConsumableProductContent = new ConsumableProductContent
                    {
                        ImageList = imageListTransformed
                    };

                    ConsumableProductEcommerceResponse ecommerceResponse = consumableResponse.ConsumableProductEcommerce;
                    
                    // The e-commerce entry stays null when the response has none. Its display
                    // name, name and image come from the language data and image list above, not
                    // from the e-commerce response.
                    ConsumableProductEcommerce ecommerce = ecommerceResponse == null
                        ? null
                        : new ConsumableProductEcommerce
                        {
                            Available = ecommerceResponse.Available,
                            ObroriaURL = ecommerceResponse.ObroriaURL,
                            Sku = ecommerceResponse.Sku,
                            DisplayName = displayName,
                            Name = name,
                            Image = image,
                            Id = ecommerceResponse.Id
                        };
                    
                    transformedValue.Add(new Consumable
                    {
                        CosumableProductEcommerce = ecommerce,
                        Product = consumableResponse.Product,
                        ProductContent = transformedConsumableProductContent
                    });

                }

                // The key is lowercased, so a key of "FILTER" is stored as "filter".
                consumables.Add(listPair.Key.ToLower(), transformedValue);
            }

            return consumables;
        }

        /// <summary>
        /// Fills video and user-guide lists from the content response. The lists are created before
        /// the try, so on an exception the caller still gets whatever was added so far.
        /// </summary>
        private void GetProductContent(ProductContentResponse productContentResponse, out List<ProductDetailsVideo> videoList,
            out List<ProductDetailsUserGuide> userGuideList)
        {
            videoList = new List<ProductDetailsVideo>();
            userGuideList = new List<ProductDetailsUserGuide>();

            try
            {
                List<VideoResponse> videoResponseListOrigin = productContentResponse?.VideoResponseList ?? new List<VideoResponse>();

                // Highest DisplayPriority comes first; for example, priorities 1, 3, 2 become 3,
                // 2, 1. The sort is stable, so ties keep the response order. A null video makes
                // the key selector throw, which leaves both lists empty.
                var sortedList = videoResponseListOrigin.OrderByDescending(video => video.DisplayPriority);
                var videoResponseList = sortedList.ToList();

                List<DocumentResponse> documentResponseList = productContentResponse?.DocumentResponseList ?? new List<DocumentResponse>();

                foreach (VideoResponse videoResponse in videoResponseList)
                {
                    videoList.Add(new ProductDetailsVideo
                    {
                        Title = JsonDataNullCheck("Name",videoResponse.Name),
                        Url = JsonDataNullCheck("Url",videoResponse.Url),
                        Thumbnail = JsonDataNullCheck("Thumbnail",videoResponse.Thumbnail),
                        Tags = videoResponse.Tags?.ToList() ?? new List<string>()
                    });
                }

                foreach (DocumentResponse documentResponse in documentResponseList)
                {
                    userGuideList.Add(new ProductDetailsUserGuide
                    {
                        Title = JsonDataNullCheck("Title", documentResponse?.Title),
                        Url = JsonDataNullCheck("Url", documentResponse?.Url)
                    });
                }
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Not able to retrieve Videos/UserGuides {e}", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown);
            }
        }

        /// <summary>
        /// A null response yields a new Criteria with nothing set here. Otherwise numeric string
        /// fields are parsed as long, for example "3600" becomes 3600.
        /// </summary>
        private Criteria GetProductCriteria(CriteriaResponse criteriaResponse)
        {
            if (criteriaResponse == null)
            {
                return new Criteria();
            }

            long filterSessionTimeMax = 0;
            long brushSessionTimeMax = 0;
            int formulaSessionVolumeMax = 0;
            Dictionary<string, long> consumableMaxLifeHours;
            try
            {
                // Parsing happens in order inside one try, so a bad value stops the remaining
                // steps. For example, a filter value "abc" throws FormatException and leaves brush
                // and formula at 0 even if they were valid.
                filterSessionTimeMax = criteriaResponse?.FilterSessionTimeMax == null
                    ? 0
                    : long.Parse(criteriaResponse?.FilterSessionTimeMax);
                brushSessionTimeMax = criteriaResponse?.BrushSessionTimeMax == null
                    ? 0
                    : long.Parse(criteriaResponse?.BrushSessionTimeMax);
                formulaSessionVolumeMax = criteriaResponse?.FormulaSessionVolumeMax ?? 0;
            }
            catch (Exception e)
            {
                StructuredLogger.Warn($"Error retrieving Criteria data {e}", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown);
            }

            // The dictionary repeats the three values under fixed keys; the formula volume is
            // stored under the key FormulaSessionTimeMax.
            consumableMaxLifeHours = new Dictionary<string, long>();
            consumableMaxLifeHours.Add("FilterSessionTimeMax",filterSessionTimeMax);
            consumableMaxLifeHours.Add("BrushSessionTimeMax",brushSessionTimeMax);
            consumableMaxLifeHours.Add("FormulaSessionTimeMax",formulaSessionVolumeMax);

            return new Criteria
            {
                FilterSessionTimeMax = filterSessionTimeMax,
                BrushSessionTimeMax = brushSessionTimeMax,
                FormulaSessionVolumeMax = formulaSessionVolumeMax,
                ConsumableMaxLifeHours = consumableMaxLifeHours
            };
        }

        /// <summary>
        /// Only null is replaced with an empty string (with a debug log); empty and whitespace
        /// strings pass through unchanged.
        /// </summary>
        private string JsonDataNullCheck(string fieldName,string data)
        {
            if (data == null)
            {
                StructuredLogger.Debug("ProductDetails- for " + fieldName + " value is " + data + ", setting empty string", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown);
                return "";
            }
            return data;
        }
        
        /// <summary>
        /// This method retrieves the URL link from embedded resource files, for use as a locally stored fallback URL.
        /// It is a dictionary of Region(Key) and Url(Value)
        /// </summary>
        public string GetObroriaLocallyStoredUrl(string region, UrlType urlType, string sku = "")
        {
            try
            {
                // The resource name is the enum value's name plus ".json", so a UrlType value
                // named Support reads "Support.json".
                string urlType_string = urlType.ToString();
                string storedUrl = _embeddedResourceService.GetObroriaEmbeddedResourceString($"{urlType_string}.json");
                Dictionary<string, LocalUrl> localDictionary =
                    JsonConvert.DeserializeObject<Dictionary<string, LocalUrl>>(storedUrl);

                // The region must match a key exactly. A region that is not present returns null,
                // and a null entry also yields null.
                if (localDictionary.TryGetValue(region, out LocalUrl returnVal))
                {
                    return returnVal?.Url;
                }
                
                return null;
            }
            catch (Exception e)
            {
                StructuredLogger.Warn($"Error retrieving stored local urls {e}", StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown);
                return String.Empty;
            }
        }
    }
}
