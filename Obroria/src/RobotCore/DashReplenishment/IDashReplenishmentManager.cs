using System.Threading.Tasks;
namespace Obroria.RobotCore.DashReplenishment
{
    public interface IDashReplenishmentManager
    {
        /// <summary>
        /// All three open pages from a model number alone, without a thing id.
        /// </summary>
        void OpenSettings(string modelNumber);
        void OpenDartManagementPage(string modelNumber);
        void OpenInventoryManagementPage(string modelNumber);

        /// <summary>
        /// Prepares the replenishment service for use; runs before the first set up.
        /// </summary>
        Task SetupAsync();
    }
}
