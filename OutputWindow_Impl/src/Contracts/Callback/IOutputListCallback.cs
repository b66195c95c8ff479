/*
 * Callbacks that give an output list item's tooltip text and handle a go-to-context request for an
 * item.
 */
using OutputWindow_Contracts.Models;

namespace OutputWindow_Contracts.Callback
{
    public interface IOutputListCallback
    {
        string OnGetToolTip(IOutputListItem outputListItem);
        void OnGoToContext(IOutputListItem outputListItem);
    }
}
