/*
 * Lists one patient's money packages at a clinic, optionally within a date range, newest first,
 * paged through the base Page helper.
 */
using Chronicle.Services;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.PatientSection;

public class PatientMoneyPackageCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IPatientMoneyPackageCommonHelper
{
    public async Task<SearchResponseViewModel> Search(PatientMoneyPackageSearchModel model, int clinicId, bool isClinicUser)
    {
        // Both date bounds are inclusive and compared against the full TransactionDate, so a
        // DateTo at midnight leaves out that day's later rows.
        var query = db.PatientMoneyPackages.Where(s => s.ClinicId == clinicId && s.PatientId == model.PatientId
            && (model.DateFrom == null || s.TransactionDate >= model.DateFrom)
            && (model.DateTo == null || s.TransactionDate <= model.DateTo));
        // PatientMoneyPackageId breaks date ties for a steady page order.
        return await Page(query.OrderByDescending(s => s.TransactionDate).ThenByDescending(s => s.PatientMoneyPackageId), model);
    }
}
