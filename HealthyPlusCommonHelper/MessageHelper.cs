/*
 * Implementation of IMessageHelper; neither declares any members.
 */
namespace HealthyPlusCommonHelper;

public class MessageHelper : IMessageHelper
{
}
