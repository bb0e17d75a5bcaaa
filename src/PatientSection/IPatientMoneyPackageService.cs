/*
 * Declares searching, reading, inserting, editing and deleting of patient money packages. Each
 * operation takes a clinic id and a patient user id along with its own arguments, and the
 * interface also inherits IBaseService.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;
using PatientModel.PatientPackageSection;

namespace PatientUserService.PatientSection
{
    public interface IPatientMoneyPackageService : IBaseService
    {
        Task<SearchResponseViewModel> Search(PatientMoneyPackageSearchModel model , int clinicId , string patientUserId);
        Task<PatientMoneyPackageViewModel> GetById(int patientMoneyPackageId , int clinicId , string patientUserId);
        /// <summary>
        /// Edit and Insert return the same view model type they accept, so callers get a package
        /// object back.
        /// </summary>
        Task<PatientMoneyPackageViewModel> Edit(PatientMoneyPackageViewModel model , int clinicId , string patientUserId);
        /// <summary>
        /// Delete reports its outcome only as a bool.
        /// </summary>
        Task<bool> Delete(int id , int clinicId , string patientUserId);
        Task<PatientMoneyPackageViewModel> Insert(PatientMoneyPackageViewModel model , int clinicId , string patientUserId);
    }
}
