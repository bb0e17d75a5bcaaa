/*
 * A clinic's branch, with a Code and a deletion flag.
 */
namespace HealthyPlusModel.ClinicSection;

public class ClinicBranch
{
    public int ClinicBranchId { get; set; }
    public int ClinicId { get; set; }
    public int Code { get; set; }
    public string? Name { get; set; }
    public bool IsDeleted { get; set; }
}
