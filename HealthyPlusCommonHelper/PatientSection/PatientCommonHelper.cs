/*
 * Adds up one patient's money transactions at a clinic into totals in and out and the balance
 * between them.
 */
using Chronicle.Services;
using HealthyPlusCore.Models.PatientSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.PatientSection;

public class PatientCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IPatientCommonHelper
{
    public async Task<object> PatientSummary(PatientSummarySearchModel model, int clinicId)
    {
        var transactions = db.PatientMoneyTransactions.Where(s => s.ClinicId == clinicId && s.PatientId == model.PatientId);
        // Two separate SUM queries run over the same filtered query, and with no transactions each
        // total is 0; for example, In of 500 and Out of 120 give a Balance of 380.
        float totalIn = await transactions.SumAsync(s => s.In);
        float totalOut = await transactions.SumAsync(s => s.Out);
        return new { model.PatientId, TotalIn = totalIn, TotalOut = totalOut, Balance = totalIn - totalOut };
    }
}
