/*
 * Lists one patient's bundles at a clinic with each bundle's details loaded, newest transaction
 * first, paged through the base Page helper.
 */
using Chronicle.Services;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.PatientSection;

public class PatientBundleCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IPatientBundleCommonHelper
{
    public async Task<SearchResponseViewModel> Search(PatientBundleSearchModel model, int clinicId, bool isClinicUser)
    {
        var query = db.PatientBundles.Include(s => s.Bundle).Where(s => s.ClinicId == clinicId && s.PatientId == model.PatientId);
        // PatientBundleId breaks ties on equal TransactionDate, so the order stays the same from
        // page to page.
        return await Page(query.OrderByDescending(s => s.TransactionDate).ThenByDescending(s => s.PatientBundleId), model);
    }
}
