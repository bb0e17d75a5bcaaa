namespace HealthyPlusModel.PatientSection.PatientPackageSection;

/// <summary>
/// Money of a package paid back to the patient; a package with one can't be edited.
/// </summary>
public class ReturnedPatientMoneyPackage
{
    public int ReturnedPatientMoneyPackageId { get; set; }
    public int ClinicId { get; set; }
    public int PatientMoneyPackageId { get; set; }
}
