/*
 * The local store that UserService reads before calling the cloud and writes afterwards; each save
 * and the removal report success as a bool.
 */
using Obroria.Ui.Models;

namespace Obroria.RobotCore.User
{
    public interface IUserCacheRepository
    {
        UserData GetUserData();
        ContactProfile GetContactProfile();
        UserExperiencePopupData GetUserExperiencePopupData();
        bool SaveUserExperiencePopupData(UserExperiencePopupData userExpPopupData);
        bool SaveUserData(UserData data);
        bool SaveContactProfile(ContactProfile profile);
        bool RemoveAllUserInformation();
    }
}
