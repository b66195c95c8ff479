/*
 * Holds the element and attribute names that the declaration-file parsers look up, as compile-time
 * string constants.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Common.JetViewSystem.TagDbFile
{
    [ComVisible(false)]
    public class StxItemConstants
    {
        public const string STXMemRoot = "STXMemory";

        public const string STXMemory = "Memory";

        /// <summary>
        /// Segment elements found inside a memory element become segments of that memory item.
        /// </summary>
        public const string STXSegment = "Segment";
        public const string STXSegmentStart = "Start";
        public const string STXSegmentEnd = "End";
        public const string STXSegmentOffset = "Offset";

        /// <summary>
        /// JDEXmlParser compares access values exactly, so they must appear in upper case as
        /// written here.
        /// </summary>
        public const string STXAccessTypeRegister = "REGISTER";
        public const string STXAccessTypeResident = "RESIDENT";
        public const string STXAccessTypeDMDP = "DMDP";
        public const string STXAccessTypeLocated = "LOCATED";

        public const string STXCompositeItemElementName = "STXItems";
        /// <summary>
        /// The old parser selects each flat declaration by this element name; its Name attribute
        /// holds a dotted path.
        /// </summary>
        public const string STXBaseItemElementName = "Item";
        /// <summary>
        /// Inside a memory element, each element with this name is read as a scope item.
        /// </summary>
        public const string STXCompositeBaseItemElementName = "Items";

        /// <summary>
        /// The same attribute is also read as the memory type on memory elements.
        /// </summary>
        public const string STXBaseItemTypeAttribute = "Type";
        public const string STXBaseItemPointerTypeAttribute = "PointerType";
        public const string STXBaseItemNameAttribute = "Name";
        /// <summary>
        /// Preferred over Name for an item's name when present and not blank.
        /// </summary>
        public const string STXBaseItemMemberNameAttribute = "MemberName";
        public const string STXBaseItemAddressAttribute = "Address";

        public const string STXStringItemLengthAttribute = "Length";
        /// <summary>
        /// A missing From or To attribute yields an index of -1.
        /// </summary>
        public const string STXArrayItemStartIndexAttribute = "From";
        public const string STXArrayItemEndIndexAttribute = "To";

        public const string STXItemAccessAttribute = "Access";

        public const string STXHardwareItem = "Controller";

        public const string STXHardwareItemInterface = "Interface";

        public const string STXHardwareItemTypeAttribute = "Type";
        public const string STXHardwareItemVersionAttribute = "Version";
        public const string STXHardwareItemOldProtocolAttribute = "OldProtocol";
        public const string STXHardwareItemTryTCPAttribute = "TryTCP";

        public const string STXHardwareItemInterfaceName = "Name";

        // Settings for the TCPIP - interface
        public const string STXHardwareItemInterfaceType = "Type";

        public const string STXHardwareItemIpAddress = "IPAddress";

        public const string STXHardwareItemTimeout = "Timeout";

        public const string STXHardwareItemPortAdress = "PortAddress";

        // Settings for the Jet-Direct - interface
        public const string STXHardwareItemCOMPort = "Number";
        public const string STXHardwareItemBaudrate = "BaudrateHigh";

        public const string JDEFileRootElement = "JetSym-DeclarationExport";

        public const string JDEFileVersionAttribute = "FileVersion";

        public const string JDEFileProjectElement = "Project";

        public const string JDEFileProjectNameAttribute = "Name";
        public const string JDEFileProjectConfigAttribute = "Configuration";
        public const string JDEFileProjectNamespaceAttribute = "Namespace";
        public const string JDEFileProjectNamespaceLanguage = "Language";

        public const string JDEFileItemListElement = "Items";
        public const string JDEFileItemElement = "Item";
        public const string JDEFileItemDescriptionElement = "Description";

        public const string JDEFileItemNameAttribute = "Name";
        public const string JDEFileItemTypeAttribute = "Type";
        public const string JDEFileItemAddressAttribute = "Address";
    }
}
