namespace HealthyPlusCore.Models.Security;

/// <summary>
/// JWT settings; both expirations are in days.
/// </summary>
public class TokenManagement
{
    public string Secret { get; set; } = "";
    public string Issuer { get; set; } = "";
    public int AccessExpiration { get; set; }
    public int RefreshExpiration { get; set; }
}
