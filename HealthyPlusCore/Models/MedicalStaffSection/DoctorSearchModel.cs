/*
 * Doctor search filter; a null or empty Name matches any name.
 */
namespace HealthyPlusCore.Models.MedicalStaffSection;

public class DoctorSearchModel : BaseSearchModel
{
    public string? Name { get; set; }
}
