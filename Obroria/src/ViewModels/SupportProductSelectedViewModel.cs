/*
 * Backs a support page for one selected product. It exposes store projections (model number, page
 * title, network state, loading spinner) as observables, and turns user commands into actions
 * dispatched to the store. When the model-number observable emits, it fetches product details and
 * fills SupportVideos and UserGuides. Once the view model is activated, visibility flags follow
 * those lists and the spotlight video. On iOS, video player HTML and script are preloaded in the
 * background and handed to the video card before it loads; other platforms dispatch an action
 * carrying the video URL.
 */
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Persistence;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.LandingPage;
using Obroria.Redux.Actions.Menu;
using Obroria.Redux.Actions.SupportProductSelectedPage;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Products;
using Obroria.Ui.Support;
using StructuredLogging;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
  public class SupportProductSelectedViewModel : ReactiveObject, IActivatableViewModel
  {
    /// <summary>
    /// Filled only by the iOS background task. They stay null on other platforms, and on iOS until
    /// that task finishes; they are copied onto the video card as they are at that moment.
    /// </summary>
    private string _videoPlayerHtml;
    private string _videoPlayerScript;

    private string _modelName;
    private string _supportPageTitle;
    private ContentView _offlineContentView;
    /// <summary>
    /// Starts as an empty list rather than null, so the Any() in the activation pipeline has a list
    /// to test before any product is loaded.
    /// </summary>
    private List<ProductDetailsVideo> _supportVideos = new List<ProductDetailsVideo>();
    private List<SupportProductSelectedUserGuideViewModel> _userGuides = new List<SupportProductSelectedUserGuideViewModel>();

    private readonly IAppStore _appStore;
    private readonly IStringProvider _stringProvider;

    public string ModelName
    {
      get => _modelName;
      set => this.RaiseAndSetIfChanged(ref _modelName, value);
    }

    public string SupportPageTitle
    {
      get => _supportPageTitle;
      set => this.RaiseAndSetIfChanged(ref _supportPageTitle, value);
    }


    public ContentView OffLineContent
    {
      get => _offlineContentView;
      set => this.RaiseAndSetIfChanged(ref _offlineContentView, value);
    }

    private ProductDetailsVideoResult _spotlightVideo;
    /// <summary>
    /// These three helpers are assigned only inside WhenActivated, so the bool properties below
    /// rely on activation having run before they are read.
    /// </summary>
    private ObservableAsPropertyHelper<bool> _spotlightContentVisibility;
    private ObservableAsPropertyHelper<bool> _userGuideVisibility;
    private ObservableAsPropertyHelper<bool> _supportVideosVisibility;


    public ProductDetailsVideoResult SpotlightVideo
    {
      get => _spotlightVideo;
      set => this.RaiseAndSetIfChanged(ref _spotlightVideo, value);
    }


    public bool SpotlightContentVisibility => _spotlightContentVisibility.Value;
    public bool UserGuidesVisibility => _userGuideVisibility.Value;
    public bool SupportVideosVisibility => _supportVideosVisibility.Value;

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

    public IObservable<bool> OnlineContentVisibleObservable { get; set; }
    public IObservable<bool> OfflineViewVisibleObservable { get; set; }
    public IObservable<string> SupportPageTitleObservable { get; set; }
    public IObservable<string> ModelNumberObservable { get; set; }
    public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; set; }
    public IObservable<Dictionary<ModelType, ProductDetails>> ProductDetailsObservable { get; set; }

    public ReactiveCommand<Unit, Unit> AllVideosCommand;
    public ReactiveCommand<VideoCardContent, Unit> OpenVideoPlayerCommand;
    public ReactiveCommand<Unit, Unit> ContactUsCommand;
    public ReactiveCommand<SupportProductSelectedUserGuideViewModel, Unit> SelectUserGuideCommand;

    public SupportProductSelectedViewModel(IAppStore store, IEmbeddedResourceService embeddedResourceService,
      IProductService productDetailsRepository, IStringProvider stringProvider, OfflineView offlineView)
    {
      _appStore = store;
      _stringProvider = stringProvider;
      OffLineContent = offlineView;
      // The iOS path plays video inside the card, so the player files are read ahead of time to
      // keep the first tap from waiting on resource loading.
      if (Device.RuntimePlatform == Device.iOS)
      {
        //preload this in the background  
        Task.Factory.StartNew(() =>
        {
          
          _videoPlayerHtml = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayer.html");
          _videoPlayerScript = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayerScript.js");
        });
      }

      // Three cases follow. A missing or non-absolute URL (for example "videos/intro") shows an
      // error alert. On iOS the card gets the preloaded player files and loads the video itself.
      // Anywhere else, an OpenVideo action is dispatched with the URL.
      OpenVideoPlayerCommand = ReactiveCommand.Create<VideoCardContent>(content =>
      {
        if (string.IsNullOrEmpty(content.VideoUrl) || !Uri.TryCreate(content.VideoUrl, UriKind.Absolute, out _))
        {
          var title = stringProvider.GetString("video_link_broken_error_title");
          var message = stringProvider.GetString("video_link_broken_error_message");
          _appStore.Dispatch(new ShowErrorAlert(title, message, "icon_warning_critical", null));
        }
        else if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
        {
          content.WebViewHtml = _videoPlayerHtml;
          content.WebViewJavascript = _videoPlayerScript;
          content.LoadVideo();
        }
        else
        {
          _appStore.Dispatch(new OpenVideo(content.VideoUrl));
        }
      });

      // The same command instance is also handed to every user guide view model built below, so a
      // tap on any guide goes through OpenUserGuide.
      SelectUserGuideCommand = ReactiveCommand.Create<SupportProductSelectedUserGuideViewModel>(selected => OpenUserGuide(selected));

      AllVideosCommand = ReactiveCommand.Create(() =>
      {
        _appStore.Dispatch(new AllVideosSelected());
      });

      ContactUsCommand = ReactiveCommand.Create(() =>
      {
        _appStore.Dispatch(new ContactUsSelected());
      });
      
      LoadingSpinnerIsVisibleObservable = _appStore.Observe(Projections.LoadingSpinnerVisible);

      ModelNumberObservable = _appStore.Observe(Projections.CurrentModelNumber);

      // Each emitted title is written onto the current navigation page, with null becoming an
      // empty string. Because Do is lazy, this side effect runs only while something is
      // subscribed.
      SupportPageTitleObservable = _appStore.Observe(Projections.SupportPageTitle).Do(title => App.Navigator.CurrentNavigationPage.CurrentPage.Title = title ?? string.Empty);

      OnlineContentVisibleObservable = _appStore.Observe(Projections.IsNetworkConnected);

      OfflineViewVisibleObservable = _appStore.Observe(Projections.IsNetworkConnected).Select(isconnected => !isconnected);

      // Each model number emitted starts a product lookup. The async lambda makes Do return at
      // once, and the lookup finishes later. Nothing loads until the observable is subscribed, and
      // each subscriber triggers its own lookup.
      ModelNumberObservable = _appStore.Observe(Projections.CurrentModelNumber)
      .Do(async modelNumber =>
      {
        try
        {
          var products = await productDetailsRepository.GetProductDetails();
          ProductDetails product;

          // A null or empty dictionary, or a model number that is absent, leaves both lists
          // unchanged.
          if (products != null && products.Any() && products.ContainsKey(modelNumber))
          {
            var result = products.TryGetValue(modelNumber, out product);

            if (product != null)
            {
              // A cached entry that lacks either the videos or the guides is fetched again with a
              // forced refresh, and the entry is looked up once more.
              if (product.Videos == null || product.UserGuides == null)
              {
                products = await productDetailsRepository.GetProductDetails(true); // force refresh to pull info that was not cached
                result = products.TryGetValue(modelNumber, out product);
                if (!result)
                {
                  StructuredLogger.Debug("Error pulling ProductDetails after force refresh");
                }
              }

              // A list is assigned only when it has at least one item, so the property, and the
              // visibility flag that depends on it, change only for non-empty data.
              if (product.Videos.Any())
              {
                SupportVideos = product.Videos;
              }

              if(product.UserGuides.Any())
              {
                // Each guide becomes a row view model with the PDF icon. Its title becomes Name,
                // and its URL is used for both Url and UserGuideUrl.
                UserGuides = product.UserGuides.Select(userGuide =>
                {
                  const string pdfImage = "icon_pdf";
                  return new SupportProductSelectedUserGuideViewModel
                  {
                    ImageSource = ImageSource.FromFile(pdfImage),
                    UserGuideUrl = userGuide.Url,
                    Name = userGuide.Title,
                    SelectUserGuideCommand = SelectUserGuideCommand,
                    Url = userGuide.Url
                  };
                }).ToList();
              }
            }
          }
        }
        catch (Exception ex)
        {
          // Failures are logged as warnings and swallowed, so a bad lookup leaves the lists as
          // they were and the observable keeps running.
          StructuredLogger.Warn($"Error pulling ProductDetails {ex}");
        }
      });

      // The helpers are created on each activation and disposed on deactivation, which stops their
      // subscriptions.
      this.WhenActivated(disposable => {

        // Example: while SupportVideos is the initial empty list the flag is false; once a product
        // with three videos is assigned, Any() makes it true.
        _supportVideosVisibility = this.WhenAnyValue(vm => vm.SupportVideos)
                .Select(videos => videos.Any())
                .ToProperty(this, vm => vm.SupportVideosVisibility)
                .DisposeWith(disposable);

        _userGuideVisibility = this.WhenAnyValue(vm => vm.UserGuides)
                .Select(guides => guides.Any())
                .ToProperty(this, vm => vm.UserGuidesVisibility)
                .DisposeWith(disposable);

        // The spotlight section shows exactly when SpotlightVideo is not null.
        _spotlightContentVisibility = this.WhenAnyValue(vm => vm.SpotlightVideo)
                .Select(video => video != null)
                .ToProperty(this, vm => vm.SpotlightContentVisibility)
                .DisposeWith(disposable);
      });
    }

    /// <summary>
    /// Sends the selected guide's UserGuideUrl to the store. Any exception from the dispatch is
    /// written to the console instead of being thrown.
    /// </summary>
    private void OpenUserGuide(SupportProductSelectedUserGuideViewModel selectedGuide)
    {
      try
      {
        _appStore.Dispatch(new UserGuideSelected(selectedGuide.UserGuideUrl));
      }
      catch (Exception e)
      {
        Console.WriteLine(e);
      }
    }

    public void OpenLandingPage()
    {
      _appStore.Dispatch(new OpenHomePage());
    }

    /// <summary>
    /// Explicit interface implementation that gives WhenActivated the activator it hooks into.
    /// </summary>
    ViewModelActivator IActivatableViewModel.Activator => _activator;
    private readonly ViewModelActivator _activator = new ViewModelActivator();
  }
}
