/*
 * Declares one search over patient money transactions, taking the criteria plus clinic and patient
 * user ids.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection;

namespace PatientUserService.PatientSection
{
    public interface IPatientMoneyTransactionService : IBaseService
    {
        Task<SearchResponseViewModel> Search(PatientMoneyTransactionSearchModel model , int clinicId , string patientUserId);
    }
}
