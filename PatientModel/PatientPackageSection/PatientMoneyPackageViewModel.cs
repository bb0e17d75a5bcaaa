/*
 * The request and reply shape of a money package, mapped both ways to the stored package; the id
 * is nullable, and the tests' insert request leaves it out.
 */
namespace PatientModel.PatientPackageSection;

public class PatientMoneyPackageViewModel
{
    public int? PatientMoneyPackageId { get; set; }
    public DateTime TransactionDate { get; set; }
    public int ClinicBranchId { get; set; }
    public float PayVisa { get; set; }
    public float PayCash { get; set; }
    public int? VisaLockerId { get; set; }
    public string? Notes { get; set; }
    public bool IsRedemption { get; set; }
    public float PayRedemption { get; set; }
    public int RedemptionPoints { get; set; }
}
