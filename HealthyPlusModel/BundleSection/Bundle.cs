/*
 * A bundle that a clinic offers, with a price and flags for patient visibility and activity.
 */
namespace HealthyPlusModel.BundleSection;

public class Bundle
{
    public int BundleId { get; set; }
    public int ClinicId { get; set; }
    public string? Name { get; set; }
    public float Price { get; set; }
    public bool ShowToPatient { get; set; }
    public bool IsActive { get; set; }
}
