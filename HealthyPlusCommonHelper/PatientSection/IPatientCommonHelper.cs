using HealthyPlusCore.Models.PatientSection;

namespace HealthyPlusCommonHelper.PatientSection;

public interface IPatientCommonHelper
{
    /// <summary>
    /// For Financial: the patient's money in, out and balance at the clinic.
    /// </summary>
    Task<object> PatientSummary(PatientSummarySearchModel model, int clinicId);
}
