// Stand-in for the outside logging library Chronicle, which no package registry serves.
// Nothing here calls a member of it.
namespace Chronicle.Services;

public interface IExternalApiLoggingService
{
}
