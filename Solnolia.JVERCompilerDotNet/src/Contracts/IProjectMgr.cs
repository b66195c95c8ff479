/*
 * Gives the Linux communication export what it needs from a project: the factory, the variables,
 * and the config and local data file paths.
 */
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using System.Collections.Generic;

namespace Solnolia.JVERCompilerDotNet.Contracts
{
    public interface IProjectMgr
    {
        ILinuxCommunicationFactory LinuxComFactory { get; set; }

        IEnumerable<VariableBase> Variables { get; }

        string LinuxCommunicationConfigFile { get; }

        string LinuxCommunicationLocalDataFile { get; }
    }
}
