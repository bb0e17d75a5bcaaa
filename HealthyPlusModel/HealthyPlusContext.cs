/*
 * EF Core context for the clinic data, holding every entity set that the helpers query: bookings,
 * patients' money and bundles, treatments and their records, doctors, branches, lockers and clinic
 * settings. Each DbSet property is a shortcut to Set<T>() rather than a stored field, so the
 * context alone tracks changes and saves them. A helper shares one context across its queries, so
 * a SaveChangesAsync call writes everything tracked since the last save.
 */
using HealthyPlusModel.BookingSection;
using HealthyPlusModel.BundleSection;
using HealthyPlusModel.ClinicSection;
using HealthyPlusModel.LoyaltySection;
using HealthyPlusModel.MedicalStaffSection;
using HealthyPlusModel.OperationRecordSection;
using HealthyPlusModel.OperationSection;
using HealthyPlusModel.PatientSection;
using HealthyPlusModel.PatientSection.PatientPackageSection;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusModel;

public class HealthyPlusContext(DbContextOptions<HealthyPlusContext> options) : DbContext(options)
{
    public DbSet<Patient> Patients => Set<Patient>();
    public DbSet<PatientUser> PatientUsers => Set<PatientUser>();
    public DbSet<PatientRefreshToken> PatientRefreshTokens => Set<PatientRefreshToken>();
    public DbSet<PatientBundle> PatientBundles => Set<PatientBundle>();
    /// <summary>
    /// PatientSummary adds these up into a patient's balance, and the money transaction search
    /// pages through them.
    /// </summary>
    public DbSet<PatientMoneyTransaction> PatientMoneyTransactions => Set<PatientMoneyTransaction>();
    public DbSet<PatientMoneyPackage> PatientMoneyPackages => Set<PatientMoneyPackage>();
    public DbSet<ReturnedPatientMoneyPackage> ReturnedPatientMoneyPackages => Set<ReturnedPatientMoneyPackage>();
    public DbSet<ClinicBranch> ClinicBranches => Set<ClinicBranch>();
    public DbSet<ClinicLocker> ClinicLockers => Set<ClinicLocker>();
    public DbSet<ClinicMoneyTransaction> ClinicMoneyTransactions => Set<ClinicMoneyTransaction>();
    /// <summary>
    /// ClinicConfig reads the Value of the first row for a clinic and config type and deserializes
    /// it.
    /// </summary>
    public DbSet<ClinicConfiguration> ClinicConfigurations => Set<ClinicConfiguration>();
    /// <summary>
    /// The booking helper searches and inserts these; each new booking's Code comes from NextCode.
    /// </summary>
    public DbSet<Booking> Bookings => Set<Booking>();
    public DbSet<BookingOperation> BookingOperations => Set<BookingOperation>();
    public DbSet<OperationRecord> OperationRecords => Set<OperationRecord>();
    public DbSet<OperationRecordReceipt> OperationRecordReceipts => Set<OperationRecordReceipt>();
    public DbSet<PatientFile> PatientFiles => Set<PatientFile>();
    public DbSet<Operation> Operations => Set<Operation>();
    public DbSet<OperationCategory> OperationCategories => Set<OperationCategory>();
    public DbSet<Bundle> Bundles => Set<Bundle>();
    public DbSet<Doctor> Doctors => Set<Doctor>();
    /// <summary>
    /// Looked up by weekday to get a doctor's hours at a branch.
    /// </summary>
    public DbSet<DoctorWorkingTime> DoctorWorkingTimes => Set<DoctorWorkingTime>();
    /// <summary>
    /// Per-doctor treatment minutes; with no matching row the lookup gives 0.
    /// </summary>
    public DbSet<DoctorOperationTime> DoctorOperationTimes => Set<DoctorOperationTime>();
    public DbSet<PatientLoyaltyPointTransaction> PatientLoyaltyPointTransactions => Set<PatientLoyaltyPointTransaction>();
}
