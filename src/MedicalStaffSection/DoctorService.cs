/*
 * Serves doctor searches for patients by handing the search model and clinic id to the shared
 * doctor helper, logging any exception and returning null instead of throwing.
 */
using AutoMapper;
using Chronicle.Services;
using HealthyPlusCommonHelper.MedicalStaffSection;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.MedicalStaffSection;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;

namespace PatientUserService.MedicalStaffSection
{
    public class DoctorService : BaseService, IDoctorService
    {
        readonly IDoctorCommonHelper _doctorCommonHelper;

        public DoctorService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper,
            IDoctorCommonHelper doctorCommonHelper, IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
            : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
            _doctorCommonHelper = doctorCommonHelper;
        }

        public async Task<SearchResponseViewModel> Search(DoctorSearchModel model, int clinicId, string patientUserId)
        {
            try
            {
                // The two true arguments are fixed here, so every search through this service uses
                // the same helper options whatever the caller's model holds.
                return await _doctorCommonHelper.Search(model, clinicId, true, true);
            }
            catch (Exception ex)
            {
                await base.LogError(ex, model);
                // Null signals failure to callers, who must check for it.
                return null;
            }
        }
    }
}
