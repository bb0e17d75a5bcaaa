/*
 * Money a patient pays into the clinic, split into cash, card and loyalty-redemption amounts. The
 * card part and the redemption part each name a locker and the clinic money transaction posted for
 * them; the tests find a top-up's payment id in VisaClinicMoneyTransactionId. The created and
 * modified fields record who made the change, when, and as which user type.
 */
using HealthyPlusCore.Enums;

namespace HealthyPlusModel.PatientSection.PatientPackageSection;

public class PatientMoneyPackage
{
    public int PatientMoneyPackageId { get; set; }
    public int ClinicId { get; set; }
    public int Code { get; set; }
    public int PatientId { get; set; }
    public int ClinicBranchId { get; set; }
    public DateTime TransactionDate { get; set; }
    public string? Notes { get; set; }
    public float PayCash { get; set; }
    public float PayVisa { get; set; }
    public int? VisaLockerId { get; set; }
    public int? VisaClinicMoneyTransactionId { get; set; }
    public bool IsRedemption { get; set; }
    public float PayRedemption { get; set; }
    public int RedemptionPoints { get; set; }
    public int? RedemptionLockerId { get; set; }
    public int? RedemptionClinicMoneyTransactionId { get; set; }
    public string? CreatedId { get; set; }
    public DateTime CreatedDate { get; set; }
    public UserTypeEnum CreatedByType { get; set; }
    public string? ModifiedId { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public UserTypeEnum? ModifiedByType { get; set; }
}
