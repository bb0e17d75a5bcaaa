namespace HealthyPlusCommonHelper;

public interface IUserInterfaceService
{
    /// <summary>
    /// The clinic id that the calling app sends in the ClinicId request header.
    /// </summary>
    Task<int> Get();
}
