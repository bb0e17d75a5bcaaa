/*
 * The refresh route signs in again only when PatientUser here is set.
 */
using HealthyPlusModel.PatientSection;

namespace PatientModel.PatientSection;

public class GetRefreshTokenModel
{
    public PatientRefreshToken? RefreshToken { get; set; }
    public PatientUser? PatientUser { get; set; }
}
