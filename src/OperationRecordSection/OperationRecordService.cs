/*
 * Returns one page of a patient's operation records in a clinic, filtered by an optional search
 * model. Search resolves the patient id through GetPatientId, builds a no-tracking filtered query
 * with GenerateQuery, then runs it twice: once for the full count and once for an ordered, paged
 * projection. Any exception is logged along with the search model, and the caller gets null
 * instead.
 */
using AutoMapper;
using Chronicle.Services;
using HealthyPlusCore.Helpers;
using HealthyPlusCore.Models;
using HealthyPlusModel;
using HealthyPlusModel.OperationRecordSection;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PatientModel.OperationRecordSection;
using System.Linq.Expressions;

namespace PatientUserService.OperationRecordSection
{
    public class OperationRecordService : BaseService, IOperationRecordService
    {
        public OperationRecordService(HealthyPlusContext db,
                                      IExternalApiLoggingService externalLogService,
                                      IMapper mapper,
                                      IErrorLoggingService errorLogger,
                                      IHttpContextAccessor httpContextAccessor)
                               : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
        }

        public async Task<SearchResponseViewModel> Search(OperationRecordSearchModel model, int clinicId, string? patientUserId)
        {
            try
            {
                var patientId = await GetPatientId(patientUserId!);
                var query = GenerateQuery(model, clinicId, patientId);

                // Total and Data come from the same filtered query, so Total counts every match,
                // not just the page. Ordering by OperationRecordId gives Skip and Take a stable
                // order; for example, Skip 20 and Take 10 over 45 matches gives Total 45 and the
                // records ranked 21 to 30.
                var response = new SearchResponseViewModel()
                {
                    Total = await query.CountAsync(),
                    Data = await query.OrderBy(op => op.OperationRecordId).Select(op => new
                    {
                        op.OperationRecordId,
                        op.OperationDate,
                        op.OperationTime,
                        op.Notes,
                        op.Code,
                        op.FinalTotal,
                        Branch = new { op.ClinicBranchId, Name = op.ClinicBranch.Name! },
                        Doctor = new { op.DoctorId, Name = op.Doctor.Name! },
                        Operation = new
                        {
                            Name = op.Operation.Name!,
                            op.Operation.Cost,
                            op.OperationId,
                            OperationCategory = op.Operation.OperationCategory == null ? null : new { op.Operation.OperationCategoryId, Name = op.Operation.OperationCategory.Name! }
                        },
                        Files = op.PatientFile.Select(s => new { Name = s.Name!, s.PatientFileId, s.Code }),
                    })
                                        .Skip(model.Skip).Take(model.Take)
                                        .AsNoTracking().ToListAsync(),
                };

                return response;
            }
            catch (Exception ex)
            {
                // The model is logged because it holds the filters that led to the failure.
                await LogError(ex, model);
                // Callers must check for null, since failures do not throw.
                return null!;
            }
        }

        private IQueryable<OperationRecord> GenerateQuery(OperationRecordSearchModel model, int clinicId, int patientId)
        {
            // These lines widen the bounds to whole days, with From at midnight and To at
            // 23:59:59, so a range from one day to the same day matches records at any time that
            // day. The values are written back into the caller's model.
            model.OperationDateFrom = DateTimeHelper.ChangeTime(model.OperationDateFrom, 0, 0, 0, 0);
            model.OperationDateTo = DateTimeHelper.ChangeTime(model.OperationDateTo, 23, 59, 59, 0);

            // Clinic and patient always restrict the rows. Each other filter applies only when its
            // model field is non-null, or non-empty for Notes. List filters match any listed id.
            // The category filter drops operations that have no category, and Notes matches
            // records whose notes contain the given text.
            var query = db.OperationRecords
                          .Include(s => s.ClinicBranch)
                          .Include(s => s.Doctor)
                          .Include(s => s.Patient)
                          .Include(s => s.Operation)
                                .ThenInclude(s => s.OperationCategory)
                          .Include(s => s.PatientFile)
                          .Where(s => s.ClinicId == clinicId
                                    && s.PatientId == patientId
                                    && (model.DoctorId == null || s.DoctorId == model.DoctorId)
                                    && (model.OperationList == null || model.OperationList.Contains(s.OperationId))
                                    && (model.OperationCategoryList == null || (s.Operation.OperationCategoryId != null && model.OperationCategoryList.Contains((int)s.Operation.OperationCategoryId)))
                                    && (String.IsNullOrEmpty(model.Notes) || (!String.IsNullOrEmpty(s.Notes) && s.Notes!.Contains(model.Notes)))
                                    && (model.OperationDateFrom == null || s.OperationDate >= model.OperationDateFrom)
                                    && (model.OperationDateTo == null || s.OperationDate <= model.OperationDateTo)
                                    && (model.Code == null || s.Code == model.Code)
                                    && (model.ClinicBranchId == null || s.ClinicBranchId == model.ClinicBranchId)
                          )
                          .AsNoTracking();
            // The query has not run yet; Search adds the ordering, paging and projection before
            // executing it.
            return query;
        }
    }
}
