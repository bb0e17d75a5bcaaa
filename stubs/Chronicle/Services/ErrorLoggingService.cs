// Stand-in for the outside logging library Chronicle, which no package registry serves:
// errors and their data go to the .NET logger.
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace Chronicle.Services;

public class ErrorLoggingService(ILogger<ErrorLoggingService> logger) : IErrorLoggingService
{
    public Task LogError(Exception exception, object? data)
    {
        logger.LogError(exception, "{Message} Data: {Data}", exception.Message, JsonSerializer.Serialize(data));
        return Task.CompletedTask;
    }
}
