/*
 * Picks the patient and an optional inclusive date range for the money transaction list.
 */
namespace HealthyPlusCore.Models.PatientSection;

public class PatientMoneyTransactionSearchModel : BaseSearchModel
{
    public int PatientId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
}
