/*
 * Lists a clinic's patient-selectable lockers, reading the clinic's loyalty configuration so its
 * redemption locker is included and flagged even when it is not otherwise open to patients.
 */
using AutoMapper;
using Chronicle.Services;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.ClinicSection;
using HealthyPlusCore.Models.ClinicSection.ClinicConfig;
using HealthyPlusModel;
using HealthyPlusModel.ClinicSection;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using HealthyPlusCore.Enums;

namespace PatientUserService.ClinicSection
{
    public class ClinicLockerService : BaseService, IClinicLockerService
    {
        public ClinicLockerService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper,
            IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
            : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {

        }

        public async Task<object> GetAll(int clinicId)
        {
            var loyaltyConfig = await ClinicConfig<LoyaltyConfig>(clinicId, ClinicConfigTypeEnum.Loyalty);
            // Without a loyalty config this stays null, so only lockers with AvailableToPatient
            // set are returned.
            var redemptionLockerId = loyaltyConfig?.RedemptionClinicLockerId;

            // Deleted lockers are excluded; a locker with AvailableToPatient false whose id
            // matches the redemption id is still kept and flagged IsRedemptionLocker true; results
            // are sorted by Code.
            return await db.ClinicLockers.Where(s => s.ClinicId == clinicId && !s.IsDeleted && (s.AvailableToPatient || (redemptionLockerId != null && s.ClinicLockerId == redemptionLockerId))).OrderBy(s => s.Code).Select(s => new { s.ClinicLockerId, s.Name, s.Code, s.ClinicBranchId, s.AvailableToPatient, IsRedemptionLocker = redemptionLockerId != null && s.ClinicLockerId == redemptionLockerId }).ToListAsync();
        }
    }
}
