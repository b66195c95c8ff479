using System;
using NotificationPolicy_Contracts.Models;
using System.Collections.Generic;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.ObjectPoolItems;

namespace NotificationPolicy_Contracts.ViewModels
{
    public interface IVMNotificationSettingsService
    {
        /// <summary>
        /// Liest die Notification-Settings.
        /// </summary>
        void ReadNotificationSettings();

        /// <summary>
        /// Schreibt die Notification-Settings.
        /// </summary>
        void WriteNotificationSettings();

        /// <summary>
        /// Getter-Methode für die settings des Notification.
        /// </summary>
        /// <returns>Notification-Einstellungen.</returns>
        INotificationSettings GetNotificationSettings();

        /// <summary>
        /// Setzt die Notification-Settings.
        /// </summary>
        /// <param name="notificationSettings">Notification-Einstellungen.</param>
        void SetNotificationSettings(INotificationSettings notificationSettings);

        /// <summary>
        /// Getter-Methode für die general settings des Notification.
        /// </summary>
        INotificationGeneralSettings GetDefaultGeneralSettings();

        /// <summary>
        /// Getter-Methode für die dialog settings des Notification.
        /// </summary>
        INotificationDialogSettings GetDefaultDialogSettings();

        /// <summary>
        /// Getter-Methode für die <see cref="IObjectPoolItem"/>, welche in <see cref="INotificationSettings"/>
        /// referenziert werden.
        /// </summary>
        /// <returns>Liste von <see cref="IObjectPoolItem"/>.</returns>
        List<IObjectPoolItem> GetReferencedObjectPoolItems();

        /// <summary>
        /// Sets the read-only state of an item's EnableLogEntry, chosen by the item's ID.
        /// </summary>
        Action<Guid, bool> NotificationItemsSetReadOnlyAttributeEnableLogEntry { get; }
    }
}
