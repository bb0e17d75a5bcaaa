/*
 * Loyalty settings that a clinic stores as JSON in a ClinicConfiguration row.
 */
namespace HealthyPlusCore.Models.ClinicSection.ClinicConfig;

public class LoyaltyConfig
{
    public bool EnableLoyalty { get; set; }
    public int? RedemptionClinicLockerId { get; set; }
    public float PointsPerEGPToRedeem { get; set; }
}
