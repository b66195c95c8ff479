/*
 * Builds an NPDynamicValue from the four parts the validator returns, so the items compiler can be
 * given a substitute factory.
 */
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

public class NPDynamicValueFactory : INPDynamicValueFactory
{
    public INPDynamicValue Create(
        bool isOPVariable, string value, uint bitMask, int structureItemAccessPathRID)
    {
        return new NPDynamicValue(isOPVariable, value, bitMask, structureItemAccessPathRID);
    }
}
