using System.Text.Json;
using Chronicle.Services;
using HealthyPlusCore.Enums;
using HealthyPlusCore.Models;
using HealthyPlusModel;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace HealthyPlusCommonHelper;

public class BaseCommonHelper(HealthyPlusContext context, IExternalApiLoggingService externalLogService,
    IErrorLoggingService errorLogger, IHttpContextAccessor httpContextAccessor)
{
    protected readonly HealthyPlusContext db = context;

    public Task LogError(Exception ex, object? data) => errorLogger.LogError(ex, data);

    /// <summary>
    /// The clinic's config of that type read from its JSON, or null when the clinic has none.
    /// </summary>
    public async Task<T?> ClinicConfig<T>(int clinicId, ClinicConfigTypeEnum type) where T : class
    {
        var value = await db.ClinicConfigurations.Where(s => s.ClinicId == clinicId && s.Type == type)
            .Select(s => s.Value).FirstOrDefaultAsync();
        return value == null ? null : JsonSerializer.Deserialize<T>(value);
    }

    /// <summary>
    /// The highest Code of T in the clinic plus one, so 1 for the first.
    /// </summary>
    public async Task<int> NextCode<T>(int clinicId) where T : class
        => (await db.Set<T>().Where(s => EF.Property<int>(s, "ClinicId") == clinicId)
            .MaxAsync(s => (int?)EF.Property<int>(s, "Code")) ?? 0) + 1;

    /// <summary>
    /// The page of the query that the model asks for, with the count of all its rows.
    /// </summary>
    protected static async Task<SearchResponseViewModel> Page<T>(IQueryable<T> query, BaseSearchModel model) => new()
    {
        Total = await query.CountAsync(),
        Data = await query.Skip(model.Skip).Take(model.Take).ToListAsync()
    };
}
