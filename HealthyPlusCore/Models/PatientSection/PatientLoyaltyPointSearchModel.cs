/*
 * Paging plus optional FromDate and ToDate bounds.
 */
namespace HealthyPlusCore.Models.PatientSection;

public class PatientLoyaltyPointSearchModel : BaseSearchModel
{
    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }
}
