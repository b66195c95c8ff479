/*
 * Resolves an object pool item from its numeric uint id.
 */
using Solnolia.Common.Contracts.ObjectPoolItems;

namespace Solnolia.Common.Contracts.ObjectPool
{
    public interface IObjectPool
    {
        IObjectPoolItem GetInterfaceObjectPoolItemById(uint objectId);
    }
}
