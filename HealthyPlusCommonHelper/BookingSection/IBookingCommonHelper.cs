using HealthyPlusCore.Enums;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.BookingSection;
using HealthyPlusModel.BookingSection;

namespace HealthyPlusCommonHelper.BookingSection;

public interface IBookingCommonHelper
{
    /// <summary>
    /// The clinic's bookings in the model's branches and dates whose PatientId is the model's or
    /// whose PatientPhone is in its phone list, newest first, paged. The patient side passes
    /// false for isClinicUser and null for clinicUserId.
    /// </summary>
    Task<SearchResponseViewModel> Search(BookingSearchModel model, int clinicId, bool isClinicUser, bool withOperations, string? clinicUserId);
    Task Insert(Booking booking, List<int> operationIds, int clinicId, UserTypeEnum userType, string userId);
}
