using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;

namespace HealthyPlusCommonHelper.PatientSection;

public interface IPatientBundleCommonHelper
{
    /// <summary>
    /// The patient's bundles at the clinic, paged. The patient side passes false for isClinicUser.
    /// </summary>
    Task<SearchResponseViewModel> Search(PatientBundleSearchModel model, int clinicId, bool isClinicUser);
}
