/*
 * Serves bundle searches for patients by delegating to the shared bundle helper after forcing the
 * filters a patient may see; any exception is logged and turned into a null result.
 */
using AutoMapper;
using Chronicle.Services;
using HealthyPlusCommonHelper.BundleSection;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.BundleSection;
using HealthyPlusCore.Models.MedicalStaffSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;

namespace PatientUserService.BundleSection
{
    public class BundleService : BaseService, IBundleService
    {
        readonly IBundleCommonHelper _bundleCommonHelper;

        public BundleService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper,
            IBundleCommonHelper bundleCommonHelper, IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
            : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
            _bundleCommonHelper = bundleCommonHelper;
        }

        public async Task<SearchResponseViewModel> Search(BundleSearchModel model, int clinicId, string patientUserId)
        {
            try
            {
                // Overwrites whatever the caller sent so results are limited to bundles marked
                // visible to patients and active; this changes the caller's model object itself.
                model.ShowToPatient = true;
                model.IsActive = true;
                return await _bundleCommonHelper.Search(model, clinicId);
            }
            catch (Exception ex)
            {
                await base.LogError(ex, model);
                // Callers get null rather than an exception on failure, so a null result must be
                // treated as an error.
                return null;
            }
        }
    }
}
