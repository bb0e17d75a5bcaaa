/*
 * Reads how many minutes one doctor takes for one treatment at a clinic.
 */
using Chronicle.Services;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.MedicalStaffSection;

public class DoctorOperationTimeCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IDoctorOperationTimeCommonHelper
{
    /// <summary>
    /// Takes Minutes from the first matching row; with no row, FirstOrDefaultAsync yields the int
    /// default of 0, the same value a stored zero gives.
    /// </summary>
    public async Task<int> CalculateDoctorOperationTime(int operationId, int doctorId, int clinicId)
        => await db.DoctorOperationTimes.Where(s => s.ClinicId == clinicId && s.DoctorId == doctorId && s.OperationId == operationId)
            .Select(s => s.Minutes).FirstOrDefaultAsync();
}
