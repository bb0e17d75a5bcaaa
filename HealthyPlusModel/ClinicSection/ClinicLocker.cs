/*
 * A clinic locker, tied to one branch, that money transactions move money into or out of.
 */
namespace HealthyPlusModel.ClinicSection;

public class ClinicLocker
{
    public int ClinicLockerId { get; set; }
    public int ClinicId { get; set; }
    public int Code { get; set; }
    public string? Name { get; set; }
    public int ClinicBranchId { get; set; }
    public bool AvailableToPatient { get; set; }
    public bool IsDeleted { get; set; }
}
