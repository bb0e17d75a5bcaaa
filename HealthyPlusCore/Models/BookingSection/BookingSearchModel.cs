/*
 * Filters for booking Search; the patient matches by PatientId or by any phone in
 * PatientPhoneList.
 */
namespace HealthyPlusCore.Models.BookingSection;

public class BookingSearchModel : BaseSearchModel
{
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public int? PatientId { get; set; }
    public List<string>? PatientPhoneList { get; set; }
    public List<int>? ClinicBranchList { get; set; }
}
