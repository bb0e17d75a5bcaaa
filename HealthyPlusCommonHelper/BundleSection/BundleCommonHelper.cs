/*
 * Searches a clinic's bundles by name, patient visibility and active flag, sorted by name and
 * paged through the base Page helper.
 */
using Chronicle.Services;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.BundleSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.BundleSection;

public class BundleCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IBundleCommonHelper
{
    public async Task<SearchResponseViewModel> Search(BundleSearchModel model, int clinicId)
    {
        // A null or empty Name, a null ShowToPatient and a null IsActive each turn that filter
        // off; Name matches as a substring.
        var query = db.Bundles.Where(s => s.ClinicId == clinicId
            && (string.IsNullOrEmpty(model.Name) || s.Name!.Contains(model.Name))
            && (model.ShowToPatient == null || s.ShowToPatient == model.ShowToPatient)
            && (model.IsActive == null || s.IsActive == model.IsActive));
        return await Page(query.OrderBy(s => s.Name), model);
    }
}
