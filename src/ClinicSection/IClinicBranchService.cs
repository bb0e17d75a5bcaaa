/*
 * Contract for a GetAll call by clinic id that returns an untyped object or null.
 */
using System.Threading.Tasks;

namespace PatientUserService.ClinicSection;

public interface IClinicBranchService
{
    Task<object?> GetAll(int clinicId);
}
