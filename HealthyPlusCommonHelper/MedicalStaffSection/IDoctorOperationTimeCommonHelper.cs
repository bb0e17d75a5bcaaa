namespace HealthyPlusCommonHelper.MedicalStaffSection;

public interface IDoctorOperationTimeCommonHelper
{
    /// <summary>
    /// Minutes that the doctor takes for the treatment, 0 when none is set.
    /// </summary>
    Task<int> CalculateDoctorOperationTime(int operationId, int doctorId, int clinicId);
}
