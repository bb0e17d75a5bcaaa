/*
 * Declares patient account operations covering mobile registration, credential checks,
 * refresh-token storage, password and photo changes, and building a login profile. Unlike the
 * sibling services it does not extend IBaseService.
 */
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;
using HealthyPlusCore.Models.Security;
using HealthyPlusModel.PatientSection;
using PatientModel.PatientSection;

namespace PatientUserService.PatientSection
{
    public interface IPatientUserService
    {
        Task<bool> RegisterByMobile(RegisterByMobileModel model);
        Task<IsValidUserModel> IsValidUser(string username, string password);
        /// <summary>
        /// Saving and removing a refresh token return an int rather than a bool.
        /// </summary>
        Task<int> SaveRefreshToken(PatientRefreshToken refresh);
        Task<GetRefreshTokenModel> GetRefreshToken(string token);
        Task<int> RemoveRefreshToken(string token);
        /// <summary>
        /// ChangePassword and UpdatePhoto are the only members here that take a clinic id.
        /// </summary>
        Task<int> ChangePassword(ChangePassword model, int clinicId, string userId);
        Task<bool> UpdatePhoto(UpdateUserPhotoModel model, int clinicId, string userId);
        /// <summary>
        /// Takes a PatientUser rather than ids, so the caller must already hold the user.
        /// </summary>
        Task<PatientViewModel> GetLoginProfile(PatientUser user);
    }
}
