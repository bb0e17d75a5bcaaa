/*
 * One movement of money through a clinic locker, with its reason, branch, amounts, and who created
 * it and last changed it.
 */
using HealthyPlusCore.Enums;
using HealthyPlusCore.Enums.Table;

namespace HealthyPlusModel.ClinicSection;

/// <summary>
/// Money into (In) or out of (Out) one of the clinic's lockers.
/// </summary>
public class ClinicMoneyTransaction
{
    public int ClinicMoneyTransactionId { get; set; }
    public int ClinicId { get; set; }
    public int Code { get; set; }
    public ClinicMoneyTransactionTypeEnum TransactionTypeId { get; set; }
    public DateTime TransactionDate { get; set; }
    public int ClinicBranchId { get; set; }
    public int ClinicLockerId { get; set; }
    /// <summary>
    /// In and Out are separate columns, so the net effect on the locker is In minus Out.
    /// </summary>
    public float In { get; set; }
    public float Out { get; set; }
    public string? CreatedId { get; set; }
    public DateTime CreatedDate { get; set; }
    public UserTypeEnum CreatedByType { get; set; }
    /// <summary>
    /// Nullable, unlike the Created fields, so a row can have no modification details.
    /// </summary>
    public string? ModifiedId { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public UserTypeEnum? ModifiedByType { get; set; }
}
