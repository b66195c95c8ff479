/*
 * Parameterless event delegate used by the DeleteRowEvent of IVMMain.
 */
namespace NotificationPolicy_Contracts.ViewModels
{
    public delegate void DeleteRowEventHandler();
}
