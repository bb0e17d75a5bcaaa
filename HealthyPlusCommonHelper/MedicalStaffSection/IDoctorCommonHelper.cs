/*
 * Contract for paged doctor searches in one clinic, optionally limited to active or
 * patient-visible doctors.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.MedicalStaffSection;

namespace HealthyPlusCommonHelper.MedicalStaffSection;

public interface IDoctorCommonHelper
{
    Task<SearchResponseViewModel> Search(DoctorSearchModel model, int clinicId, bool onlyActive, bool onlyShownToPatient);
}
