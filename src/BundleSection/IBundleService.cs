/*
 * Contract for searching bundles in a clinic for a patient user, on top of the shared base service
 * members.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.BundleSection;
using System.Threading.Tasks;

namespace PatientUserService.BundleSection;

public interface IBundleService : IBaseService
{
    Task<SearchResponseViewModel?> Search(BundleSearchModel model, int clinicId, string patientUserId);
}
