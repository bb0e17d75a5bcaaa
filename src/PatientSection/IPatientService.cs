/*
 * Declares one patient summary lookup, returned untyped as object.
 */
namespace PatientUserService.PatientSection
{
    public interface IPatientService : IBaseService
    {
        Task<object> PatientSummary(int patientId, int clinicId, string patientUserId);
    }
}
