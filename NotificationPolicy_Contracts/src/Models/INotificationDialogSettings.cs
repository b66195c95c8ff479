/*
 * Deep-copyable dialog appearance settings: sizes, numeric attribute ids, scale and corner values,
 * plus fill, line and font item properties.
 */
using Solnolia.Common.Contracts.ObjectPoolItems;
using NotificationPolicy_Contracts.Cloneable;
using System.Drawing;

namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationDialogSettings : ITypedCloneable<INotificationDialogSettings>
    {
        Size WindowSize { get; set; }

        /// <summary>
        /// A numeric id kept alongside the FillAttribute item; the factory receives only ids, never
        /// items.
        /// </summary>
        uint FillAttributeID { get; set; }

        uint LineAttributeID { get; set; }

        uint FontAttributeID { get; set; }

        uint FontSizeScaleFactor { get; set; }

        uint CornerDiameter { get; set; }

        Size IconSize { get; set; }

        IFillStyleItem FillAttribute { get; set; }

        ILineStyleItem LineAttribute { get; set; }

        IFontItem FontAttribute { get; set; }
    }
}
