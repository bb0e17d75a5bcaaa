/*
 * Patient settings that a clinic keeps as JSON in a ClinicConfiguration row.
 */
namespace HealthyPlusCore.Models.ClinicSection.ClinicConfig;

public class PatientConfig
{
    public bool EnableLogin { get; set; }
}
