/*
 * Output list service that also receives its view and handles WPF tooltip-opening events.
 */
using System.Windows.Controls;
using OutputWindow_Contracts.Views;

namespace OutputWindow_Contracts.ViewModels
{
    public interface IOutputListViewModel : IOutputListService
    {
        void SetView(IOutputListView view);
        void OnToolTipOpening(ToolTipEventArgs e);
    }
}
