/*
 * Func-like delegate whose second parameter is an out value; here it is used with a bool result.
 */
namespace NotificationPolicy_Contracts.Delegates
{
    public delegate TResult FuncWithOut<in TIn, TOut, out TResult>(TIn input, out TOut output);
}
