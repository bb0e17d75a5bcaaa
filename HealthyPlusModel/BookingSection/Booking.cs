/*
 * A booking with one doctor at a clinic branch, linked to its treatments through
 * BookingOperations.
 */
using HealthyPlusCore.Enums;

namespace HealthyPlusModel.BookingSection;

public class Booking
{
    public int BookingId { get; set; }
    public int ClinicId { get; set; }
    /// <summary>
    /// Per-clinic number set by NextCode, one more than the clinic's highest.
    /// </summary>
    public int Code { get; set; }
    public int ClinicBranchId { get; set; }
    public int DoctorId { get; set; }
    public DateTime Date { get; set; }
    /// <summary>
    /// "09:00" and the like.
    /// </summary>
    public string? StartTime { get; set; }
    public string? EndTime { get; set; }
    /// <summary>
    /// Booking Search can find the booking by PatientId or by PatientPhone.
    /// </summary>
    public int? PatientId { get; set; }
    public string? PatientPhone { get; set; }
    public string? PatientName { get; set; }
    public int BookingStatusId { get; set; }
    public string? CreatedId { get; set; }
    public DateTime CreatedDate { get; set; }
    public UserTypeEnum CreatedByType { get; set; }
    public List<BookingOperation> BookingOperations { get; set; } = new();
}
