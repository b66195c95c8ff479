/*
 * Creates dialog settings from sizes and numeric ids only; the fill, line and font item properties
 * are not among its parameters.
 */
using System.Drawing;

namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationDialogSettingsFactory
    {
        INotificationDialogSettings Create(Size windowSize,
                                           uint fillAttributeId,
                                           uint lineAttributeId,
                                           uint fontAttributeId,
                                           uint fontSizeScaleFactor,
                                           uint cornerDiameter,
                                           Size iconSize);
    }
}
