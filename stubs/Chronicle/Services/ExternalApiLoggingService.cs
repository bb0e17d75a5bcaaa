// Stand-in for the outside logging library Chronicle, which no package registry serves.
namespace Chronicle.Services;

public class ExternalApiLoggingService : IExternalApiLoggingService
{
}
