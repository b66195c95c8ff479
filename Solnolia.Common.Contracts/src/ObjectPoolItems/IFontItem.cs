namespace Solnolia.Common.Contracts.ObjectPoolItems
{
    /// <summary>
    /// A font object of the object pool, as the notification dialog settings refer to it (by ObjectId).
    /// </summary>
    public interface IFontItem : IObjectPoolItem
    {
    }
}
