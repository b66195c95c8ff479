using Solnolia.Common.Contracts.ObjectPoolItems;
using NotificationPolicy_Contracts.UiModels;
using System.Collections.Generic;

namespace NotificationPolicy_Contracts.ViewModels
{
    public interface IVMNotificationItemsService
    {
        /// <summary>
        /// Liest die Notification-Items, welche später in der Mainview angezeigt werden sollen.
        /// </summary>
        void ReadNotificationItems();

        /// <summary>
        /// Getter-Methode für die Notification Item-Liste.
        /// </summary>
        /// <returns><see cref="IUiNotificationModel"/> mit den <see cref="IUiNotificationItem"/>.</returns>
        IUiNotificationModel GetNotificationItems();

        /// <summary>
        /// Setzt die Liste der Notification-Items.
        /// </summary>
        void SetNotificationItems();

        /// <summary>
        /// Getter-Methode für die referenzierten <see cref="IObjectPoolItem"/>.
        /// </summary>
        /// <returns>Liste von <see cref="IObjectPoolItem"/>.</returns>
        List<IObjectPoolItem> GetReferencedObjectPoolItems();
    }
}
