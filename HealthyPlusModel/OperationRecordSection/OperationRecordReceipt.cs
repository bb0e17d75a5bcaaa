namespace HealthyPlusModel.OperationRecordSection;

/// <summary>
/// A payment of a treatment, which may be paid from a money package.
/// </summary>
public class OperationRecordReceipt
{
    public int OperationRecordReceiptId { get; set; }
    public int ClinicId { get; set; }
    public int? PatientMoneyPackageId { get; set; }
}
