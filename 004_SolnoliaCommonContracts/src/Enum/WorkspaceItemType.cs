using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Enum
{
    /// <summary>
    /// Gibt den Typ eines Items an (liegt in der Items.data oder Items.xml Datei).
    /// Ist in der tlb als com Enum in VB exposed.
    /// </summary>
    [ComVisible( true )]
    [Guid( "047DBA22-C437-4957-90D9-F4FBD16BFA93" )]
    public enum WorkspaceItemType
    {
        /// <summary>
        /// Values are stored in the item files and exposed to COM, so existing numbers must keep
        /// their meaning. Unknown (65535) is not the default: an unset field is 0, which is Other.
        /// </summary>
        Unknown = 0xFFFF,

        Page = 1,
        Frame = 2,
        Image = 3,
        Project = 5,
        Workspace = 6,
        Folder = 7,
        Resource = 9,
        CommServices = 10,
        VisuFolder = 11,
        AlarmFolder = 13,
        /// <summary>Für Komponente mit noch nicht geladener Datei</summary>
        CodeComponent = 21,

        TagDBFile = 23,

        CodeComponentHeader = 24,

        ///<summary>Object DLL</summary>
        Objects = 25,

        HTML = 30,
        JavaScript = 31,
        StyleSheet = 32,
        ResourcesFolder = 33,
        LanguagesFolder = 34,
        Language = 35,
        OpcUAConnection = 36,
        Camera = 37,

        Other = 0
    }
}
