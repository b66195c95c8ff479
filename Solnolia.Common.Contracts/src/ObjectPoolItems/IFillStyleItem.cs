namespace Solnolia.Common.Contracts.ObjectPoolItems
{
    /// <summary>
    /// A fill style object of the object pool, as the notification dialog settings refer to it (by ObjectId).
    /// </summary>
    public interface IFillStyleItem : IObjectPoolItem
    {
    }
}
