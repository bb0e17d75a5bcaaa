using Microsoft.AspNetCore.Identity;

namespace HealthyPlusModel.PatientSection;

/// <summary>
/// A patient's sign-in account; the user name is the mobile number it registered with.
/// </summary>
public class PatientUser : IdentityUser
{
    public int PatientId { get; set; }
    public Patient? Patient { get; set; }
    public int ClinicId { get; set; }
    public DateTime RegisterDate { get; set; }
    public DateTime CreatedDate { get; set; }
    public string? CreatedId { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public bool IsDeleted { get; set; }
    public string? Photo { get; set; }
}
