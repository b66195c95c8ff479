namespace Solnolia.Common.Contracts.ObjectPoolItems
{
    /// <summary>
    /// A line style object of the object pool, as the notification dialog settings refer to it (by ObjectId).
    /// </summary>
    public interface ILineStyleItem : IObjectPoolItem
    {
    }
}
