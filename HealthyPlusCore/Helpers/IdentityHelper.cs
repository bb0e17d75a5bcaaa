using Microsoft.AspNetCore.Identity;

namespace HealthyPlusCore.Helpers;

/// <summary>
/// Password hashing, handed on to ASP.NET Core Identity's PasswordHasher.
/// </summary>
public static class IdentityHelper
{
    private static readonly PasswordHasher<object> Hasher = new();

    public static string HashPassword(string password) => Hasher.HashPassword(null!, password);

    public static bool VerifyHashedPassword(string hashedPassword, string password)
        => Hasher.VerifyHashedPassword(null!, hashedPassword, password) != PasswordVerificationResult.Failed;
}
