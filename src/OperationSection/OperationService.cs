/*
 * Gives a patient a search over a clinic's operations. The search model is narrowed first, then
 * the search is passed to the shared operation helper. Any exception is logged and turned into a
 * null result instead of reaching the caller.
 */
using HealthyPlusCommonHelper.OperationSection;
using HealthyPlusModel;
using HealthyPlusCore.Models.OperationSection;
using HealthyPlusCore.Helpers;
using AutoMapper;
using Chronicle;
using Microsoft.EntityFrameworkCore;
using Chronicle.Services;
using HealthyPlusCore.Models;
using Microsoft.AspNetCore.Http;

namespace PatientUserService.OperationSection
{
    public class OperationService : BaseService, IOperationService, IBaseService
    {
        #region Fields
        private IOperationCommonHelper _operationCommonHelper;
        #endregion Fields

        #region Constructors

        public OperationService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper, IOperationCommonHelper operationCommonHelper, IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor) : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
            _operationCommonHelper = operationCommonHelper;
        }

        #endregion Constructors

        #region Methods

        public async Task<SearchResponseViewModel?> Search(OperationSearchModel model, int clinicId, string patientUserId)
        {
            try
            {
                // Both filters are set on the caller's model before the helper runs, so a patient
                // never gets hidden or inactive operations, whatever the request asked for.
                model.ShowToPatient = true;
                model.IsActive = true;
                return await _operationCommonHelper.Search(model, clinicId);
            }

            catch (Exception ex)
            {
                // The model that was passed in is logged with the error, including the two filters
                // set above.
                await LogError(ex, model);
                return null;
            }
        }

        #endregion Methods
    }
}
