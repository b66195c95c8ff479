/*
 * Creates a new, empty runtime model for each items compiler run.
 */
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

public class NPRuntimeModelFactory : INPRuntimeModelFactory
{
    public INPRuntimeModel Create()
    {
        return new NPRuntimeModel();
    }
}
