/*
 * Creates dialog settings by passing every argument unchanged, with no validation, to the
 * NotificationDialogSettings constructor and returns the result through its interface; the style
 * item properties start null.
 */
using System.Drawing;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	public class NotificationDialogSettingsFactory : INotificationDialogSettingsFactory
	{
		public INotificationDialogSettings Create(Size windowSize, uint fillAttributeId, uint lineAttributeId, uint fontAttributeId, uint fontSizeScaleFactor, uint cornerDiameter, Size iconSize)
		{
			return new NotificationDialogSettings(windowSize, fillAttributeId, lineAttributeId, fontAttributeId, fontSizeScaleFactor, cornerDiameter, iconSize);
		}
	}
}
