// Stand-in for the outside logging library Chronicle, which no package registry serves.
namespace Chronicle.Services;

public interface IErrorLoggingService
{
    Task LogError(Exception exception, object? data);
}
