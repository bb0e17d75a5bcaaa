/*
 * A signed access token with its expiry, plus the refresh token and the profile that are sent
 * beside it at sign-in.
 */
using HealthyPlusCore.Models.Security;

namespace PatientModel.PatientSection;

public class PatientAccessToken
{
    public string Token { get; set; } = "";
    public DateTime Expiration { get; set; }
    public RefreshTokenDto Refresh { get; set; } = new();
    public PatientViewModel Profile { get; set; } = new();
}
