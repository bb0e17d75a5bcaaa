/*
 * Manages the calling patient's money packages in a clinic: search, read, insert, edit and delete.
 * Each package is paired with a clinic money transaction that records the visa amount as incoming
 * money. Insert creates that transaction first and stores its id on the package, and Edit and
 * Delete find it again through that id. Edit and Delete refuse a package that has any operation
 * record receipts or returned-package rows. Writes run in a database transaction so the package
 * and its money transaction change together, and successful writes return the fresh record through
 * GetById.
 */
using AutoMapper;
using HealthyPlusCommonHelper.PatientSection;
using HealthyPlusCore.Enums;
using HealthyPlusCore.Enums.Table;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.PatientSection.PatientBundleSection;
using HealthyPlusModel;
using HealthyPlusModel.ClinicSection;
using HealthyPlusModel.OperationRecordSection;
using HealthyPlusModel.PatientSection.PatientPackageSection;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using PatientModel.PatientPackageSection;
using Chronicle.Services;

namespace PatientUserService.PatientSection
{
    public class PatientMoneyPackageService : BaseService, IPatientMoneyPackageService
    {
        #region Declaration

        private readonly IPatientMoneyPackageCommonHelper _patientMoneyPackageCommonHelper;

        #endregion

        #region Ctor

        public PatientMoneyPackageService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper, IPatientMoneyPackageCommonHelper patientMoneyPackageCommonHelper, IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor) : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
        {
            _patientMoneyPackageCommonHelper = patientMoneyPackageCommonHelper;
        }

        #endregion

        #region Search

        public async Task<SearchResponseViewModel> Search(PatientMoneyPackageSearchModel model, int clinicId, string patientUserId)
        {
            try
            {
                // Overwrites any PatientId sent by the caller with the one resolved from
                // patientUserId, so the search is limited to the signed-in patient's packages.
                model.PatientId = await GetPatientId(patientUserId);
                return await _patientMoneyPackageCommonHelper.Search(model, clinicId, false);
            }
            catch (Exception ex)
            {
                // Any failure, including from the patient lookup, is logged with the search model
                // and becomes a null result rather than being rethrown.
                await LogError(ex, model);
                return null;
            }
        }

        #endregion

        #region Get

        /// <summary>
        /// Returns the package only if it matches all three of id, clinic and the patient resolved
        /// from patientUserId; a package of another patient or clinic is treated as not found.
        /// </summary>
        public async Task<PatientMoneyPackageViewModel> GetById(int patientMoneyPackageId, int clinicId, string patientUserId)
        {
            try
            {
                int patientId = await GetPatientId(patientUserId);
                PatientMoneyPackage? patientMoneyPackage = await db.PatientMoneyPackages
                                                                          .FirstOrDefaultAsync(s => s.PatientMoneyPackageId == patientMoneyPackageId
                                                                                                   && s.ClinicId == clinicId
                                                                                                   && s.PatientId == patientId);
                if (patientMoneyPackage == null)
                {
                    throw new Exception($"Patient Money Packages with id {patientMoneyPackageId} not found");
                }
                return Mapper.Map<PatientMoneyPackageViewModel>(patientMoneyPackage);
            }
            catch (Exception ex)
            {
                await LogError(ex, patientMoneyPackageId);
                return null;
            }
        }

        #endregion

        #region Edit

        public async Task<PatientMoneyPackageViewModel> Edit(PatientMoneyPackageViewModel model, int clinicId, string patientUserId)
        {
            // Input checks run before a transaction is opened: a model with no package id, or a
            // PayVisa of 0 or less, gets null without any logging.
            if (!model.PatientMoneyPackageId.HasValue ||
            model.PayVisa <= 0 )
            {
                return null;
            }
            // Both saves below share this transaction, so the money transaction and the package
            // are committed or rolled back together.
            using var transaction = db.Database.BeginTransaction();
            try
            {
                // Ownership here is checked by CreatedId, the user who made the package, not by
                // PatientId as in GetById.
                PatientMoneyPackage? patientMoneyPackage = await db.PatientMoneyPackages.FirstOrDefaultAsync(s => s.PatientMoneyPackageId == model.PatientMoneyPackageId && s.ClinicId == clinicId && s.CreatedId == patientUserId);
                if (patientMoneyPackage == null)
                {
                    throw new Exception("Patient Money Package not found");
                }
                var receipts = await db.OperationRecordReceipts.Where(s => s.ClinicId==clinicId && s.PatientMoneyPackageId == model.PatientMoneyPackageId).ToListAsync();
                var returnedPackages = await db.ReturnedPatientMoneyPackages.Where(s => s.ClinicId == clinicId && s.PatientMoneyPackageId == model.PatientMoneyPackageId).ToListAsync();
                // Once a package has any receipt or returned-package row in this clinic, it can no
                // longer be edited.
                if (receipts.Count > 0 || returnedPackages.Count > 0)
                {
                    throw new Exception("This package has been used, you can't edit it");
                }
                // The linked money transaction is found through the id Insert stored on the
                // package; if it is missing, the edit stops and rolls back.
                ClinicMoneyTransaction? clinicMoneyTransactionVisa = await db.ClinicMoneyTransactions.FirstOrDefaultAsync(a => a.ClinicId == clinicId && a.ClinicMoneyTransactionId == patientMoneyPackage.VisaClinicMoneyTransactionId);
                if (clinicMoneyTransactionVisa == null)
                {
                    throw new Exception("Error in Found Clinic Money Transactions .. please contact Manger");
                }

                // The money transaction is rewritten to mirror the new amount; for example,
                // PayVisa 250 sets In to 250 and Out to 0.
                clinicMoneyTransactionVisa.TransactionDate=model.TransactionDate;
                clinicMoneyTransactionVisa.In=model.PayVisa;
                clinicMoneyTransactionVisa.Out=0 ;
                clinicMoneyTransactionVisa.ModifiedId = patientUserId;
                clinicMoneyTransactionVisa.ModifiedDate = DateTime.UtcNow;
                clinicMoneyTransactionVisa.ModifiedByType = UserTypeEnum.Patient;
                await db.SaveChangesAsync();

                patientMoneyPackage.TransactionDate = model.TransactionDate;
                patientMoneyPackage.PayVisa= model.PayVisa;
                // The package keeps only the visa amount; any cash amount is reset to 0, matching
                // the money transaction, which carries only In = PayVisa.
                patientMoneyPackage.PayCash=0;
                patientMoneyPackage.ModifiedId = patientUserId;
                patientMoneyPackage.ModifiedDate = DateTime.UtcNow;
                patientMoneyPackage.ModifiedByType = UserTypeEnum.Patient;
                await db.SaveChangesAsync();
                await transaction.CommitAsync();
                // Reloads the saved package after commit and maps it to the view model; a null
                // here comes from GetById's own checks, not from a failed edit.
                return await GetById(patientMoneyPackage.PatientMoneyPackageId, clinicId, patientUserId);
            }
            catch (Exception ex)
            {
                // Rollback also undoes the money transaction save made earlier; the error is
                // logged with the model and the caller gets null.
                await transaction.RollbackAsync();
                await LogError(ex, model);
                return null;
            }
        }
        #endregion

        #region Delete

        /// <summary>
        /// Deletes a package and its linked money transaction in one transaction; returns true on
        /// success and false on any failure, which is logged.
        /// </summary>
        public async Task<bool> Delete(int id, int clinicId, string patientUserId)
        {
            using var transaction = db.Database.BeginTransaction();
            try
            {
                PatientMoneyPackage? patientMoneyPackage = await db.PatientMoneyPackages.FirstOrDefaultAsync(s => s.PatientMoneyPackageId == id && s.ClinicId == clinicId && s.CreatedId == patientUserId);
                if (patientMoneyPackage == null)
                {
                    throw new Exception("Patient Money Package not found");
                }
                // These existence checks stop at the first match instead of loading rows as Edit
                // does; any receipt or returned-package row blocks deletion.
                if (await db.OperationRecordReceipts.AnyAsync(s => s.ClinicId == clinicId && s.PatientMoneyPackageId == id) || await db.ReturnedPatientMoneyPackages.AnyAsync(s => s.ClinicId == clinicId && s.PatientMoneyPackageId == id))
                {
                    throw new Exception("This package has been used, you can't delete it");
                }

                // Remove only marks the package; nothing is deleted until SaveChangesAsync below,
                // so an exception in the lookup that follows leaves the database unchanged.
                db.PatientMoneyPackages.Remove(patientMoneyPackage);
              
                // Unlike in Edit, this lookup also requires the money transaction to have been
                // created by the same user.
                ClinicMoneyTransaction clinicMoneyTransactionVisa = await db.ClinicMoneyTransactions.FirstOrDefaultAsync(s => s.ClinicId == clinicId && s.ClinicMoneyTransactionId == patientMoneyPackage.VisaClinicMoneyTransactionId && s.CreatedId == patientUserId) 
                    ?? throw new Exception("Clinic Money Transaction not found");
          
                db.ClinicMoneyTransactions.Remove(clinicMoneyTransactionVisa);


                await db.SaveChangesAsync();
                await transaction.CommitAsync();

                return true;

            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                await LogError(ex, id);
                return false;
            }
        }

        #endregion

        #region Insert

        /// <summary>
        /// Validates the request up front and throws InvalidOperationException before any
        /// transaction is opened; for example, PayVisa 0 or a missing VisaLockerId is rejected.
        /// </summary>
        public async Task<PatientMoneyPackageViewModel> Insert(PatientMoneyPackageViewModel model, int clinicId, string patientUserId)
        {
            if (model.IsRedemption || model.PayRedemption > 0 || model.RedemptionPoints > 0)
                throw new InvalidOperationException("Loyalty redemption must use PatientLoyaltyPoint/Redeem, not PatientMoneyPackage/Insert.");
            if (model.PayVisa <= 0)
                throw new InvalidOperationException("PayVisa must be greater than zero.");
            if (!model.VisaLockerId.HasValue)
                throw new InvalidOperationException("VisaLockerId is required.");
            if (model.ClinicBranchId <= 0)
                throw new InvalidOperationException("ClinicBranchId is required.");
            using var transaction = db.Database.BeginTransaction();
            try
            {
                // The money transaction is built and saved first so that its generated
                // ClinicMoneyTransactionId exists before the package that points to it.
                ClinicMoneyTransaction clinicMoneyTransactionVisa = new();
                clinicMoneyTransactionVisa.TransactionTypeId = ClinicMoneyTransactionTypeEnum.PackageRecharge;
                clinicMoneyTransactionVisa.Code =await NextCode<ClinicMoneyTransaction>(clinicId);
                clinicMoneyTransactionVisa.ClinicId = clinicId;
                clinicMoneyTransactionVisa.In = model.PayVisa;
                clinicMoneyTransactionVisa.Out = 0;
                clinicMoneyTransactionVisa.CreatedDate = DateTime.UtcNow;
                clinicMoneyTransactionVisa.CreatedId = patientUserId;
                clinicMoneyTransactionVisa.TransactionDate = model.TransactionDate;
                clinicMoneyTransactionVisa.ClinicBranchId = model.ClinicBranchId;
                clinicMoneyTransactionVisa.ClinicLockerId = model.VisaLockerId.Value;
                clinicMoneyTransactionVisa.CreatedByType= UserTypeEnum.Patient;

                await db.ClinicMoneyTransactions.AddAsync(clinicMoneyTransactionVisa);
                await db.SaveChangesAsync();

                // The remaining package fields come from the model through AutoMapper; the
                // assignments after it replace whatever the mapping produced for code, clinic,
                // creator and patient.
                PatientMoneyPackage package = Mapper.Map<PatientMoneyPackage>(model);
                package.Code = await NextCode<PatientMoneyPackage>(clinicId);
                package.ClinicId = clinicId;
                package.CreatedId = patientUserId;
                package.CreatedDate = DateTime.UtcNow;
                package.CreatedByType = UserTypeEnum.Patient;
                package.VisaClinicMoneyTransactionId=clinicMoneyTransactionVisa.ClinicMoneyTransactionId;
                package.PatientId= await GetPatientId(patientUserId);

                await db.PatientMoneyPackages.AddAsync(package);

                await db.SaveChangesAsync();
                await transaction.CommitAsync();

                return await GetById(package.PatientMoneyPackageId, clinicId, patientUserId);

            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                await LogError(ex, model);
                // Unlike the other write methods, failures are rethrown after rollback and
                // logging, so the caller sees the exception rather than null.
                throw;
            }
        }
        #endregion

    }

}
