using HealthyPlusCore.Enums;

namespace HealthyPlusModel.ClinicSection;

/// <summary>
/// One setting of a clinic: Value holds the JSON of the config class that Type names.
/// </summary>
public class ClinicConfiguration
{
    public int ClinicConfigurationId { get; set; }
    public int ClinicId { get; set; }
    public ClinicConfigTypeEnum Type { get; set; }
    public string Value { get; set; } = "";
}
