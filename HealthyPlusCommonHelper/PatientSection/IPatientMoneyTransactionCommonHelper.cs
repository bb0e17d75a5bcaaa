using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection;

namespace HealthyPlusCommonHelper.PatientSection;

public interface IPatientMoneyTransactionCommonHelper
{
    /// <summary>
    /// The patient's money transactions at the clinic, paged. The patient side passes false for
    /// isClinicUser.
    /// </summary>
    Task<SearchResponseViewModel> Search(PatientMoneyTransactionSearchModel model, int clinicId, bool isClinicUser);
}
