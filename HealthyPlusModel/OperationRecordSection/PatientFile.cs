/*
 * A clinic's stored file, identified by code and name, optionally tied to one treatment record.
 */
namespace HealthyPlusModel.OperationRecordSection;

public class PatientFile
{
    public int PatientFileId { get; set; }
    public int ClinicId { get; set; }
    public int Code { get; set; }
    public string? Name { get; set; }
    public int? OperationRecordId { get; set; }
}
