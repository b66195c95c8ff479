/*
 * An object tied to a project Guid and a resource id string.
 */
using System;

namespace Solnolia.Common.Contracts.ObjectPool
{
    public interface IPoolableObject
    {
        Guid ProjectGuid { get; set; }
        string ResourceID { get; set; }
    }
}
