/*
 * A treatment given to a patient by a doctor at a clinic branch, with a date, time text, notes, a
 * final total and the patient's files.
 */
using HealthyPlusModel.ClinicSection;
using HealthyPlusModel.MedicalStaffSection;
using HealthyPlusModel.OperationSection;
using HealthyPlusModel.PatientSection;

namespace HealthyPlusModel.OperationRecordSection;

/// <summary>
/// A treatment given to a patient.
/// </summary>
public class OperationRecord
{
    public int OperationRecordId { get; set; }
    public int ClinicId { get; set; }
    public int Code { get; set; }
    public int PatientId { get; set; }
    /// <summary>
    /// Navigation properties start as null! and are filled only when EF loads them, for example
    /// through Include.
    /// </summary>
    public Patient Patient { get; set; } = null!;
    public int ClinicBranchId { get; set; }
    public ClinicBranch ClinicBranch { get; set; } = null!;
    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; } = null!;
    public int OperationId { get; set; }
    public Operation Operation { get; set; } = null!;
    public DateTime OperationDate { get; set; }
    public string? OperationTime { get; set; }
    public string? Notes { get; set; }
    public float FinalTotal { get; set; }
    /// <summary>
    /// Starts as an empty list, so files can be added without a null check.
    /// </summary>
    public List<PatientFile> PatientFile { get; set; } = new();
}
