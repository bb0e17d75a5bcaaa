/*
 * Contract for searching and redeeming patient loyalty points in a clinic for a patient user. Both
 * calls return an untyped object or null, alongside the base service members.
 */
using HealthyPlusCore.Models.PatientSection;
using PatientModel.LoyaltySection;
using System.Threading.Tasks;

namespace PatientUserService.PatientSection;

public interface IPatientLoyaltyPointService : IBaseService
{
    Task<object?> Search(PatientLoyaltyPointSearchModel model, int clinicId, string patientUserId);
    Task<object?> Redeem(RedeemLoyaltyViewModel model, int clinicId, string patientUserId);
}
