/*
 * Contract for a GetAll call by clinic id returning an untyped object, plus base service members.
 */
using System.Threading.Tasks;

namespace PatientUserService.ClinicSection;

public interface IClinicLockerService : IBaseService
{
    Task<object?> GetAll(int clinicId);
}
