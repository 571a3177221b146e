using System.Threading.Tasks;

namespace Obroria.Utils
{
    public interface IAppReviewService
    {
        Task RequestReview();
    }

    /// <summary>
    /// Asks the user for a review by opening the app's page in the store.
    /// </summary>
    public class AppReviewService : IAppReviewService
    {
        private readonly IXamarinFormsDevice _device;

        public AppReviewService(IXamarinFormsDevice device)
        {
            _device = device;
        }

        public Task RequestReview()
            => _device.LaunchUri("market://details?id=" + Xamarin.Essentials.AppInfo.PackageName);
    }
}
