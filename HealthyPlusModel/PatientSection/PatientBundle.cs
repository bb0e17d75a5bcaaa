/*
 * Links one patient to one bundle bought on a date; Bundle stays null until it is set or loaded.
 */
using HealthyPlusModel.BundleSection;

namespace HealthyPlusModel.PatientSection;

public class PatientBundle
{
    public int PatientBundleId { get; set; }
    public int ClinicId { get; set; }
    public int PatientId { get; set; }
    public int BundleId { get; set; }
    public Bundle Bundle { get; set; } = null!;
    public DateTime TransactionDate { get; set; }
}
