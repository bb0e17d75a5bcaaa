/*
 * A clinic's treatment, with its cost as a float, two flags and an optional category that search
 * results carry along with it.
 */
namespace HealthyPlusModel.OperationSection;

/// <summary>
/// A treatment that the clinic offers.
/// </summary>
public class Operation
{
    public int OperationId { get; set; }
    public int ClinicId { get; set; }
    public string? Name { get; set; }
    public float Cost { get; set; }
    public bool ShowToPatient { get; set; }
    public bool IsActive { get; set; }
    public int? OperationCategoryId { get; set; }
    public OperationCategory? OperationCategory { get; set; }
}
