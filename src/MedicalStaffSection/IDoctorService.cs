/*
 * Contract for searching doctors in a clinic for a patient user, giving a search response or null.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.MedicalStaffSection;
using System.Threading.Tasks;

namespace PatientUserService.MedicalStaffSection;

public interface IDoctorService
{
    Task<SearchResponseViewModel?> Search(DoctorSearchModel model, int clinicId, string patientUserId);
}
