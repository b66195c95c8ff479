using DevExpress.Mvvm.Xpf;
using DevExpress.Xpf.Bars;
using NotificationPolicy_Contracts.UiModels;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace NotificationPolicy_Contracts.ViewModels
{
    public interface IVMMain
    {
        /// <summary>
        /// The grid binds to this collection; LoadItemsToPropertyGrid refills it.
        /// </summary>
        ObservableCollection<IUiNotificationItem> Items { get; }

        ObservableCollection<IUiNotificationItem> SelectedItems { get; set; }

        event AddRowEventHandler AddRowEvent;

        event DeleteRowEventHandler DeleteRowEvent;

        /// <summary>
        /// Handles the grid's new-row event, where defaults for an added item are set.
        /// </summary>
        void AddingNewRow(NewRowArgs args);

        void ContextMenuAdd(ItemClickEventArgs args);

        void ContextMenuDelete(ItemClickEventArgs args);

        void ClearControl();

        /// <summary>
        /// Setter-Methode für ein konvertiertes Model.
        /// </summary>
        /// <param name="model">konvertierte Model</param>
        void SetModel(IUiNotificationModel model);

        /// <summary>
        /// Adds the entries of the notificationItems to a new collection and updates the propertygrid.
        /// </summary>
        void LoadItemsToPropertyGrid();

        event PropertyChangedEventHandler PropertyChanged;
    }
}
