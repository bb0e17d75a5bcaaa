namespace PatientModel.BookingSection;

public class BookingViewModel
{
    public int BookingId { get; set; }
    public DateTime Date { get; set; }
    public int DoctorId { get; set; }
    public int ClinicBranchId { get; set; }
    public int OperationId { get; set; }
    /// <summary>
    /// "09:00 - 09:25", one of the free slots of the day.
    /// </summary>
    public string TimeSlot { get; set; } = "";
    public string? fullName { get; set; }
    public string? phoneNumber { get; set; }
    public int BookingStatusId { get; set; }
}
