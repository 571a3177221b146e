/*
 * Declares the cloud calls for the signed-in user: reading the contact profile and user data,
 * deleting the data, and updating card, contact, language and notification preferences.
 * UserService uses the reads and the contact and language updates, and caches the results through
 * IUserCacheRepository.
 */
using Obroria.Internationalization;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Ui.Models;
using StructuredLogging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Obroria.Ui.Account;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Internationalization;

namespace Obroria.RobotCore.User
{
    public interface IUserApiRepository
    {
        Task<ContactProfile> GetUserContactProfile();
        Task<UserData> GetUserData();
        Task<bool> DeleteUserData();
        Task<bool> UpdateProductCardPreference(Dictionary<ProductFamily, CardPreference> newPreference);
        Task<bool> UpdateContactProfile(ContactProfile profile);
        Task<bool> UpdateLanguagePreference(SupportedLanguage language, CancellationToken cancellationToken);
        Task<bool> UpdateNotificationPreference(NotificationPreferences notificationPreferences, CancellationToken cancellationToken);
    }
}
