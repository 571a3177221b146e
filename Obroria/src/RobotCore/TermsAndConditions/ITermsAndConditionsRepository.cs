using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.TermsAndConditions
{
    /// <summary>
    /// The terms already fetched, by country and language.
    /// </summary>
    public interface ITermsAndConditionsRepository
    {
        bool HasTermsAndConditions(string country, string language);

        /// <summary>
        /// The held terms, fetched first when they are not held yet.
        /// </summary>
        Task<TermsAndConditionsRecord> GetTermsAndConditions(string country, string language);

        void Save(string country, string language, TermsAndConditionsRecord termsAndConditions);
    }
}
