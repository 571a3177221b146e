/*
 * Displays an end-user agreement page: on each activation it records a page view, then binds the
 * view model's title to the page title and its content to a web view through an HTML converter.
 */
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.Ui;
using Obroria.Utils;
using Obroria.ViewModels;
using ReactiveUI;

namespace Obroria.Views
{
    public partial class EulaPage : ObroriaContentPage<EulaViewModel>
    {
        public EulaPage(EulaViewModel viewModel,IAnalyticsService analyticsService)
        {
            InitializeComponent();
            ViewModel = viewModel;

            // Bindings made here are disposed on deactivation and remade on the next activation,
            // so the page view is logged again each time.
            this.WhenActivated(
               disposable =>
               {
                   analyticsService.TrackPageView(AnalyticsConstants.EulaPage.PageName);
                   this.OneWayBind(ViewModel, vm => vm.EulaTitle, v => v.Title)
                        .DisposeWith(disposable);

                  // The converter turns the content into a web view source; the null argument
                  // passes no converter hint.
                  this.OneWayBind(ViewModel, vm => vm.EulaContent, v => v.EULAWebView.Source,
                           null, new HtmlBindingTypeConverter())
                        .DisposeWith(disposable);

               });
        }
    }
}
