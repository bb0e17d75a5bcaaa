/*
 * Searches a clinic's doctors by name, optionally only active ones or only those shown to
 * patients, and returns pages holding just each doctor's id and name.
 */
using Chronicle.Services;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.MedicalStaffSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.MedicalStaffSection;

public class DoctorCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IDoctorCommonHelper
{
    public async Task<SearchResponseViewModel> Search(DoctorSearchModel model, int clinicId, bool onlyActive, bool onlyShownToPatient)
    {
        var query = db.Doctors.Where(s => s.ClinicId == clinicId
            && (!onlyActive || s.IsActive)
            && (!onlyShownToPatient || s.ShowToPatient)
            && (string.IsNullOrEmpty(model.Name) || s.Name!.Contains(model.Name)));
        // The projection puts only DoctorId and Name in Data; Total still counts every match
        // before Skip and Take.
        return await Page(query.OrderBy(s => s.Name).Select(s => new { s.DoctorId, s.Name }), model);
    }
}
