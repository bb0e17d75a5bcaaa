/*
 * Picks the patient and an optional inclusive date range for the money package list.
 */
namespace HealthyPlusCore.Models.PatientSection.PatientBundleSection;

public class PatientMoneyPackageSearchModel : BaseSearchModel
{
    public int PatientId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
}
