namespace HealthyPlusModel.MedicalStaffSection;

/// <summary>
/// The hours a doctor works at a branch on one day of the week.
/// </summary>
public class DoctorWorkingTime
{
    public int DoctorWorkingTimeId { get; set; }
    public int ClinicId { get; set; }
    public int DoctorId { get; set; }
    public int ClinicBranchId { get; set; }
    public DayOfWeek DayOfWeek { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
}
