/*
 * Handles the patient login account for a clinic: sign-up by mobile number, password checks, the
 * login profile, refresh tokens, password changes and the profile photo. The clinic comes from the
 * user interface service or from the caller, and each lookup is limited to that clinic. Login and
 * refresh both check the clinic's patient config flag EnableLogin. Refresh tokens are stored rows.
 * A token is deleted when it is used or revoked, and all of a user's tokens are deleted when the
 * password changes.
 */
using AutoMapper;
using Chronicle;
using Chronicle.Services;
using HealthyPlusCommonHelper;
using HealthyPlusCommonHelper.PatientSection;
using HealthyPlusCore.Helpers;
using HealthyPlusCore.Models.Security;
using HealthyPlusModel;
using HealthyPlusModel.PatientSection;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using PatientModel.PatientSection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PatientUserService.PatientSection
{
    public class PatientUserService : BaseService, IPatientUserService
    {
        #region fields
        IUserInterfaceService _userInterfaceService;
        private readonly IConfiguration _configuration;
        #endregion fields

        public PatientUserService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper, IUserInterfaceService userInterfaceService, IConfiguration configuration, IMessageHelper messageHelper, IPatientCommonHelper patientCommonHelper, IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor) : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
            _userInterfaceService = userInterfaceService;
            _configuration = configuration;
        }

        public async Task<bool> RegisterByMobile(RegisterByMobileModel model)
        {
            try
            {
                var clinicId = await _userInterfaceService.Get();
                await ClinicConfig<HealthyPlusCore.Models.ClinicSection.ClinicConfig.PatientConfig>(clinicId, HealthyPlusCore.Enums.ClinicConfigTypeEnum.PatientConfig);
                // A mobile number matches whether it is stored as given or with a "+2" prefix, in
                // either mobile field. An existing patient record is reused, and only a new
                // account is linked to it.
                var patient = await db.Patients.FirstOrDefaultAsync(p => p.ClinicId == clinicId && (p.Mobile == "+2" + model.Mobile || p.Mobile2 == "+2" + model.Mobile || p.Mobile == model.Mobile || p.Mobile2 == model.Mobile));
                // New patient codes go one above the highest code in the clinic. A clinic with no
                // patients gives 0, so the first code is 1. If the highest code is 41, the next is
                // 42.
                int maxCode = db.Patients.Where(p => p.ClinicId == clinicId).Max(p => (int?)p.Code) ?? 0;
                // The creator id is copied from the clinic's newest patient, meaning the one with
                // the highest PatientId. It is the type's default if the clinic has none.
                var createdId = await db.Patients.Where(p => p.ClinicId == clinicId).OrderByDescending(p => p.PatientId).Select(p => p.CreatedId).FirstOrDefaultAsync();
                if (patient == null)
                {
                    patient = new Patient { FirstName = model.FirstName, FourthName = model.LastName, GenderId = model.Gender, Birthdate = Convert.ToDateTime(model.BirthDate), Mobile = model.Mobile, Code = maxCode + 1, ClinicId = clinicId, CreatedId = createdId, CreatedDate = DateTime.Now, FullName = model.FirstName + " " + model.LastName, SearchName = model.Mobile };
                    await db.Patients.AddAsync(patient);
                    // The patient is saved at once so the database assigns PatientId. The account
                    // lookup and the new account below both depend on it.
                    await db.SaveChangesAsync();
                }
                var user = await db.PatientUsers.FirstOrDefaultAsync(s => s.PatientId == patient.PatientId);
                // If an account already exists it is taken back. The user name and password are
                // replaced and a soft delete is undone, rather than a second account being made.
                if (user != null)
                {
                    user.UserName = model.Mobile;
                    user.PasswordHash = IdentityHelper.HashPassword(model.Password);
                    user.ModifiedDate = DateTime.UtcNow;
                    user.IsDeleted = false;
                }
                else
                {
                    user = new PatientUser
                    {
                        UserName = model.Mobile,
                        Email = patient.Email,
                        RegisterDate = DateTime.UtcNow,
                        CreatedDate = DateTime.UtcNow,
                        CreatedId = createdId,
                        PasswordHash = IdentityHelper.HashPassword(model.Password),
                        ClinicId = clinicId,
                        NormalizedUserName = model.Mobile.ToUpper(),
                        NormalizedEmail = patient.Email?.ToUpper(),
                        PatientId = patient.PatientId,
                        EmailConfirmed = false,
                        PhoneNumberConfirmed = false,
                        IsDeleted = false,
                        TwoFactorEnabled = false,
                        LockoutEnabled = false,
                        AccessFailedCount = 0,
                    };
                    await db.PatientUsers.AddAsync(user);
                }
                // One save covers either the updated account or the new one. Any failure on the
                // way, including a bad BirthDate in the conversion, is caught below and returns
                // false.
                await db.SaveChangesAsync();
                return true;
            }
            catch (Exception ex)
            {
                await LogError(ex, model.Mobile);
                return false;
            }
        }

        public async Task<IsValidUserModel> IsValidUser(string username, string password)
        {
            // MasterKey must be present in configuration before any lookup is done. If it is
            // missing, this throws instead of returning an invalid result.
            if (_configuration["MasterKey"] == null)
            {
                throw new InvalidOperationException("Master key is not configurad");
            }
            var clinicId = await _userInterfaceService.Get();
            IsValidUserModel validUser = new IsValidUserModel();
            // The login name can be the user name, the email, or the user name with a "+2" prefix,
            // within the current clinic. If no account matches, this throws instead of returning
            // an invalid model.
            var user = await db.PatientUsers.Where(s => (s.UserName == username || s.Email == username || s.UserName == "+2" + username) && s.ClinicId == clinicId).FirstOrDefaultAsync() ?? throw new Exception("Patient User Not Found");
            var config = await ClinicConfig<HealthyPlusCore.Models.ClinicSection.ClinicConfig.PatientConfig>(user.ClinicId, HealthyPlusCore.Enums.ClinicConfigTypeEnum.PatientConfig);
            // If the clinic has login turned off, the model comes back with IsValidUser still
            // false, and the password is never checked.
            if (!config.EnableLogin)
            {
                return validUser;
            }
            // A deleted account, or one with no stored hash, fails the same way as a wrong
            // password.
            if (user != null && !user.IsDeleted && !String.IsNullOrEmpty(user.PasswordHash) && IdentityHelper.VerifyHashedPassword(user.PasswordHash, password))
            {
                validUser.IsValidUser = true;
                validUser.UserId = user.Id;
                validUser.User = await GetLoginProfile(user);
                validUser.ClinicId = user.ClinicId;
            }
            return validUser;
        }

        public async Task<PatientViewModel> GetLoginProfile(PatientUser user)
        {
            var patient = await db.Patients.FirstOrDefaultAsync(s => s.PatientId == user.PatientId) ?? throw new Exception("Patient Not Found");
            // Mapped fields from the patient record come first. The email, confirmation flag and
            // user name are then taken from the login account.
            PatientViewModel patientViewModel = Mapper.Map<PatientViewModel>(patient);
            patientViewModel.Email = user.Email;
            patientViewModel.EmailConfirmed = user.EmailConfirmed;
            patientViewModel.UserName = user.UserName;
            patientViewModel.Mobile = patient.Mobile;
            return patientViewModel;
        }

        public async Task<int> SaveRefreshToken(PatientRefreshToken refresh)
        {
            await db.PatientRefreshTokens.AddAsync(refresh);
            return await db.SaveChangesAsync();
        }

        public async Task<GetRefreshTokenModel> GetRefreshToken(string token)
        {

            // check arguments
            if (string.IsNullOrWhiteSpace(token))
            {
                return null;
            }
            // Expired tokens do not match. SingleOrDefaultAsync throws if the same token string is
            // stored twice.
            PatientRefreshToken? refreshToken = await db.PatientRefreshTokens.SingleOrDefaultAsync(t => t.Token == token && t.ExpiresUtc > DateTime.UtcNow);
            PatientUser? patient = null;
            if (refreshToken != null)
            {
                patient = await db.PatientUsers.FirstOrDefaultAsync(s => s.Id == refreshToken.PatientId) ?? throw new Exception("Patient User Not Found");
                var config = await ClinicConfig<HealthyPlusCore.Models.ClinicSection.ClinicConfig.PatientConfig>(patient.ClinicId, HealthyPlusCore.Enums.ClinicConfigTypeEnum.PatientConfig);
                // If login is turned off or the account is deleted, the result is null and the
                // token is kept.
                if (!config.EnableLogin || patient.IsDeleted)
                {
                    return null;
                }
                // A valid token is deleted as soon as it is read, so each refresh token works
                // once. A token that is unknown or expired instead gives a model whose two fields
                // are both null.
                db.PatientRefreshTokens.Remove(refreshToken);
                await db.SaveChangesAsync();
            }
            return new GetRefreshTokenModel { RefreshToken = refreshToken, PatientUser = patient };
        }

        public async Task<int> RemoveRefreshToken(string token)
        {

            // check arguments
            if (string.IsNullOrWhiteSpace(token))
            {
                return 0;
            }
            PatientRefreshToken? refresh = await db.PatientRefreshTokens.SingleOrDefaultAsync(t => t.Token == token);
            if (refresh != null)
            {
                db.PatientRefreshTokens.Remove(refresh);
            }
            // This returns the number of rows saved, which is 0 when no token matched.
            return await db.SaveChangesAsync();
        }

        public async Task<int> ChangePassword(ChangePassword model, int clinicId, string userId)
        {
            var user = await db.PatientUsers.FirstOrDefaultAsync(s => s.Id == userId && s.ClinicId == clinicId);
            // -1 means the account is missing or a password is empty. -2 means the old password
            // did not match. Any other value is the count of rows saved.
            if (user == null || String.IsNullOrEmpty(model.OldPassword) || string.IsNullOrEmpty(user.PasswordHash) || String.IsNullOrEmpty(model.NewPassword))
            {
                return -1;
            }
            if (IdentityHelper.VerifyHashedPassword(user.PasswordHash, model.OldPassword))
            {
                user.PasswordHash = IdentityHelper.HashPassword(model.NewPassword);
                // Every refresh token of the account is deleted along with the password change,
                // which signs out other sessions. With three tokens, the password row plus three
                // deletions returns 4.
                var tokens = await db.PatientRefreshTokens.Where(s => s.PatientId == userId).ToListAsync();
                db.PatientRefreshTokens.RemoveRange(tokens);
                return await db.SaveChangesAsync();
            }

            return -2;
        }

        public async Task<bool> UpdatePhoto(UpdateUserPhotoModel model, int clinicId, string userId)
        {
            try
            {
                var user = await db.PatientUsers.FirstOrDefaultAsync(s => s.Id == userId && s.ClinicId == clinicId) ?? throw new Exception("Patient User Not Found");
                // The base64 text is stored as given, with no decoding or size check here.
                user.Photo = model.PhotoBase64;
                await db.SaveChangesAsync();
                return true;
            }
            catch (Exception ex)
            {
                await LogError(ex, model);
                return false;
            }
        }
    }
}
