/*
 * Bundle search filters; a null or empty field turns its filter off.
 */
namespace HealthyPlusCore.Models.BundleSection;

public class BundleSearchModel : BaseSearchModel
{
    public string? Name { get; set; }
    public bool? ShowToPatient { get; set; }
    public bool? IsActive { get; set; }
}
