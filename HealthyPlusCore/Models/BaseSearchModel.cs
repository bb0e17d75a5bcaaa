namespace HealthyPlusCore.Models;

/// <summary>
/// Paging shared by every search model.
/// </summary>
public class BaseSearchModel
{
    public int Skip { get; set; }
    public int Take { get; set; } = 10;
}
