/*
 * Contract for checking authentication either from a token request or from a patient user, each
 * giving an IsAuthenticatedModel or null.
 */
using HealthyPlusCore.Models.Security;
using HealthyPlusModel.PatientSection;
using System.Threading.Tasks;

namespace PatientUserService.PatientSection;

public interface IAuthenticateService
{
    Task<IsAuthenticatedModel?> IsAuthenticated(TokenRequest request);
    Task<IsAuthenticatedModel?> IsAuthenticated(PatientUser user);
}
