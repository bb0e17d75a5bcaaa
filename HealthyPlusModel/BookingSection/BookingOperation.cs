/*
 * Links one booking to one treatment; booking Insert adds one link per operation id.
 */
using HealthyPlusModel.OperationSection;

namespace HealthyPlusModel.BookingSection;

public class BookingOperation
{
    public int BookingOperationId { get; set; }
    public int BookingId { get; set; }
    public int OperationId { get; set; }
    public Operation Operation { get; set; } = null!;
}
