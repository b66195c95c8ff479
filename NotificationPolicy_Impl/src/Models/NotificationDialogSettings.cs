/*
 * Holds the notification dialog's layout values as a data contract: window and icon sizes, three
 * numeric style attribute IDs, a font scale factor and a corner diameter. Only the seven members
 * marked as data members are written and read. The three style item properties exist only at
 * runtime and are never serialized.
 */
using System.Drawing;
using System.Runtime.Serialization;
using Solnolia.Common.Contracts.ObjectPoolItems;
using NotificationPolicy_Contracts.Cloneable;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	/// <summary>
	/// Element names come from the Name arguments, and Order fixes the order in which members are
	/// written. The empty Namespace keeps the elements out of any XML namespace.
	/// </summary>
	[DataContract(Name = "Dialog", Namespace = "")]
	public class NotificationDialogSettings : INotificationDialogSettings
	{
		[DataMember(Name = "WindowSize", Order = 1)]
		public Size WindowSize { get; set; }

		[DataMember(Name = "FillAttributeID", Order = 2)]
		public uint FillAttributeID { get; set; }

		[DataMember(Name = "LineAttributeID", Order = 3)]
		public uint LineAttributeID { get; set; }

		[DataMember(Name = "FontAttributeID", Order = 4)]
		public uint FontAttributeID { get; set; }

		[DataMember(Name = "FontSizeScaleFactor", Order = 5)]
		public uint FontSizeScaleFactor { get; set; }

		[DataMember(Name = "CornerDiameter", Order = 6)]
		public uint CornerDiameter { get; set; }

		[DataMember(Name = "IconSize", Order = 7)]
		public Size IconSize { get; set; }

		/// <summary>
		/// Not a data member, so it is never serialized, and the constructor leaves it null; the
		/// same holds for LineAttribute and FontAttribute.
		/// </summary>
		public IFillStyleItem FillAttribute
		{
			get { return _fillAttribute; }
			set { _fillAttribute = value; }
		}

		public ILineStyleItem LineAttribute
		{
			get { return _lineAttribute; }
			set { _lineAttribute = value; }
		}

		public IFontItem FontAttribute
		{
			get { return _fontAttribute; }
			set { _fontAttribute = value; }
		}

		/// <summary>
		/// windowSizeWidth is the whole window Size, width and height, and is stored in WindowSize.
		/// </summary>
		public NotificationDialogSettings(
			Size windowSizeWidth, 
			uint fillAttributeId, 
			uint lineAttributeId, 
			uint fontAttributeId,
			uint fontSizeScaleFactor,
			uint cornerDiameter,
			Size iconSize)
		{
			WindowSize = windowSizeWidth;
			FillAttributeID = fillAttributeId;
			LineAttributeID = lineAttributeId;
			FontAttributeID = fontAttributeId;
			FontSizeScaleFactor = fontSizeScaleFactor;
			CornerDiameter = cornerDiameter;
			IconSize = iconSize;
		}

		/// <summary>
		/// MemberwiseClone copies the sizes and IDs by value, but the clone refers to the same
		/// fill, line and font item objects as the original.
		/// </summary>
		public INotificationDialogSettings CreateDeepCopy()
		{
			var clone = (INotificationDialogSettings)MemberwiseClone();
			return clone;
		}

		private IFillStyleItem _fillAttribute;
		private ILineStyleItem _lineAttribute;
		private IFontItem _fontAttribute;
	}
}
