/*
 * A change to a patient's loyalty points at a clinic branch: points added in PointsIn or removed
 * in PointsOut, with a type, notes and optional receipt ids.
 */
using HealthyPlusCore.Enums.Table;

namespace HealthyPlusModel.LoyaltySection;

public class PatientLoyaltyPointTransaction
{
    public int PatientLoyaltyPointTransactionId { get; set; }
    public int ClinicId { get; set; }
    public int PatientId { get; set; }
    public int ClinicBranchId { get; set; }
    public LoyaltyPointTransactionTypeEnum TransactionTypeId { get; set; }
    public int PointsIn { get; set; }
    public int PointsOut { get; set; }
    public DateTime TransactionDate { get; set; }
    public string? Notes { get; set; }
    public int? OperationRecordReceiptId { get; set; }
    public int? SalesBillReceiptId { get; set; }
    public string? CreatedId { get; set; }
    public DateTime CreatedDate { get; set; }
}
