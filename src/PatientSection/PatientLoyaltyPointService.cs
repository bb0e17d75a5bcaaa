/*
 * Serves a patient's loyalty points in one clinic: a paged history of point transactions with the
 * balance after each row, and the redemption of points into money. Search filters by clinic,
 * patient and optional dates, counts and pages the rows, then rebuilds each row's balance from the
 * patient's overall totals, which ignore the date filter. Redeem checks the clinic's loyalty
 * configuration, the branch and the request, then in one database transaction rechecks the balance
 * and writes three linked records: a clinic money debit, a patient money package that refers to
 * it, and a point debit. Any failure inside that transaction rolls it back and rethrows.
 */
using AutoMapper;
using Chronicle.Services;
using HealthyPlusCore.Enums;
using HealthyPlusCore.Enums.Table;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.ClinicSection.ClinicConfig;
using HealthyPlusCore.Models.PatientSection;
using HealthyPlusModel;
using HealthyPlusModel.ClinicSection;
using HealthyPlusModel.LoyaltySection;
using HealthyPlusModel.PatientSection.PatientPackageSection;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PatientModel.LoyaltySection;

namespace PatientUserService.PatientSection
{
    public class PatientLoyaltyPointService : BaseService, IPatientLoyaltyPointService
    {
        public PatientLoyaltyPointService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper, IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
            : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
        }

        /// <summary>
        /// Returns an anonymous object with the filtered row count, one page of rows each carrying
        /// BalanceAfter, and the patient's overall points in, points out and balance.
        /// </summary>
        public async Task<object> Search(PatientLoyaltyPointSearchModel model, int clinicId, string patientUserId)
        {
            try
            {
                int patientId = await GetPatientId(patientUserId);

                // The same clinic and patient scope is used by the total and newer-row sums below,
                // but without the date filter.
                var query = db.PatientLoyaltyPointTransactions.Where(t => t.ClinicId == clinicId && t.PatientId == patientId);

                if (model.FromDate != null)
                    query = query.Where(t => t.TransactionDate >= model.FromDate.Value);
                if (model.ToDate != null)
                    query = query.Where(t => t.TransactionDate <= model.ToDate.Value);

                // The id tiebreak gives rows with equal dates a fixed order, so paging is stable
                // and the newer-row sum below can use the same order.
                query = query.OrderByDescending(t => t.TransactionDate).ThenByDescending(t => t.PatientLoyaltyPointTransactionId).AsNoTracking();

                // Counts the date-filtered rows before Skip and Take, so the caller can page
                // through them.
                var totalRows = await query.CountAsync();
                var rows = await query.Skip(model.Skip).Take(model.Take)
                    .Select(t => new
                    {
                        t.PatientLoyaltyPointTransactionId,
                        t.TransactionTypeId,
                        t.PointsIn,
                        t.PointsOut,
                        t.TransactionDate,
                        t.Notes,
                        t.OperationRecordReceiptId,
                        t.SalesBillReceiptId
                    })
                    .ToListAsync();

                // Overall point totals for the patient
                var allIn = await db.PatientLoyaltyPointTransactions
                    .Where(t => t.ClinicId == clinicId && t.PatientId == patientId)
                    .SumAsync(t => (int?)t.PointsIn);
                // The cast to int? makes SumAsync return null when there are no rows; the null is
                // turned into 0 on the next line.
                var allOut = await db.PatientLoyaltyPointTransactions
                    .Where(t => t.ClinicId == clinicId && t.PatientId == patientId)
                    .SumAsync(t => (int?)t.PointsOut);
                var totalBalance = (allIn ?? 0) - (allOut ?? 0);
                // Net points of the rows on this page only.
                var pageNet = rows.Sum(t => t.PointsIn - t.PointsOut);
                // Net points of every transaction newer than this page, whatever the dates filter.
                var newest = rows.FirstOrDefault();
                // Because of the descending order, the first row is the newest on the page. An
                // empty page skips the query, and the walk then starts at the full balance with
                // nothing to add.
                var laterNet = newest == null ? 0 : await db.PatientLoyaltyPointTransactions
                    .Where(t => t.ClinicId == clinicId && t.PatientId == patientId && (t.TransactionDate > newest.TransactionDate || (t.TransactionDate == newest.TransactionDate && t.PatientLoyaltyPointTransactionId > newest.PatientLoyaltyPointTransactionId)))
                    .SumAsync(t => (int?)(t.PointsIn - t.PointsOut)) ?? 0;
                // The starting point is the overall balance minus the net points of the newer
                // transactions and of this page. For example, a total of 500 with +50 newer and a
                // page net of +120 starts the walk at 330, and each row then adds its own net.
                var runningBalance = totalBalance - laterNet - pageNet;

                // Walk rows oldest->newest to compute post-balance, then return newest first.
                var oldestFirst = rows
                    .OrderBy(t => t.TransactionDate)
                    .ThenBy(t => t.PatientLoyaltyPointTransactionId)
                    .ToList();

                // Select updates runningBalance as a side effect. OrderByDescending reads the
                // whole sequence before sorting, so each row is visited once in oldest-first
                // order. For example, a start of 330 and rows of +20 then -50 give BalanceAfter
                // values of 350 and 300.
                var list = oldestFirst.Select(t =>
                {
                    runningBalance += t.PointsIn - t.PointsOut;
                    return new
                    {
                        t.PatientLoyaltyPointTransactionId,
                        t.TransactionTypeId,
                        t.PointsIn,
                        t.PointsOut,
                        t.TransactionDate,
                        t.Notes,
                        t.OperationRecordReceiptId,
                        t.SalesBillReceiptId,
                        BalanceAfter = runningBalance
                    };
                })
                .OrderByDescending(t => t.TransactionDate)
                .ThenByDescending(t => t.PatientLoyaltyPointTransactionId)
                .ToList();

                return new { totalRows, list, totalIn = allIn ?? 0, totalOut = allOut ?? 0, totalBalance };
            }
            catch (Exception ex)
            {
                // Logs the exception together with the search model, then rethrows it unchanged.
                await LogError(ex, model);
                throw;
            }
        }

        /// <summary>
        /// Each check before the transaction throws InvalidOperationException with a message meant
        /// for the caller. Past those checks, the redemption happens in full or not at all.
        /// </summary>
        public async Task<object> Redeem(RedeemLoyaltyViewModel model, int clinicId, string patientUserId)
        {
            int patientId = await GetPatientId(patientUserId);

            // The clinic needs a loyalty config with loyalty enabled, a redemption locker and a
            // positive points-per-EGP rate before any points can be redeemed.
            LoyaltyConfig? config = await ClinicConfig<LoyaltyConfig>(clinicId, ClinicConfigTypeEnum.Loyalty);
            if (config == null)
                throw new InvalidOperationException("Loyalty is not configured for this clinic.");
            if (!config.EnableLoyalty)
                throw new InvalidOperationException("Loyalty is not enabled for this clinic.");
            if (config.RedemptionClinicLockerId == null)
                throw new InvalidOperationException("Redemption locker is not configured. Please contact the clinic.");
            if (config.PointsPerEGPToRedeem <= 0)
                throw new InvalidOperationException("Redemption conversion rate is not configured. Please contact the clinic.");
            if (model.PointsToRedeem <= 0)
                throw new InvalidOperationException("PointsToRedeem must be greater than zero.");
            if (model.ClinicBranchId <= 0)
                throw new InvalidOperationException("ClinicBranchId is required.");

            // The branch must belong to this clinic and must not be deleted.
            var branchOk = await db.ClinicBranches.AnyAsync(b => b.ClinicId == clinicId && b.ClinicBranchId == model.ClinicBranchId && !b.IsDeleted);
            if (!branchOk)
                throw new InvalidOperationException("Invalid clinic branch.");

            // The balance check and all three inserts share this transaction, and the using
            // declaration disposes it when the method exits.
            using var tx = db.Database.BeginTransaction();
            try
            {
                // Re-check balance inside the transaction
                var currentBalance = (await db.PatientLoyaltyPointTransactions
                    .Where(t => t.ClinicId == clinicId && t.PatientId == patientId)
                    .SumAsync(t => (int?)(t.PointsIn - t.PointsOut))).GetValueOrDefault();

                // The balance is summed again inside the transaction from every transaction of the
                // patient in this clinic.
                if (model.PointsToRedeem > currentBalance)
                    throw new InvalidOperationException($"Not enough points. Current balance: {currentBalance}.");

                // Compute EGP conversion: floor to whole EGP.
                float rawEgp = model.PointsToRedeem / config.PointsPerEGPToRedeem;
                // Whole EGP only. For example, 250 points at 100 points per EGP gives 2 EGP, and
                // PointsOut below still records all 250 points.
                float egp = (float)Math.Floor(rawEgp);
                // Fails when the points are below one EGP's worth, such as 80 points at a rate of
                // 100.
                if (egp <= 0)
                    throw new InvalidOperationException($"Points are not enough to redeem. Minimum required: {Math.Ceiling(config.PointsPerEGPToRedeem)} points.");

                // Debit the clinic (count issued) -> ClinicMoneyTransaction (debit = Out).
                // Mobile-issued, so the patient user is the creator.
                var clinicTx = new ClinicMoneyTransaction
                {
                    TransactionTypeId = ClinicMoneyTransactionTypeEnum.LoyaltyRedemption,
                    Code = await NextCode<ClinicMoneyTransaction>(clinicId),
                    ClinicId = clinicId,
                    In = 0,
                    Out = egp,
                    CreatedDate = DateTime.UtcNow,
                    CreatedId = patientUserId,
                    TransactionDate = model.TransactionDate,
                    ClinicBranchId = model.ClinicBranchId,
                    ClinicLockerId = config.RedemptionClinicLockerId.Value,
                    CreatedByType = UserTypeEnum.Patient
                };
                await db.ClinicMoneyTransactions.AddAsync(clinicTx);
                // Saving here lets the generated ClinicMoneyTransactionId be filled in, so the
                // package below can refer to it.
                await db.SaveChangesAsync();

                // Package: credit the patient with a fixed EGP package.
                var package = new PatientMoneyPackage
                {
                    PatientId = patientId,
                    ClinicBranchId = model.ClinicBranchId,
                    TransactionDate = model.TransactionDate,
                    Notes = string.IsNullOrWhiteSpace(model.Notes) ? "Loyalty redemption" : model.Notes,
                    PayCash = 0,
                    PayVisa = 0,
                    PayRedemption = egp,
                    IsRedemption = true,
                    RedemptionPoints = model.PointsToRedeem,
                    RedemptionLockerId = config.RedemptionClinicLockerId.Value,
                    RedemptionClinicMoneyTransactionId = clinicTx.ClinicMoneyTransactionId,
                    ClinicId = clinicId,
                    CreatedId = patientUserId,
                    CreatedDate = DateTime.UtcNow,
                    CreatedByType = UserTypeEnum.Patient,
                    Code = await NextCode<PatientMoneyPackage>(clinicId)
                };
                // The package records the redeemed amount as PayRedemption, with no cash or card
                // part. It links back to the clinic debit and the locker.
                await db.PatientMoneyPackages.AddAsync(package);
                // This save fills in PatientMoneyPackageId for the result.
                await db.SaveChangesAsync();

                // Debit the requested points from the patient wallet
                var pointTransaction = new PatientLoyaltyPointTransaction
                {
                    PatientId = patientId,
                    ClinicBranchId = model.ClinicBranchId,
                    TransactionTypeId = LoyaltyPointTransactionTypeEnum.RedemptionOut,
                    PointsIn = 0,
                    PointsOut = model.PointsToRedeem,
                    TransactionDate = model.TransactionDate,
                    Notes = $"Redeem {model.PointsToRedeem} -> {egp} EGP",
                    ClinicId = clinicId,
                    CreatedId = patientUserId,
                    CreatedDate = DateTime.UtcNow
                };
                // The point debit goes in last. Its note records the points and the EGP amount
                // they became.
                await db.PatientLoyaltyPointTransactions.AddAsync(pointTransaction);
                await db.SaveChangesAsync();

                // Only this commit makes the clinic debit, the package and the point debit visible
                // together.
                await tx.CommitAsync();

                // BalanceAfter is the balance read inside the transaction minus the points
                // redeemed, not a fresh query.
                return new
                {
                    PointsRedeemed = model.PointsToRedeem,
                    EGPRedeemed = egp,
                    PatientMoneyPackageId = package.PatientMoneyPackageId,
                    ClinicMoneyTransactionId = clinicTx.ClinicMoneyTransactionId,
                    BalanceAfter = currentBalance - model.PointsToRedeem
                };
            }
            catch
            {
                // Also reached by the balance and minimum-points checks thrown inside the
                // transaction, so nothing saved before the failure is kept.
                await tx.RollbackAsync();
                throw;
            }
        }
    }
}
