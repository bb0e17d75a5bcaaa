/*
 * Searches a clinic's treatments by name, patient visibility and active flag, loads each one's
 * category, sorts by name and pages through the base Page helper.
 */
using Chronicle.Services;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.OperationSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.OperationSection;

public class OperationCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IOperationCommonHelper
{
    public async Task<SearchResponseViewModel> Search(OperationSearchModel model, int clinicId)
    {
        // Include puts each treatment's OperationCategory into Data; a null or empty model field
        // skips its filter, and Name matches as a substring.
        var query = db.Operations.Include(s => s.OperationCategory).Where(s => s.ClinicId == clinicId
            && (string.IsNullOrEmpty(model.Name) || s.Name!.Contains(model.Name))
            && (model.ShowToPatient == null || s.ShowToPatient == model.ShowToPatient)
            && (model.IsActive == null || s.IsActive == model.IsActive));
        return await Page(query.OrderBy(s => s.Name), model);
    }
}
