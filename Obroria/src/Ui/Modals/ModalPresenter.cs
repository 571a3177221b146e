/*
 * Shows a multi-option modal and returns its answer. It builds the view model and page from the
 * options, records a page view under the modal key, and pushes the page on the main thread. It
 * then waits for the view model's Completion and removes the page on the main thread.
 */
using System.Threading.Tasks;
using Obroria.Internationalization;
using Obroria.RobotCore;
using Obroria.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Obroria.Ui.Modals
{
    /// <summary>
    /// Shows a MultiOptionModal on the popup stack and waits for its answer.
    /// </summary>
    public class ModalPresenter : IModalPresenter
    {
        readonly IStringProvider _stringProvider;
        readonly IAnalyticsService _analyticsService;

        public ModalPresenter(IStringProvider stringProvider, IAnalyticsService analyticsService)
        {
            _stringProvider = stringProvider;
            _analyticsService = analyticsService;
        }

        public async Task<int?> PresentMultiOptionModal(ModalOptions options)
        {
            var viewModel = new MultiOptionModalViewModel(options, _stringProvider);
            var modal = new MultiOptionModal(viewModel);
            _analyticsService.TrackPageView(options.ModalKey);

            // Popup pushes and removals touch the UI, so both are marshalled to the main thread.
            await Device.InvokeOnMainThreadAsync(() => PopupNavigation.Instance.PushAsync(modal));
            // The page is removed only after Completion finishes, so if it never completes the
            // modal stays up and this call never returns.
            var result = await viewModel.Completion;
            await Device.InvokeOnMainThreadAsync(() => PopupNavigation.Instance.RemovePageAsync(modal));
            return result;
        }
    }
}
