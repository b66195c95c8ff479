namespace Solnolia.Common.Components.CommandTaskHandler
{
    /// <summary>
    /// An object that command transactions run on; transactions on the same source run one after another.
    /// </summary>
    public interface ITransactionSource
    {
    }
}
