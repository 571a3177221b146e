/*
 * Declares the user service: reads that may come from the cache, updates sent to the cloud,
 * observables carrying the latest user data and profile, the units setting and the feedback popup
 * checks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Obroria.RobotCore.Internationalization;
using Obroria.Ui.Models;
using Obroria.Utils;

namespace Obroria.RobotCore.User
{
    /// <summary>
    /// The signed-in user's data, contact profile and preferences, from the local cache or the cloud.
    /// </summary>
    public interface IUserService
    {
        IObservable<UserData> UserDataObservable { get; }
        IObservable<ContactProfile> ContactProfileObservable { get; }
        UnitsOfMeasure UnitsOfMeasure { get; set; }

        /// <summary>
        /// With useCache false, the cache is skipped and the cloud is asked directly.
        /// </summary>
        Task<UserData> UserData(bool useCache = true);
        Task<ContactProfile> ContactProfile(bool useCache = true);
        Task<string> GetUserRegion();
        Task<bool> UpdateContactProfile(ContactProfile profile);
        Task<bool> UpdateLanguagePreference(SupportedLanguage language, CancellationToken cancellationToken);
        Task<bool> SaveUserFeedback(string feedback, string logLink);
        UserExperiencePopupData GetUserExperiencePopupData();
        void UpdateUserExperienceEarliestPairDate(DateTimeOffset pairDate);
        /// <summary>
        /// In UserService a true result also records the showing, so this is not a pure query.
        /// </summary>
        bool CanDisplayUserExperiencePopup();
        bool RemoveAllUserInformation();
    }
}
