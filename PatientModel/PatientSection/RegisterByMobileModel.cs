/*
 * The sign-up form; the birth date arrives as text, such as "1990-05-14" in the tests.
 */
namespace PatientModel.PatientSection;

public class RegisterByMobileModel
{
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public int Gender { get; set; }
    public string? BirthDate { get; set; }
    public string Mobile { get; set; } = "";
    public string Password { get; set; } = "";
}
