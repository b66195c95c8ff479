using System.Collections.Generic;

namespace NotificationPolicy_Contracts.Models
{
    /// <summary>
    /// Model zum Organisieren und Speichern der Einstellungen aller Notification-Items 
    /// Enthält einen <see cref="IEnumerable{T}"/> von <see cref="INotificationItem"/>.
    /// </summary>
    public interface INotificationModel
    {
        /// <summary>
        /// Replacing the whole sequence is how items are swapped.
        /// </summary>
        IEnumerable<INotificationItem> Items { get; set; }
    }
}
