/*
 * Looks up and creates a clinic's bookings. Search narrows bookings by clinic, branch list, date
 * range and patient, can load each booking's operations, and hands the ordered query to the base
 * Page helper for counting and paging. Insert fills in the clinic, the next per-clinic code and
 * the creator, then saves the booking with one link row per operation.
 */
using Chronicle.Services;
using HealthyPlusCore.Enums;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.BookingSection;
using HealthyPlusModel;
using HealthyPlusModel.BookingSection;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper.BookingSection;

public class BookingCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
    : BaseCommonHelper(context, externalLogService, errorLogger, httpContextAccessor), IBookingCommonHelper
{
    public async Task<SearchResponseViewModel> Search(BookingSearchModel model, int clinicId, bool isClinicUser, bool withOperations, string? clinicUserId)
    {
        // A null phone list acts as empty, so only PatientId can then match; with PatientId also
        // null, no booking matches.
        var phones = model.PatientPhoneList ?? new List<string>();
        var query = db.Bookings.Where(s => s.ClinicId == clinicId
            && model.ClinicBranchList!.Contains(s.ClinicBranchId)
            && (model.DateFrom == null || s.Date >= model.DateFrom)
            && (model.DateTo == null || s.Date <= model.DateTo)
            && ((model.PatientId != null && s.PatientId == model.PatientId) || (s.PatientPhone != null && phones.Contains(s.PatientPhone))));
        if (withOperations)
            query = query.Include(s => s.BookingOperations).ThenInclude(s => s.Operation);
        // BookingId breaks ties between bookings on the same Date, so Skip and Take see the same
        // order from page to page.
        return await Page(query.OrderByDescending(s => s.Date).ThenByDescending(s => s.BookingId), model);
    }

    public async Task Insert(Booking booking, List<int> operationIds, int clinicId, UserTypeEnum userType, string userId)
    {
        booking.ClinicId = clinicId;
        booking.Code = await NextCode<Booking>(clinicId);
        booking.CreatedByType = userType;
        booking.CreatedId = userId;
        booking.CreatedDate = DateTime.UtcNow;
        booking.BookingOperations = operationIds.Select(id => new BookingOperation { OperationId = id }).ToList();
        await db.Bookings.AddAsync(booking);
        await db.SaveChangesAsync();
    }
}
