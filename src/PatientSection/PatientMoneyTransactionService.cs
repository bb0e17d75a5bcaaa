/*
 * Searches the calling patient's money transactions in a clinic. It resolves the patient from the
 * user id and then hands the search to a shared helper, so this service adds no filtering of its
 * own.
 */
using HealthyPlusCommonHelper;
using HealthyPlusCommonHelper.PatientSection;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection;
using HealthyPlusModel;
using HealthyPlusModel.ClinicSection;
using Microsoft.AspNetCore.Http;
using AutoMapper;
using Chronicle.Services;
namespace PatientUserService.PatientSection
{
    public class PatientMoneyTransactionService : BaseService, IPatientMoneyTransactionService
    {
        #region Declaration

        private readonly IPatientMoneyTransactionCommonHelper _moneyTransactionCommonHelper;

        #endregion

        #region Ctor

        public PatientMoneyTransactionService(HealthyPlusContext db,
            IExternalApiLoggingService externalLogService,
            IMapper mapper,
            IPatientMoneyTransactionCommonHelper patientMoneyTransactionCommonHelper,
            IErrorLoggingService errorLogger,
            IHttpContextAccessor httpContextAccessor) : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
            _moneyTransactionCommonHelper = patientMoneyTransactionCommonHelper;
        }
        #endregion

        #region Search

        public async Task<SearchResponseViewModel> Search(PatientMoneyTransactionSearchModel model, int clinicId, string patientUserId)
        {
            try
            {
                // Replaces any PatientId in the incoming model with the signed-in patient's id, so
                // results cannot cover another patient.
                model.PatientId = await GetPatientId(patientUserId);
                return await _moneyTransactionCommonHelper.Search(model, clinicId, false);
            }
            catch (Exception ex)
            {
                // Failures are logged with the search model and returned as null instead of being
                // rethrown.
                await LogError(ex, model);
                return null;
            }
        }
        #endregion
    }
}
