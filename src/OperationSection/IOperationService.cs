/*
 * Contract for searching operations in a clinic for a patient user, plus the shared base service
 * members.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.OperationSection;
using System.Threading.Tasks;

namespace PatientUserService.OperationSection;

public interface IOperationService : IBaseService
{
    Task<SearchResponseViewModel?> Search(OperationSearchModel model, int clinicId, string patientUserId);
}
