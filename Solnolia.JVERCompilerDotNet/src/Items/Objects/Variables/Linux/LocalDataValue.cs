/*
 * One NodeId and initial value entry of the JSON local data file.
 */
namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables.Linux
{
    public class LocalDataValue
    {
        public string NodeId { get; set; }
        public object Value { get; set; }
    }
}
