namespace HealthyPlusModel.MedicalStaffSection;

/// <summary>
/// How many minutes a doctor takes for one treatment.
/// </summary>
public class DoctorOperationTime
{
    public int DoctorOperationTimeId { get; set; }
    public int ClinicId { get; set; }
    public int DoctorId { get; set; }
    public int OperationId { get; set; }
    public int Minutes { get; set; }
}
