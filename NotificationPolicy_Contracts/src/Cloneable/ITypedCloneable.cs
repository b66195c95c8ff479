/*
 * Generic deep-copy contract that returns the declared interface type instead of object.
 */
namespace NotificationPolicy_Contracts.Cloneable
{
    public interface ITypedCloneable<T>
    {
        T CreateDeepCopy();
    }
}
