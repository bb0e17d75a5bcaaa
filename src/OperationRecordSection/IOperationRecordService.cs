/*
 * Contract for searching operation records in a clinic for a patient user, plus the shared base
 * service members.
 */
using HealthyPlusCore.Models;
using PatientModel.OperationRecordSection;
using System.Threading.Tasks;

namespace PatientUserService.OperationRecordSection;

public interface IOperationRecordService : IBaseService
{
    Task<SearchResponseViewModel?> Search(OperationRecordSearchModel model, int clinicId, string patientUserId);
}
