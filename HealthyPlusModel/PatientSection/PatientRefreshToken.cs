/*
 * A stored refresh token with its issue and expiry times in UTC; the tests expect each token to
 * sign in only once.
 */
namespace HealthyPlusModel.PatientSection;

public class PatientRefreshToken
{
    public string Id { get; set; } = "";
    /// <summary>
    /// The patient user's id.
    /// </summary>
    public string PatientId { get; set; } = "";
    public string Token { get; set; } = "";
    public DateTime ExpiresUtc { get; set; }
    public DateTime IssuedUtc { get; set; }
}
