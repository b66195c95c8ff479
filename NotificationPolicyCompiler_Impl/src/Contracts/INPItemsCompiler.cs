/*
 * Items compiler contract: Init takes dialog settings, HasItems reports whether there are items,
 * and Execute returns a boolean.
 */
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPItemsCompiler
    {
        bool HasItems();

        void Init(INotificationDialogSettings dialogSettings);

        bool Execute();
    }
}
