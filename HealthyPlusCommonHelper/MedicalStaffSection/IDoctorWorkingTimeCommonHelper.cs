namespace HealthyPlusCommonHelper.MedicalStaffSection;

public interface IDoctorWorkingTimeCommonHelper
{
    /// <summary>
    /// The start and end of the doctor's work at the branch on that date's weekday, or null when
    /// the doctor doesn't work it.
    /// </summary>
    Task<(TimeSpan StartTime, TimeSpan EndTime)?> GetWorkingHoursForDate(int clinicId, int doctorId, int clinicBranchId, DateTime date);
}
