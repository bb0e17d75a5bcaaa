/*
 * Treatment-record search filters added to the shared search base: doctor, lists of treatments and
 * categories, notes, a date range, code and branch, each of which may be left out.
 */
using HealthyPlusCore.Models;

namespace PatientModel.OperationRecordSection;

public class OperationRecordSearchModel : BaseSearchModel
{
    public int? DoctorId { get; set; }
    public List<int>? OperationList { get; set; }
    public List<int>? OperationCategoryList { get; set; }
    public string? Notes { get; set; }
    public DateTime? OperationDateFrom { get; set; }
    public DateTime? OperationDateTo { get; set; }
    public int? Code { get; set; }
    public int? ClinicBranchId { get; set; }
}
