/*
 * Serves a patient's booking flow in one clinic: free time slots for a doctor, operation and
 * branch on a date, the days of a month that have any free slot, searching and reading the
 * patient's own bookings, and creating a booking. Free slots come from the private
 * GetAvailableTimeSlots. It asks the working-time helper for the doctor's hours that day, and
 * BuildSlots cuts those hours into back-to-back slots of the operation's length, dropping any that
 * overlap an existing booking. Insert re-runs that slot check inside a database transaction, hands
 * the booking to the shared booking helper, then reads it back through GetById. Each public method
 * logs exceptions with its inputs and returns an empty list or null.
 */
using AutoMapper;
using Chronicle.Services;
using HealthyPlusCommonHelper.BookingSection;
using HealthyPlusCommonHelper.MedicalStaffSection;
using HealthyPlusCore.Enums;
using HealthyPlusCore.Helpers;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.BookingSection;
using HealthyPlusModel;
using HealthyPlusModel.BookingSection;
using Microsoft.EntityFrameworkCore;
using PatientModel.BookingSection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace PatientUserService.BookingSection;

public class BookingService : BaseService, IBookingService
{
    private readonly IDoctorOperationTimeCommonHelper _doctorOperationTimeCommonHelper;
    private readonly IDoctorWorkingTimeCommonHelper _doctorWorkingTimeCommonHelper;
    private readonly IBookingCommonHelper _bookingCommonHelper;
    public BookingService(HealthyPlusContext db, IExternalApiLoggingService externalLogService, IMapper mapper, IDoctorOperationTimeCommonHelper doctorOperationTimeCommonHelper, IDoctorWorkingTimeCommonHelper doctorWorkingTimeCommonHelper, IBookingCommonHelper bookingCommonHelper, IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor) : base(db, externalLogService, mapper, errorLogger, httpContextAccessor)
    {
        _doctorOperationTimeCommonHelper = doctorOperationTimeCommonHelper;
        _doctorWorkingTimeCommonHelper = doctorWorkingTimeCommonHelper;
        _bookingCommonHelper = bookingCommonHelper;
    }

    /// <summary>
    /// patientUserId is not used here; the call goes to the private overload without it. A logged
    /// error also returns an empty list, so callers cannot tell a failure from a day with no free
    /// slots.
    /// </summary>
    public async Task<List<string>> GetAvailableTimeSlots(DateTime targetDate, int doctorId, int operationId, int clinicId, string patientUserId, int clinicBranchId)
    {
        try
        {
            return await GetAvailableTimeSlots(targetDate, doctorId, operationId, clinicId, clinicBranchId);
        }
        catch (Exception ex)
        {
            await LogError(ex, new { targetDate, doctorId, operationId, clinicBranchId });
            return new List<string>();
        }
    }

    public async Task<List<string>> GetAvailableDaysInMonth(int year, int month, int doctorId, int operationId, int clinicId, string patientUserId, int clinicBranchId)
    {
        try
        {
            // Years before 2000 and months outside 1 to 12 give an empty list instead of letting
            // DateTime.DaysInMonth throw.
            if (year < 2000 || month < 1 || month > 12) return new List<string>();

            int daysInMonth = DateTime.DaysInMonth(year, month);
            DateTime today = DateTimeHelper.ResetTime(DateTime.Today);
            List<string> availableDays = new List<string>();

            for (int day = 1; day <= daysInMonth; day++)
            {
                DateTime date = DateTimeHelper.ResetTime(new DateTime(year, month, day));
                // Only past days are skipped. Today is still checked in full, so slots earlier
                // than the current time of day are not removed here.
                if (date < today) continue;

                // Each remaining day runs its own slot computation with its own database queries.
                // A 31-day month checked from its first day makes 31 such calls.
                List<string> slots = await GetAvailableTimeSlots(date, doctorId, operationId, clinicId, clinicBranchId);
                // A day is listed as soon as it has one free slot, and is written in "yyyy-MM-dd"
                // form.
                if (slots.Count > 0) availableDays.Add(date.ToString("yyyy-MM-dd"));
            }

            return availableDays;
        }
        catch (Exception ex)
        {
            await LogError(ex, new { year, month, doctorId, operationId, clinicBranchId });
            return new List<string>();
        }
    }

    public async Task<SearchResponseViewModel?> Search(BookingSearchModel model, int clinicId, string patientUserId)
    {
        try
        {
            // Widens the range to whole days, so bookings anywhere on the last day still match.
            model.DateFrom = DateTimeHelper.ChangeTime(model.DateFrom, 0, 0, 0, 0);
            model.DateTo = DateTimeHelper.ChangeTime(model.DateTo, 23, 59, 59, 0);
            // Patient id and phone variants are taken from the signed-in user and overwrite
            // whatever the caller put in the model.
            model.PatientId = await GetPatientId(patientUserId);
            model.PatientPhoneList = await GetPatientPhoneVariants(patientUserId);

            // A missing or empty branch list means every branch of the clinic.
            if (model.ClinicBranchList == null || model.ClinicBranchList.Count == 0)
                model.ClinicBranchList = await db.ClinicBranches
                    .Where(b => b.ClinicId == clinicId)
                    .Select(b => b.ClinicBranchId)
                    .ToListAsync();

            return await _bookingCommonHelper.Search(model, clinicId, false, true, null);
        }
        catch (Exception ex)
        {
            await LogError(ex, model);
            return null;
        }
    }

    public async Task<BookingViewModel?> GetById(int bookingId, int clinicId, string patientUserId)
    {
        try
        {
            int patientId = await GetPatientId(patientUserId);
            List<string> patientPhones = await GetPatientPhoneVariants(patientUserId);
            // A booking matches only if it belongs to the clinic and either carries the patient's
            // id or has a non-empty phone equal to one of the patient's phone variants. Bookings
            // entered by phone for this patient are therefore visible too. Any other booking id
            // gives null.
            var booking = await db.Bookings.FirstOrDefaultAsync(s => s.BookingId == bookingId && s.ClinicId == clinicId && (s.PatientId == patientId || (!string.IsNullOrEmpty(s.PatientPhone) && patientPhones.Contains(s.PatientPhone))));
            if (booking is null) return null;
            BookingViewModel bookingModel = Mapper.Map<BookingViewModel>(booking);
            var bookingOperations = await db.BookingOperations.Where(s => s.BookingId == booking.BookingId).Include(s => s.Operation).ToListAsync();
            // First() throws when the booking has no operation rows, and the catch then logs and
            // returns null. Only the first operation's id is exposed.
            bookingModel.OperationId = bookingOperations.First().OperationId;
            // Joins the stored start and end with " - " to rebuild the slot text.
            bookingModel.TimeSlot = booking.StartTime + " - " + booking.EndTime;
            return bookingModel;
        }
        catch (Exception ex)
        {
            await LogError(ex, bookingId);
            return null;
        }
    }
    public async Task<BookingViewModel?> Insert(BookingViewModel model, int clinicId, string patientUserId)
    {
        // One transaction covers both the slot check and the helper's insert. It is committed only
        // after the insert returns and is rolled back on any exception.
        var transaction = db.Database.BeginTransaction();
        try
        {
            Booking booking = Mapper.Map<Booking>(model);
            // TimeSlot must contain '-'. For example, "09:00 - 09:30" gives "09:00" and "09:30"
            // after Trim. Without '-', index 1 throws and the catch returns null.
            var splitTimeSlot = model.TimeSlot.Split('-');
            booking.StartTime = splitTimeSlot[0].Trim();
            booking.EndTime = splitTimeSlot[1].Trim();
            booking.PatientId = await GetPatientId(patientUserId);
            booking.BookingStatusId = 1;
            booking.CreatedByType = UserTypeEnum.PatientUser;
            booking.PatientName = model.fullName;
            booking.PatientPhone = model.phoneNumber;
            List<string> availableSlots = await GetAvailableTimeSlots(model.Date, model.DoctorId, model.OperationId, clinicId, model.ClinicBranchId);
            // The requested text must appear exactly in the freshly computed free list. A slot
            // taken since the patient loaded the list is refused with null, as is a differently
            // formatted string, and the transaction is disposed without a commit.
            if (!availableSlots.Contains(model.TimeSlot)) return null;
            await _bookingCommonHelper.Insert(booking, new List<int>() { model.OperationId }, clinicId, UserTypeEnum.PatientUser, patientUserId);
            await transaction.CommitAsync();
            // Reading back through GetById applies the same ownership filter to the new row.
            return await GetById(booking.BookingId, clinicId, patientUserId);
        }
        catch (Exception ex)
        {
            await transaction.RollbackAsync();
            await LogError(ex, model);
            return null;
        }
        finally
        {
            // Runs on every path, including the early null return that neither commits nor rolls
            // back.
            if (transaction is not null)
                transaction.Dispose();
        }
    }
    /// <summary>
    /// GET AVAILABLE TIME SLOTS FOR A SPECIFIC DOCTOR
    /// </summary>
    /// <param name="targetDate">Target date to check for available time slots</param>
    /// <returns>List of available time slots</returns>
    private async Task<List<string>> GetAvailableTimeSlots(DateTime targetDate, int doctorId, int operationId, int clinicId, int clinicBranchId)
    {
        // A null result means the doctor does not work that date at this branch, so no slots are
        // offered.
        var workingHours = await _doctorWorkingTimeCommonHelper.GetWorkingHoursForDate(clinicId, doctorId, clinicBranchId, targetDate);
        if (workingHours == null) return new List<string>();

        return await BuildSlots(targetDate, doctorId, operationId, clinicId, clinicBranchId, workingHours.Value.StartTime, workingHours.Value.EndTime);
    }

    private async Task<List<string>> BuildSlots(DateTime targetDate, int doctorId, int operationId, int clinicId, int clinicBranchId, TimeSpan startTime, TimeSpan endTime)
    {
        // The half-open range from midnight to the next midnight catches bookings stored with any
        // time of day.
        DateTime dateOnly = DateTimeHelper.ResetTime(targetDate);
        DateTime nextDay = dateOnly.AddDays(1);

        // get all the bookings for the doctor on this day
        List<(TimeSpan StartTime, TimeSpan EndTime)> bookedTimeSlots = (
            await db.Bookings
                    .Where(b => b.ClinicId == clinicId
                     && b.DoctorId == doctorId
                     && b.ClinicBranchId == clinicBranchId
                     && b.Date >= dateOnly
                     && b.Date < nextDay
                     && !string.IsNullOrEmpty(b.StartTime)
                     && !string.IsNullOrEmpty(b.EndTime))
                    .Select(b => new
                    {
                        b.StartTime,
                        b.EndTime
                    })
                    .ToListAsync()
        ).Select(b => (
            StartTime: DateTimeHelper.ParseTime(b.StartTime),
            EndTime: DateTimeHelper.ParseTime(b.EndTime)
        )).ToList();

        // get the estimated operation time
        int operationDuration = await _doctorOperationTimeCommonHelper.CalculateDoctorOperationTime(operationId, doctorId, clinicId);
        // A zero duration would never advance the loop below, so no slots are returned instead.
        if (operationDuration == 0) return new List<string>();

        // start timeslots
        List<string> availableTimeSlots = new List<string>();
        var currentTime = startTime;

        // Slots are laid back to back from the start of working hours, and only those ending at or
        // before the end are kept. For example, hours 09:00–10:45 with a 30-minute operation try
        // slots starting at 09:00, 09:30 and 10:00. The slot 10:30–11:00 would pass the end, so it
        // is never tried.
        while (currentTime + TimeSpan.FromMinutes(operationDuration) <= endTime)
        {
            var slotStart = currentTime;
            var slotEnd = currentTime + TimeSpan.FromMinutes(operationDuration);

            // A slot conflicts when it starts inside a booking, ends inside one, or fully covers
            // one. For example, a booking at 09:15–09:45 blocks both 09:00–09:30 and 09:30–10:00.
            // Touching edges are allowed, so a slot ending at 09:15 is free.
            bool isConflict = bookedTimeSlots.Any(b =>
                (slotStart >= b.StartTime && slotStart < b.EndTime) ||
                (slotEnd > b.StartTime && slotEnd <= b.EndTime) ||
                (slotStart <= b.StartTime && slotEnd >= b.EndTime)
            );

            if (!isConflict)
                availableTimeSlots.Add(DateTimeHelper.FormatTimeSlot(slotStart, slotEnd));

            // The step is the full duration, so a blocked slot is not retried at a later offset. A
            // free gap that does not line up with this grid is not offered.
            currentTime = currentTime + TimeSpan.FromMinutes(operationDuration);
        }

        return availableTimeSlots;
    }
}
