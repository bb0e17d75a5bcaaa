namespace HealthyPlusCore.Models.Security;

public class IsAuthenticatedModel
{
    public bool IsAuthenticated { get; set; }
    public IsValidUserModel IsValidUserModel { get; set; } = new();
    /// <summary>
    /// An object, so JSON shows the patient's token whole.
    /// </summary>
    public object? AccessToken { get; set; }
}
