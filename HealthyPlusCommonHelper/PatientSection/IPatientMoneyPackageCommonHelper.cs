using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;

namespace HealthyPlusCommonHelper.PatientSection;

public interface IPatientMoneyPackageCommonHelper
{
    /// <summary>
    /// The patient's money packages at the clinic, paged. The patient side passes false for
    /// isClinicUser.
    /// </summary>
    Task<SearchResponseViewModel> Search(PatientMoneyPackageSearchModel model, int clinicId, bool isClinicUser);
}
