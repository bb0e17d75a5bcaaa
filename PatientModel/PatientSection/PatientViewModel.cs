/*
 * Mapped one way from Patient by matching member names; Patient has no members named
 * EmailConfirmed or UserName, so that map alone leaves them at false and null.
 */
namespace PatientModel.PatientSection;

/// <summary>
/// The signed-in patient's profile.
/// </summary>
public class PatientViewModel
{
    public int PatientId { get; set; }
    public int Code { get; set; }
    public string? FirstName { get; set; }
    public string? FourthName { get; set; }
    public string? FullName { get; set; }
    public int GenderId { get; set; }
    public DateTime? Birthdate { get; set; }
    public string? Mobile { get; set; }
    public string? Mobile2 { get; set; }
    public string? Email { get; set; }
    public bool EmailConfirmed { get; set; }
    public string? UserName { get; set; }
}
