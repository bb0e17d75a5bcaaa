/*
 * Lists one patient's money transactions at a clinic, optionally limited to a date range, newest
 * first, paged through the base Page helper.
 */
using Chronicle.Services;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.PatientSection;

public class PatientMoneyTransactionCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IPatientMoneyTransactionCommonHelper
{
    public async Task<SearchResponseViewModel> Search(PatientMoneyTransactionSearchModel model, int clinicId, bool isClinicUser)
    {
        // A null DateFrom or DateTo leaves that side open; each bound is inclusive and includes
        // the time of day, so a DateTo at midnight drops that day's later rows.
        var query = db.PatientMoneyTransactions.Where(s => s.ClinicId == clinicId && s.PatientId == model.PatientId
            && (model.DateFrom == null || s.TransactionDate >= model.DateFrom)
            && (model.DateTo == null || s.TransactionDate <= model.DateTo));
        return await Page(query.OrderByDescending(s => s.TransactionDate).ThenByDescending(s => s.PatientMoneyTransactionId), model);
    }
}
