/*
 * Returns a financial summary for a patient in a clinic, but only when the requested patient is
 * the one linked to the calling user. The summary itself is built by a shared helper that receives
 * a search model with a fixed summary type.
 */
using AutoMapper;
using HealthyPlusCommonHelper.PatientSection;
using HealthyPlusCore.Enums;
using HealthyPlusCore.Models.PatientSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Chronicle.Services;

namespace PatientUserService.PatientSection
{
    public class PatientService : BaseService, IPatientService
    {
        #region Declaration

        private readonly IPatientCommonHelper _patientCommonHelper;

        #endregion

        #region Ctor

        public PatientService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper, IPatientCommonHelper patientCommonHelper, IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor) 
            : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
            _patientCommonHelper = patientCommonHelper;
        }
        #endregion

        #region PatientSummary
        public async Task<dynamic> PatientSummary(int patientId, int clinicId, string patientUserId)
        {
            try
            {
                int currentPatientId = await GetPatientId(patientUserId);
                // A request for any other patient id throws here and ends in the catch below,
                // which logs it and rethrows.
                if (patientId != currentPatientId)
                {
                    throw new InvalidOperationException("You can only view your own patient summary.");
                }

                // The summary type is always Financial; callers cannot ask for another kind.
                PatientSummarySearchModel model = new PatientSummarySearchModel
                {
                    PatientId = patientId,
                    Type = PatientSummaryTypeEnum.Financial
                };
                return await _patientCommonHelper.PatientSummary(model, clinicId);
            }
            catch (Exception ex)
            {
                // Logs the patient and clinic ids with the error, then rethrows, so the caller
                // sees the original exception rather than null.
                await LogError(ex, new { patientId, clinicId }); throw;
            }
        }

        #endregion
    }
}
