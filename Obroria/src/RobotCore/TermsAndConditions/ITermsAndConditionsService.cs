using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.TermsAndConditions
{
    public interface ITermsAndConditionsService
    {
        /// <summary>
        /// The current terms for the country and language, or null when the cloud has none.
        /// </summary>
        Task<TermsAndConditionsRecord> GetTermsAndConditions(string country, string language);

        /// <summary>
        /// As above, and keeps the result in the repository.
        /// </summary>
        Task<TermsAndConditionsRecord> GetTermsAndConditions(string country, string language, ITermsAndConditionsRepository repository);

        Task<bool> AcceptTermsAndConditions(string termsAndConditionsId);
    }
}
