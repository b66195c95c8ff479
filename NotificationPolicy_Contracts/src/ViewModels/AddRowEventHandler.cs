/*
 * Parameterless event delegate used by the AddRowEvent of IVMMain.
 */
namespace NotificationPolicy_Contracts.ViewModels
{
    public delegate void AddRowEventHandler();
}
