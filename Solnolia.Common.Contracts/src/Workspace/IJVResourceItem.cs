/*
 * A workspace item holding a settable resource namespace string.
 */
namespace Solnolia.Common.Contracts.Workspace
{
    public interface IJVResourceItem
    {
        string ResourceNamespace { get; set; }
    }
}
