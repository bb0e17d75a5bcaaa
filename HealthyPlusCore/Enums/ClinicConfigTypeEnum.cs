/*
 * Kinds of clinic settings, named by ClinicConfiguration.Type and read by ClinicConfig.
 */
namespace HealthyPlusCore.Enums;

public enum ClinicConfigTypeEnum
{
    PatientConfig,
    Loyalty
}
