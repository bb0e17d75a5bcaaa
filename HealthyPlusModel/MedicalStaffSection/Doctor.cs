/*
 * A clinic's doctor; IsActive and ShowToPatient are what the doctor search switches filter on.
 */
namespace HealthyPlusModel.MedicalStaffSection;

public class Doctor
{
    public int DoctorId { get; set; }
    public int ClinicId { get; set; }
    public string? Name { get; set; }
    public bool IsActive { get; set; }
    public bool ShowToPatient { get; set; }
}
