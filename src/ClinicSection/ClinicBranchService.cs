/*
 * Lists a clinic's branches as small id, name and code records read straight from the database
 * context.
 */
using AutoMapper;
using Chronicle.Services;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.ClinicSection;
using HealthyPlusModel;
using HealthyPlusModel.ClinicSection;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PatientUserService.ClinicSection
{
    public class ClinicBranchService : BaseService, IClinicBranchService
    {
        public ClinicBranchService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper,
            IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
            : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {

        }

        public async Task<object> GetAll(int clinicId)
        {
            // Runs as one query filtered by clinic id; a clinic with no branches yields an empty
            // list, and the anonymous projection means callers see it only as object.
            return await db.ClinicBranches.Where(s => s.ClinicId == clinicId).Select(s => new { s.ClinicBranchId, s.Name, s.Code }).ToListAsync();
        }
    }
}
