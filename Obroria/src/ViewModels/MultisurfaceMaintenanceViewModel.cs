/*
 * Shows the wear level, purchase options, how-to videos and user guides for one maintenance item
 * of a connected device. Initialize sets the static labels and images and builds two observables;
 * their side effects run only when the view subscribes. Each consumable usage report is stored in
 * shared state and recomputes the percentage, text, colour and status label. Each device emission
 * runs LoadDevice, which reloads product details to fill the replenishment, purchase-list, video
 * and user-guide sections. Commands either dispatch store actions or raise NavigateToUrl, and on
 * iOS they hand background-loaded player HTML and script to the video card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Essentials;
using Obroria.Controls;
using Obroria.Models;
using Obroria.Redux;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.LandingPage;
using Obroria.Redux.Actions.SupportProductSelectedPage;
using Obroria.Redux.Actions.ProductControl.Crosswave;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.Status;
using Obroria.Ui.Modals;
using Obroria.Ui.Support;
using Obroria.Internationalization;
using Obroria.Persistence;
using Obroria.Utils;
using StructuredLogging;
using Obroria.Ui.Models;
using System.Reflection;
using Obroria.VeldeNex;

namespace Obroria.ViewModels
{
	public class MultisurfaceMaintenanceViewModel : ReactiveObject
	{
		/// <summary>
		/// Shown in PercentageText until the first usage report replaces it.
		/// </summary>
		private static readonly string _percentageTextPlaceholder = "--";

		private string _videoPlayerHtml;
		private string _videoPlayerScript;
		private string _userRegion;
		private string _autoReplenishLearnMoreUrl;
		private string _autoReplenishManagementUrl;

		/// <summary>
		/// Gates AutoReplenishmentManagePopOutCommand. Only LoadDevice changes it, setting it true
		/// when the user is enrolled and false when not.
		/// </summary>
		private bool _isAutoReplenishmentManagementEnabled;
		private bool _shouldAnimate;

		public ReactiveCommand<Unit, Unit> ResetCommand;
		public ReactiveCommand<Unit, Unit> InfoCommand;
		public ReactiveCommand<Unit, Unit> AutoReplenishmentLearnMorePopOutCommand;
		public ReactiveCommand<Unit, Unit> AutoReplenishmentManagePopOutCommand;
		public ReactiveCommand<VideoCardContent, Unit> OpenVideoPlayerCommand;
		public ReactiveCommand<SupportProductSelectedUserGuideViewModel, Unit> SelectUserGuideCommand;

		private readonly IUserService _userService;
		private IAppStore _store;
		private IStringProvider _stringProvider;
		private readonly IProductService _productService;
		private readonly IThingsService _thingsService;
		private ICultureService _cultureService;
		private readonly IAnalyticsService _analyticsService;
		private readonly IFeatureStatusService _featureStatusService;
		private readonly IXamarinFormsDevice _xamarinFormsDevice;

		private Xamarin.Forms.ImageSource _typeImage;
		private Xamarin.Forms.ImageSource _typeIcon;
		private float _percentage;
		private string _percentageText = _percentageTextPlaceholder;
		private string _typeLabelText;
		private string _typeDescText;
		private string _consumableListHeaderText;
		private bool _isConsumableListHeaderTextVisible = false;
		private bool _containerHowToIsVisible = false;
		private bool _containerUserGuideIsVisible = false;
		private List<ProductDetailsVideo> _supportVideos;
		private List<SupportProductSelectedUserGuideViewModel> _userGuides;
		private Xamarin.Forms.Color _percentageColor = Xamarin.Forms.Color.White;
		private bool _isReplenishmentEnabled = false;
		private bool _isAutoReplenishmentEnrollmentVisible = false;
		/// <summary>
		/// Dimmed value for users who are not enrolled. LoadDevice sets it to 1 once enrollment is
		/// confirmed.
		/// </summary>
		private double _autoReplenishmentManagementOpacity = 0.4;
		private ConnectedDevice _currentDevice;
		/// <summary>
		/// Stays FILTER until Initialize assigns the requested type.
		/// </summary>
		private CrosswaveMaintenanceType _maintenanceType = CrosswaveMaintenanceType.FILTER;
		private string _replenishmentOrderStatusText;

		/// <summary>
		/// Initialize overwrites this with the usage definition's TypeName. LoadDevice lowercases
		/// it and uses it as the key into the product's consumables dictionary.
		/// </summary>
		private string ClickedOnConsumable = "BrushRoll";

		/// <summary>
		/// Backing field for ConsumableProductEcommerceList. LoadDevice builds the new list here
		/// before publishing it through the property.
		/// </summary>
		private List<ConsumableProductEcommerce> _consumableProductEcommerce;
		/// <summary>
		/// Latest usage report. The consumable stream writes the field directly, so the
		/// UsageForConsumable property raises no change notification for it.
		/// </summary>
		private UsageForConsumable _usageForConsumable;

		public delegate void OnNavigateToUrl(string url);
		/// <summary>
		/// Raised by OpenUrl with a non-empty URL; opening the page is left to whoever handles the
		/// event.
		/// </summary>
		public event OnNavigateToUrl NavigateToUrl;

		public MultisurfaceMaintenanceViewModel(IAppStore store, IStringProvider stringProvider,
			IEmbeddedResourceService embeddedResourceService, IProductService productService,
			IThingsService thingsService, ICultureService cultureService, IUserService userService,
			IAnalyticsService analyticsService, IFeatureStatusService featureStatusService, IXamarinFormsDevice xamarinFormsDevice)
		{
			_userService = userService;
			_store = store;
			_stringProvider = stringProvider;
			_productService = productService;
			_thingsService = thingsService;
			_cultureService = cultureService;
			_analyticsService = analyticsService;
			_featureStatusService = featureStatusService;
			_xamarinFormsDevice = xamarinFormsDevice;

			// The player resources are needed only on iOS. The task is not awaited, so both fields
			// are filled in some time after construction.
			if (_xamarinFormsDevice.GetRuntimePlatform() == DevicePlatform.iOS.ToString())
			{
				Task.Factory.StartNew(() =>
				{
					_videoPlayerHtml = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName(nameof(Obroria))), "VideoPlayer.html");
					_videoPlayerScript = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName(nameof(Obroria))), "VideoPlayerScript.js");
				});
			}

			// Uses ModelType.ROBOT when the device or its product type is not known yet.
			InfoCommand = ReactiveCommand.Create(() => _store.Dispatch(new ShowMaintenanceTypeInformation(MaintenanceType, CurrentDevice?.ProductType?.ModelType ?? ModelType.ROBOT)));
			ResetCommand = ReactiveCommand.Create(() => _store.Dispatch(new ShowResetModal(MaintenanceType, CurrentDevice)));

			OpenVideoPlayerCommand = ReactiveCommand.Create<VideoCardContent>((content) =>
			{
				// Rejects any URL that does not parse as absolute, such as an empty or relative
				// one. It shows a broken-link alert and does not try to play.
				if (!Uri.TryCreate(content.VideoUrl, UriKind.Absolute, out _))
				{
					string errorTitle = stringProvider.GetString("video_link_broken_error_title");
					string errorMessage = stringProvider.GetString("video_link_broken_error_message");
					store.Dispatch(new ShowErrorAlert(errorTitle, errorMessage, "icon_warning_critical"));

					return;
				}

				// On iOS the video plays inside the card's web view using the preloaded page and
				// script; other platforms dispatch OpenVideo.
				if (_xamarinFormsDevice.GetRuntimePlatform() == DevicePlatform.iOS.ToString())
				{
					content.WebViewHtml = _videoPlayerHtml;
					content.WebViewJavascript = _videoPlayerScript;
					content.LoadVideo();
				}
				else
				{
					store.Dispatch(new OpenVideo(content.VideoUrl));
				}
			});

			AutoReplenishmentLearnMorePopOutCommand = ReactiveCommand.Create(() =>
			{
				OpenUrl(_autoReplenishLearnMoreUrl, AnalyticsConstants.MultisurfaceMaintenancePage.AutoReplenishmentLearnMoreSelected);
			});

			AutoReplenishmentManagePopOutCommand = ReactiveCommand.Create(() =>
			{
				// Does nothing for users who are not enrolled, which matches the dimmed opacity
				// shown to them.
				if (_isAutoReplenishmentManagementEnabled)
				{
					OpenUrl(_autoReplenishManagementUrl, AnalyticsConstants.MultisurfaceMaintenancePage.AutoReplenishmentManagementSelected);
				}
			});

			SelectUserGuideCommand = ReactiveCommand.Create<SupportProductSelectedUserGuideViewModel>(selected =>
			{
				_store.Dispatch(new UserGuideSelected(selected.UserGuideUrl));
			});

			LoadingSpinnerObservable = store.Observe(Projections.LoadingSpinnerVisible);
		}

		/// <summary>
		/// Set by Initialize; each emitted device runs LoadDevice.
		/// </summary>
		public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set; }
		/// <summary>
		/// Set by Initialize; each report updates the wear display and turns on animation.
		/// </summary>
		public IObservable<UsageForConsumable> ConsumableUsageObservable { get; set; }
		public IObservable<Unit> ProductDetailsObservable { get; set; }

		public IObservable<bool> LoadingSpinnerObservable { get; }

		/// <summary>
		/// Declared async void, so callers cannot await it and it must catch its own errors. It
		/// runs once per device emission, and the awaits below let later runs start before earlier
		/// ones finish.
		/// </summary>
		private async void LoadDevice(ConnectedDevice currentDevice)
		{
			try
			{
				CurrentDevice = currentDevice;
				// Hides both sections first, so a device without videos or guides does not keep
				// showing the previous device's sections.
				ContainerUserGuideIsVisible = false;
				ContainerHowToIsVisible = false;
				StructuredLogger.Debug($"currentDevice.ThingName = {currentDevice.ThingName}");
				// The region is fetched once and then reused for every later device emission.
				_userRegion ??= await _userService.GetUserRegion();

				// Runs before the product details fetch so the wear display does not wait on that
				// call. The cloud is asked again on each report, so a reset shows once the robot reports it.
				UpdateUsageInfo();
				// The refresh is not awaited; its result comes back through the consumable usage
				// stream.
				_ = _thingsService.RefreshDeviceUsage(currentDevice.ThingName);

				var productDetailsList = await _productService.GetProductDetails(false);
				StructuredLogger.Debug($"Is Finished List={productDetailsList}");

				// Everything below needs product details stored under this device's exact
				// ModelNumber. Without them only the usage display changes.
				if (productDetailsList != null && productDetailsList.Any() && currentDevice != null && productDetailsList.ContainsKey(currentDevice.ModelNumber))
				{
					productDetailsList.TryGetValue(currentDevice.ModelNumber, out var productDetailFirst);

					if (productDetailFirst != null)
					{
						// The feature flag is looked up per base model and user region.
						IsReplenishmentEnabled = _featureStatusService.GetStatus("ReplenishmentEnabled", currentDevice.BaseModelNumber, _userRegion);

						if (IsReplenishmentEnabled)
						{
							var actionUrl = productDetailFirst?.ObroriaAutoReplenishment?.CallToActionUrl;
							var manageUrl = _productService.GetObroriaLocallyStoredUrl(_userRegion, UrlType.AutoReplenishmentManagementUrl, currentDevice.BaseModelNumber);

							// Both URLs are required. If either is missing, the enrollment
							// visibility, gate and opacity keep their previous values.
							if (!string.IsNullOrEmpty(manageUrl) && !string.IsNullOrEmpty(actionUrl))
							{
								_autoReplenishLearnMoreUrl = actionUrl;
								_autoReplenishManagementUrl = manageUrl;

								var userData = await _userService.UserData();

								// Null user data also leaves the enrollment state unchanged.
								if (userData != null)
								{
									if (userData.ObroriaAutoReplenishmentEnrolled)
									{
										IsAutoReplenishmentEnrollmentVisible = false;
										_isAutoReplenishmentManagementEnabled = true;
										AutoReplenishmentManagementOpacity = 1;
									}
									else
									{
										IsAutoReplenishmentEnrollmentVisible = true;
										_isAutoReplenishmentManagementEnabled = false;
										AutoReplenishmentManagementOpacity = 0.4;
									}
								}
							}
						}

						_consumableProductEcommerce = new List<ConsumableProductEcommerce>();
						var consumableList = new List<Consumable>();

						// If Consumables is null the call is skipped and the empty list stays. If
						// the key is missing, TryGetValue writes null into consumableList, which
						// is why the null check follows.
						productDetailFirst.Consumables?.TryGetValue(ClickedOnConsumable.ToLower(), out consumableList);
						if (consumableList != null)
						{
							foreach (var consumable in consumableList)
							{
								if (consumable?.CosumableProductEcommerce != null)
								{
									_consumableProductEcommerce.Add(consumable?.CosumableProductEcommerce);
								}
							}
						}

						// ToList makes a new list instance, so RaiseAndSetIfChanged always sees a
						// different reference and notifies, even though the field was already
						// replaced above. An empty result also becomes a fresh empty list.
						ConsumableProductEcommerceList = _consumableProductEcommerce?.Any() ?? false ? _consumableProductEcommerce?.AsEnumerable().ToList() : new List<ConsumableProductEcommerce>();

						IsConsumableListHeaderTextVisible = ConsumableProductEcommerceList?.Count > 0;

						// SupportVideos is replaced only when the product has videos. Otherwise
						// the old list stays assigned but its container remains hidden.
						if (productDetailFirst.Videos != null && productDetailFirst.Videos.Any())
						{
							SupportVideos = productDetailFirst.Videos;
							ContainerHowToIsVisible = true;
						}

						if (productDetailFirst.UserGuides != null && productDetailFirst.UserGuides.Any())
						{
							// Each guide gets the PDF icon and the shared SelectUserGuideCommand,
							// which dispatches the guide's URL.
							UserGuides = productDetailFirst.UserGuides.Select(userGuide =>
							{
								var iconPath = "icon_pdf";

								return new SupportProductSelectedUserGuideViewModel
								{
									ImageSource = Xamarin.Forms.ImageSource.FromFile(iconPath),
									UserGuideUrl = userGuide.Url,
									Name = userGuide.Title,
									SelectUserGuideCommand = SelectUserGuideCommand
								};
							}).ToList();
							ContainerUserGuideIsVisible = true;
						}
					}
				}
			}
			catch (Exception error)
			{
				StructuredLogger.Error($"Error in {nameof(LoadDevice)} - {error}");
			}
		}

		/// <summary>
		/// Needs both CurrentDevice and a usage report. It is called from LoadDevice and from every
		/// usage report, so whichever of the two arrives second fills in the display.
		/// </summary>
		private void UpdateUsageInfo()
		{
			if (CurrentDevice == null)
			{
				return;
			}

			try
			{
				var usageDefinition = ConsumableUsageDefinition.UsageDefinitionFor(MaintenanceType);
				// If no report has arrived, consumableById is null and nothing changes. If the
				// list has no entry with this type's name, First throws, the catch below logs it,
				// and the display keeps its old values.
				var consumableById = _usageForConsumable?.UsageConsumableList
					.Where(u => u.Name == MaintenanceType.GetDescription()).First();

				if (consumableById != null)
				{
					var usageInfo = new DeviceUsage
					{
						Current = Convert.ToDecimal(consumableById.Current),
						Maximum = Convert.ToDecimal(consumableById.Maximum),
						Percent = Convert.ToDecimal(consumableById.Percent),
						Units = consumableById.Units
					};

					usageDefinition.GetPercentageAndTextAndColor(
						usageInfo,
						_stringProvider,
						_userService.UnitsOfMeasure,
						out var decimalPercentage,
						out var percentageText,
						out var percentageColor);

					// The definition returns a 0–100 value, while Percentage holds a fraction, so
					// a value of 75 becomes 0.75f.
					Percentage = Convert.ToSingle(decimalPercentage / 100);
					PercentageText = percentageText;
					PercentageColor = percentageColor;

					// Falls back to Crosswave_base when the model type is unknown.
					TypeDescText = GetPercentageStatusLabelText(usageDefinition, decimalPercentage, CurrentDevice?.ProductType?.ModelType ?? RobotCore.Content.Models.ModelType.Crosswave_base);
				}
			}
			catch (Exception e)
			{
				StructuredLogger.Error($" Error in {nameof(MultisurfaceMaintenanceViewModel)}: {e}");
			}
		}

		/// <summary>
		/// Builds a key of the form "&lt;type&gt;_status_&lt;modifier&gt;". It first looks up that
		/// key with "_&lt;model&gt;" appended and uses the generic key only when the
		/// product-specific string is empty.
		/// </summary>
		private string GetPercentageStatusLabelText(ConsumableUsageDefinition usageDefinition, decimal percentage, ModelType modelType)
		{
			string key = MaintenanceType.GetDescription() + "_status_" + usageDefinition.GetPercentageStatusModifier(percentage);
			string productSpecificKey = key + "_" + modelType.GetDescription();
			string productSpecificResult = _stringProvider.GetStringOrEmpty(productSpecificKey);

			if (string.IsNullOrEmpty(productSpecificResult))
			{
				return _stringProvider.GetString(key);
			}

			return productSpecificResult;
		}

		/// <summary>
		/// Must run before the view subscribes, because LoadDevice depends on ClickedOnConsumable
		/// and MaintenanceType set here. It returns false only after an ArgumentException, once the
		/// error modal is shown; any other exception propagates to the caller.
		/// </summary>
		public async Task<bool> Initialize(string thingName, ModelType modelType, CrosswaveMaintenanceType type)
		{
			try
			{
				ConsumableUsageObservable = _thingsService
					.ConsumableUsageObservable(thingName)
					.Do(consumableUsageInfo =>
					{
						_usageForConsumable = consumableUsageInfo;
						UpdateUsageInfo();
						ShouldAnimate = true;
					});

				CurrentDeviceObservable = _thingsService
							.ThingObservable(thingName)
							.Do(LoadDevice);

				MaintenanceType = type;
				// Starts without animation; the next usage report or Percentage change turns it
				// back on.
				ShouldAnimate = false;
				var usageDefinition = ConsumableUsageDefinition.UsageDefinitionFor(type);

				string typeName = usageDefinition.TypeName;
				// The image name is the definition's image with the model description appended.
				string typeImageString = usageDefinition.Image + "_" + modelType.GetDescription();
				TypeImage = typeImageString;
				TypeLabelText = _stringProvider.GetString(usageDefinition.Title);
				TypeIcon = usageDefinition.Icon;
				// This replaces the "BrushRoll" default that LoadDevice would otherwise use to
				// pick consumables.
				ClickedOnConsumable = typeName;

				// The header string key is derived from the same type name, in the form
				// "consumable_<typeName>_label".
				ConsumableListHeaderText = _stringProvider.GetString($"consumable_{typeName}_label");

				return true;
			}
			catch (ArgumentException ex)
			{
				StructuredLogger.Error($"Error in {nameof(Initialize)} - {ex}");

				var modalPresenter = new ModalPresenter(_stringProvider, _analyticsService);

				ModalOptions options = new ModalOptions
				{
					ModalKey = "ErrorRetrievingConsumableDataModal",
					TitleToken = "error_dialog_title",
					BodyToken = "error_retrieving_consumable_data",
					OptionsTokens = new[] { "ok_button" },
					ModalIcon = "icon_warning_critical",
					ShowXToClose = false
				};
				await modalPresenter.PresentMultiOptionModal(options);
				return false;
			}
		}

		/// <summary>
		/// A null or empty URL is ignored completely: no analytics event is sent and no navigation
		/// is raised.
		/// </summary>
		private void OpenUrl(string url, string analyticsToken)
		{
			if (!string.IsNullOrEmpty(url))
			{
				_analyticsService.TrackEvent(AnalyticsConstants.MultisurfaceMaintenancePage.PageName, analyticsToken);
				StructuredLogger.Debug("Open URL " + url);
				NavigateToUrl?.Invoke(url);
			}
		}

		public bool ShouldAnimate
		{
			get => _shouldAnimate;
			set => this.RaiseAndSetIfChanged(ref _shouldAnimate, value);
		}

		public Xamarin.Forms.ImageSource TypeImage
		{
			get => _typeImage;
			set => this.RaiseAndSetIfChanged(ref _typeImage, value);
		}

		public Xamarin.Forms.ImageSource TypeIcon
		{
			get => _typeIcon;
			set => this.RaiseAndSetIfChanged(ref _typeIcon, value);
		}

		/// <summary>
		/// The setter turns animation on even when the value is unchanged and no change
		/// notification is raised.
		/// </summary>
		public float Percentage
		{
			get => _percentage;

			set
			{
				this.RaiseAndSetIfChanged(ref _percentage, value);
				ShouldAnimate = true;
			}
        }

        public string PercentageText
        {
            get => _percentageText;
            set => this.RaiseAndSetIfChanged(ref _percentageText, value);
        }

		public string TypeLabelText
		{
			get => _typeLabelText;
			set => this.RaiseAndSetIfChanged(ref _typeLabelText, value);
		}

		public string TypeDescText
		{
			get => _typeDescText;
			set => this.RaiseAndSetIfChanged(ref _typeDescText, value);
		}

		public string ConsumableListHeaderText
		{
			get => _consumableListHeaderText;
			set => this.RaiseAndSetIfChanged(ref _consumableListHeaderText, value);
		}

		/// <summary>
		/// Shares its backing field with the list LoadDevice builds, so reading it during a load
		/// can return that partly built list.
		/// </summary>
		public List<ConsumableProductEcommerce> ConsumableProductEcommerceList
		{
			get => _consumableProductEcommerce;
			set => this.RaiseAndSetIfChanged(ref _consumableProductEcommerce, value);
		}

		public bool IsConsumableListHeaderTextVisible
		{
			get => _isConsumableListHeaderTextVisible;
			set => this.RaiseAndSetIfChanged(ref _isConsumableListHeaderTextVisible, value);
		}

		public bool ContainerHowToIsVisible
		{
			get => _containerHowToIsVisible;
			set => this.RaiseAndSetIfChanged(ref _containerHowToIsVisible, value);
		}

		public bool ContainerUserGuideIsVisible
		{
			get => _containerUserGuideIsVisible;
			set => this.RaiseAndSetIfChanged(ref _containerUserGuideIsVisible, value);
		}

        public Xamarin.Forms.Color PercentageColor
        {
            get => _percentageColor;
            set => this.RaiseAndSetIfChanged(ref _percentageColor, value);
        }

		public List<ProductDetailsVideo> SupportVideos
		{
			get => _supportVideos;
			set => this.RaiseAndSetIfChanged(ref _supportVideos, value);
		}

		public List<SupportProductSelectedUserGuideViewModel> UserGuides
		{
			get => _userGuides;
			set => this.RaiseAndSetIfChanged(ref _userGuides, value);
		}

		public ConnectedDevice CurrentDevice
		{
			get => _currentDevice;
			set => this.RaiseAndSetIfChanged(ref _currentDevice, value);
		}

		/// <summary>
		/// The consumable stream writes this property's field directly, bypassing the setter, so
		/// binding to it gets no updates from that stream.
		/// </summary>
		public UsageForConsumable UsageForConsumable
		{
			get => _usageForConsumable;
			set => this.RaiseAndSetIfChanged(ref _usageForConsumable, value);
		}

		public string ReplenishmentOrderStatusText
		{
			get => _replenishmentOrderStatusText;
			set => this.RaiseAndSetIfChanged(ref _replenishmentOrderStatusText, value);
		}

		public bool IsReplenishmentEnabled
		{
			get => _isReplenishmentEnabled;
			set => this.RaiseAndSetIfChanged(ref _isReplenishmentEnabled, value);
		}

		public bool IsAutoReplenishmentEnrollmentVisible
		{
			get => _isAutoReplenishmentEnrollmentVisible;
			set => this.RaiseAndSetIfChanged(ref _isAutoReplenishmentEnrollmentVisible, value);
		}

		public double AutoReplenishmentManagementOpacity
		{
			get => _autoReplenishmentManagementOpacity;
			set => this.RaiseAndSetIfChanged(ref _autoReplenishmentManagementOpacity, value);
		}

		public CrosswaveMaintenanceType MaintenanceType
		{
			get => _maintenanceType;
			set => this.RaiseAndSetIfChanged(ref _maintenanceType, value);
		}
	}
}
