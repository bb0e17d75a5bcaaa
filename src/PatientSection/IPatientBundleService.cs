/*
 * Contract for searching patient bundles in a clinic for a patient user, plus the shared base
 * service members.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;
using System.Threading.Tasks;

namespace PatientUserService.PatientSection;

public interface IPatientBundleService : IBaseService
{
    Task<SearchResponseViewModel?> Search(PatientBundleSearchModel model, int clinicId, string patientUserId);
}
