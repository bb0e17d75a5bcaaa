/*
 * Contract for the patient-facing booking operations: free slots on a date, free days in a month,
 * search, create, and read one booking. Each operation is scoped by clinic id and patient user id,
 * and failures come back as empty lists or null.
 */
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.BookingSection;
using PatientModel.BookingSection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PatientUserService.BookingSection;

public interface IBookingService
{
    Task<List<string>> GetAvailableTimeSlots(DateTime targetDate, int doctorId, int operationId, int clinicId, string patientUserId, int clinicBranchId);
    Task<List<string>> GetAvailableDaysInMonth(int year, int month, int doctorId, int operationId, int clinicId, string patientUserId, int clinicBranchId);
    Task<SearchResponseViewModel?> Search(BookingSearchModel model, int clinicId, string patientUserId);
    Task<BookingViewModel?> Insert(BookingViewModel model, int clinicId, string patientUserId);
    Task<BookingViewModel?> GetById(int bookingId, int clinicId, string patientUserId);
}
