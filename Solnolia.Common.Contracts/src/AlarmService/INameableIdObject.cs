/*
 * Describes an object with a read-only name and a settable unsigned id, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.AlarmService
{
    [ComVisible(false)]
    public interface INameableIdObject
    {
        // Properties
        string Name { get; }
        uint Id { get; set; }
    }
}
