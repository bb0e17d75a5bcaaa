namespace PatientUserService;

/// <summary>
/// Marks the patient services; nothing is called through it.
/// </summary>
public interface IBaseService
{
}
