/*
 * Marker interface with no members, used as an opaque dynamic value type.
 */
namespace NotificationPolicyCompiler_Contracts
{
    public interface INPDynamicValue
    {
    }
}
