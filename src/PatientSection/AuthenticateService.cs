/*
 * Issues a signed JWT access token and a stored refresh token for a patient user. One entry point
 * first checks the username and password, the other accepts an already-loaded PatientUser. Both
 * fill an IsAuthenticatedModel and pass it to AuthenticatedCore. That method signs with
 * HMAC-SHA256 using the configured secret and issuer and sets the access lifetime in days. It then
 * saves a refresh token through the patient user service. IsAuthenticated stays false unless that
 * save succeeds.
 */
using AutoMapper;
using HealthyPlusCore.Helpers;
using HealthyPlusCore.Models;
using HealthyPlusCore.Models.Security;
using HealthyPlusModel.PatientSection;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using PatientModel.PatientSection;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

namespace PatientUserService.PatientSection
{
    public class AuthenticateService(IPatientUserService patientUserService,IOptions<TokenManagement> tokenManagement,IMapper mapper)
        : IAuthenticateService
    {
        private readonly TokenManagement tokenManagement = tokenManagement.Value;

        /// <summary>
        /// Missing credentials or a failed check return a model with IsAuthenticated false and no
        /// token, rather than throwing.
        /// </summary>
        public async Task<IsAuthenticatedModel> IsAuthenticated(TokenRequest request)
        {
            var result = new IsAuthenticatedModel();

            // Validate both Username and Password
            if (string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Password))
            {
                return result;
            }

            // Pass both Username and Password to the service
            var validUser = await patientUserService.IsValidUser(
                request.Username,
                request.Password
            );

            if (!validUser.IsValidUser || string.IsNullOrEmpty(validUser.UserId))
            {
                return result;
            }

            result.IsValidUserModel = validUser;
            return await AuthenticatedCore(result);
        }

        /// <summary>
        /// Marks the user valid without any credential check, so it relies on the caller having
        /// already identified the user.
        /// </summary>
        public async Task<IsAuthenticatedModel> IsAuthenticated(PatientUser user)
        {
            IsAuthenticatedModel result = new()
            {
                IsValidUserModel = new()
                {
                    UserId = user.Id,
                    IsValidUser = true,
                    User = await patientUserService.GetLoginProfile(user),
                    ClinicId = user.ClinicId
                }
            };
            return await AuthenticatedCore(result);
        }

        private async Task<IsAuthenticatedModel> AuthenticatedCore(IsAuthenticatedModel model)
        {
            // The token carries only the user id and clinic id; no audience or not-before time is
            // set.
            Claim[] claims = [
                new (ClaimTypes.NameIdentifier, model.IsValidUserModel.UserId),
                new ("ClinicId", model.IsValidUserModel.ClinicId.ToString()),
            ];
            SigningCredentials creds = new(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(tokenManagement.Secret)), SecurityAlgorithms.HmacSha256);
            // Expiration is recomputed separately for the response, so it can differ slightly from
            // the token's own expiry.
            JwtSecurityToken jwtToken = new(tokenManagement.Issuer, null, claims, null, DateTime.UtcNow.AddDays(tokenManagement.AccessExpiration), creds);

            // build & save a refresh token
            var refresh = BuildRefreshToken(model.IsValidUserModel.UserId);
            var refreshResponse = await patientUserService.SaveRefreshToken(refresh);

            // A negative save result leaves the model unauthenticated and discards the signed
            // token.
            if (refreshResponse < 0)
                return model;

            // mark authenticated before returning
            model.IsAuthenticated = true;

            // build AccessToken metadata
            model.AccessToken = new PatientAccessToken
            {
                Token = new JwtSecurityTokenHandler().WriteToken(jwtToken),
                Expiration = DateTime.UtcNow.AddDays(tokenManagement.AccessExpiration),
                Refresh = mapper.Map<RefreshTokenDto>(refresh),
                Profile = (PatientViewModel)model.IsValidUserModel.User
            };

            return model;
        }

        /// <summary>
        /// The token value is a hash of a new GUID. PatientId receives the patient user id, not the
        /// numeric patient id.
        /// </summary>
        private PatientRefreshToken BuildRefreshToken(string userId)
        {
            return new()
            {
                PatientId = userId,
                Token = IdentityHelper.HashPassword(Guid.NewGuid().ToString()),
                ExpiresUtc = DateTime.UtcNow.AddDays(tokenManagement.RefreshExpiration),
                IssuedUtc = DateTime.UtcNow,
                Id = Guid.NewGuid().ToString(),
            };
        }
    }
}
