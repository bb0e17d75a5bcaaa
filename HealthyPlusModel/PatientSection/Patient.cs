/*
 * A clinic's patient: name parts, separately stored full and search names, a gender number,
 * contacts and creator. Code counts per clinic; the registration test expects 1 in an empty
 * clinic.
 */
namespace HealthyPlusModel.PatientSection;

public class Patient
{
    public int PatientId { get; set; }
    public int ClinicId { get; set; }
    public int Code { get; set; }
    public string? FirstName { get; set; }
    public string? FourthName { get; set; }
    public string? FullName { get; set; }
    public string? SearchName { get; set; }
    public int GenderId { get; set; }
    public DateTime? Birthdate { get; set; }
    public string? Mobile { get; set; }
    public string? Mobile2 { get; set; }
    public string? Email { get; set; }
    public string? CreatedId { get; set; }
    public DateTime CreatedDate { get; set; }
}
