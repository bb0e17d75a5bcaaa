/*
 * Takes the clinic id from the current request's ClinicId header; a missing or non-numeric value
 * makes int.Parse throw.
 */
using Microsoft.AspNetCore.Http;

namespace HealthyPlusCommonHelper;

public class UserInterfaceService(IHttpContextAccessor httpContextAccessor) : IUserInterfaceService
{
    public Task<int> Get()
        => Task.FromResult(int.Parse(httpContextAccessor.HttpContext!.Request.Headers["ClinicId"].ToString()));
}
