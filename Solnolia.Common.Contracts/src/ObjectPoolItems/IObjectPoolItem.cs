/*
 * Pool item identified by uint id; Changed passes subscribers no arguments.
 */
using System;

namespace Solnolia.Common.Contracts.ObjectPoolItems
{
    public interface IObjectPoolItem
    {
        uint ObjectId { get; }
        string Name { get; }
        string TypeName { get; }
        event Action Changed;
    }
}
