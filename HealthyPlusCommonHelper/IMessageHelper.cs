namespace HealthyPlusCommonHelper;

/// <summary>
/// Nothing on the patient side calls a member of it.
/// </summary>
public interface IMessageHelper
{
}
