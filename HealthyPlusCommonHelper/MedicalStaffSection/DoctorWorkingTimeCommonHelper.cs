/*
 * Finds a doctor's working hours at one branch for the weekday of a given date.
 */
using Chronicle.Services;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.MedicalStaffSection;

public class DoctorWorkingTimeCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IDoctorWorkingTimeCommonHelper
{
    public async Task<(TimeSpan StartTime, TimeSpan EndTime)?> GetWorkingHoursForDate(int clinicId, int doctorId, int clinicBranchId, DateTime date)
    {
        // Only date.DayOfWeek is compared, so the time and the calendar date are ignored and any
        // Monday finds the Monday row; with several rows for that day, no order picks which one is
        // used.
        var time = await db.DoctorWorkingTimes.FirstOrDefaultAsync(s => s.ClinicId == clinicId && s.DoctorId == doctorId
            && s.ClinicBranchId == clinicBranchId && s.DayOfWeek == date.DayOfWeek);
        return time == null ? null : (time.StartTime, time.EndTime);
    }
}
