/*
 * A request to turn a number of loyalty points into money at a branch on a date.
 */
namespace PatientModel.LoyaltySection;

public class RedeemLoyaltyViewModel
{
    public int PointsToRedeem { get; set; }
    public int ClinicBranchId { get; set; }
    public DateTime TransactionDate { get; set; }
    public string? Notes { get; set; }
}
