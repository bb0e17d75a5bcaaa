/*
 * A named group of treatments that belongs to one clinic.
 */
namespace HealthyPlusModel.OperationSection;

public class OperationCategory
{
    public int OperationCategoryId { get; set; }
    public int ClinicId { get; set; }
    public string? Name { get; set; }
}
