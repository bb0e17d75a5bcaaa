namespace HealthyPlusModel.PatientSection;

/// <summary>
/// The patient's money in and out at the clinic, written by the clinic side.
/// </summary>
public class PatientMoneyTransaction
{
    public int PatientMoneyTransactionId { get; set; }
    public int ClinicId { get; set; }
    public int PatientId { get; set; }
    public DateTime TransactionDate { get; set; }
    public float In { get; set; }
    public float Out { get; set; }
    public string? Notes { get; set; }
}
