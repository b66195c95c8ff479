/*
 * Creates a dynamic value from a flag, a string value, a bit mask and an integer id.
 */
namespace NotificationPolicyCompiler_Contracts
{
    public interface INPDynamicValueFactory
    {
        INPDynamicValue Create(bool isOPVariable, string value, uint bitMask, int structureItemAccessPathRID);
    }
}
