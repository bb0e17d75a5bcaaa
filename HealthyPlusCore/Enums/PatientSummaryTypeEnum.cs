/*
 * Kinds of patient summary; PatientSummarySearchModel.Type carries one.
 */
namespace HealthyPlusCore.Enums;

public enum PatientSummaryTypeEnum
{
    Financial
}
