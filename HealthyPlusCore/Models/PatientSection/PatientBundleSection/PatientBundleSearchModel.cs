/*
 * Picks whose bundles to list, plus the paging from BaseSearchModel.
 */
namespace HealthyPlusCore.Models.PatientSection.PatientBundleSection;

public class PatientBundleSearchModel : BaseSearchModel
{
    public int PatientId { get; set; }
}
