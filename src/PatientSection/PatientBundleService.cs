/*
 * Searches a patient's bundles within a clinic by resolving the patient user to a patient id and
 * delegating to the shared bundle helper with the flag set to false. Any failure is logged with
 * the search model and returned as null.
 */
using AutoMapper;
using HealthyPlusCommonHelper.PatientSection;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Chronicle.Services;

namespace PatientUserService.PatientSection
{
    public class PatientBundleService : BaseService, IPatientBundleService
    {
        private IPatientBundleCommonHelper patientBundleCommonHelper;

        public PatientBundleService(HealthyPlusContext db,
            IExternalApiLoggingService externalLogService,
            IMapper mapper, IPatientBundleCommonHelper patientBundleCommonHelper, IErrorLoggingService errorLogger,
            IHttpContextAccessor httpContextAccessor) : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
            this.patientBundleCommonHelper = patientBundleCommonHelper;
        }

        public async Task<SearchResponseViewModel> Search(PatientBundleSearchModel model, int clinicId, string patientUserId)
        {
            try
            {
                // Overwrites any PatientId supplied by the client, limiting results to this user's
                // patient; an unknown user id throws here and ends as null.
                model.PatientId = await GetPatientId(patientUserId);
                return await patientBundleCommonHelper.Search(model, clinicId, false);
            }
            catch (Exception e)
            {
                await base.LogError(e, model);
                return null;
            }
        }
    }
}
