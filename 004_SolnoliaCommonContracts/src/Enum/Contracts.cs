using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Enum
{

/// <summary>
/// For every COM-visible enum here, COM clients may use the numeric values directly, so existing
/// numbers must not change.
/// </summary>
[ComVisible(true)]
[Guid("7FEDE926-F836-4A4F-9E92-B9FD2020A543")]
public enum DataSourceLocation
{
    [Description("Local")] local = 0,
    [Description("Controller")] jetcontroller = 1,
    [Description("OPC-UA")] OpcUa = 2,
}

/// <summary>
/// There is no value 1; FTP is 2 and CAN is 3.
/// </summary>
[ComVisible(true)]
[Guid("1BD825A6-6968-44E7-8179-91A31D05E0AB")]
public enum DeploymentTargetType
{
    /// <summary>
    /// These entries use EnumDescription, not the System.ComponentModel Description attribute, so
    /// code that reads one attribute does not see the other.
    /// </summary>
    [EnumDescription("Filesystem")] Filesystem = 0,
    [EnumDescription("FTP")] FTP = 2,
    [EnumDescription("CAN")] CAN = 3,
}

[ComVisible(true)]
[Guid("8266BECF-40B3-443A-80AD-3F54646CCE07")]
public enum DynamicType
{
    None       = 0,
    IOItem     = 1,
    Bargraph   = 2,
    MoveX      = 3,
    MoveY      = 4,
    ScaleX     = 5,
    ScaleY     = 6,
    ColorChange= 7,
    Rotation   = 8,
    Visible    = 9,
    IOContainer= 10
}

/// <summary>
/// This enum is marked Flags but FindNext is 0, so testing FindNext with HasFlag is always true;
/// compare with == instead.
/// </summary>
[ComVisible(true)]
[Guid("317202EF-7F48-48af-8081-1135F0268144")]
[Flags]
public enum FindDialogSearchDirection
{
    FindNext                 = 0,
    FindPrevious             = 1,
}

[ComVisible(true)]
[Guid("D0E003E5-A53B-4D41-8273-0FC42343841D")]
[Flags]
public enum FindDialogSearchIn
{
    /// <summary>
    /// Workspace is 0, so it cannot be tested as a flag; Objectpool and CurrentMask can be
    /// combined.
    /// </summary>
    [EnumDescription("Workspace")]            Workspace            = 0,
    [EnumDescription("Objectpool")]           Objectpool           = 1,
    [EnumDescription("Current Mask")]         CurrentMask          = 2
}

/// <summary>
/// Numbering starts at 1, so a default(FolderID) of 0 names no folder.
/// </summary>
[ComVisible(true)]
[Guid("B8E4B4CD-EF87-4642-93AE-06ECAE22F32E")]
public enum FolderID
{
    TEMPLATE_SYNTAX_COLOR           = 1,
    TEMPLATE_COMM_SERVICES          = 2,
    TEMPLATE_PLATFORMS              = 3,
    TEMPLATE_PATH_HTML              = 4,
    TEMPLATE_SYSTEM_SCRIPT          = 5,
    BIN                             = 6,
    HELP                            = 7,
    ROOT                            = 8,
    USER_APPDATA                    = 9,
    DEFAULT_PROJECTFOLDER           =10,
    TEMPLATE_RUNTIMEVERSION         =11,
    TEMPLATE_VERSION                =12,
    TEMPLATE_JVER                   =13,
    SYSTEM32                        =14,
    JVER_BIN                        =15,
    JVER_APPDATA                    =16,
    TEMPLATE                        =17,
    TEMPLATE_BASETYPELIB            =18,
    TEMPLATE_DEVICES                =19,
    TEMPLATE_USEROPTIONS            =20,
    TEMPLATE_ISOLANGUAGES           =21,
    TEMPLATE_RESOURCES              =22,
    JVER_BIN_LINUX                  =23,
}

[ComVisible(true)]
[Guid("E39783DC-CF8D-46E8-B160-189173338DAF")]
public enum JVDisplayType
{
    [Description("None")]             None           = 0,         
    [Description("Default Display")]  DefaultDisplay = 1,         
    [Description("Extended Display")] ExtendedDisplay= 2,
}

[ComVisible(true)]
[Guid("1E471F6E-515F-4A48-A3C8-BA268A646289")]
[Flags]
public enum JVSVarType
{
    /// <summary>
    /// Any covers every bit up to 0x8000, so it includes all the defined types.
    /// </summary>
    Any                = 0xFFFF,           
    /// <summary>
    /// Unknown is 0, so HasFlag(Unknown) is true for every value.
    /// </summary>
    Unknown            = 0x0,              
    Bool               = 0x1,              
    Number             = 0x2,              
    String             = 0x4,              
    Array              = 0x8,              
    Struct             = 0x10,             
    XYGraph            = 0x20,             
    Float              = 0x40,             
    Output             = 0x80,             
    Input              = 0x100,            
    Flag               = 0x200,            
    Grid               = 0x400,
    StringArray        = 0x800
}

[ComVisible(true)]
[Guid("9023BEF6-6368-4C4E-BAE5-F49552B92439")]
public enum JVTraceEventType
{
    /// <summary>
    /// The values are single bits, but there is no Flags attribute, so combinations print as
    /// numbers.
    /// </summary>
    Critical       = 0x0001,
    Error          = 0x0002, 
    Warning        = 0x0004,
    Information    = 0x0008, 
    Verbose        = 0x0010,
    Start          = 0x0100,
    Stop           = 0x0200, 
    Suspend        = 0x0400, 
    Resume         = 0x0800, 
    Transfer       = 0x1000
}

[ComVisible(true)]
[Guid("B641CE79-C142-4339-AF3F-4F47A9A2229D")]
public enum Jet32DataTypes
{
    /// <summary>
    /// The numbers form groups with gaps (0-8, 50-99, 100-108, 201-202), so range checks must use
    /// the group limits, not a count.
    /// </summary>
    [Description("<unknown>") ]         Unknown                  = -1,      
    [Description("int")]                Integer                  = 0,       
    [Description("float")]              Float                    = 1,      
    [Description("flag")]               Flag                     = 2,       
    [Description("output")]             Output                   = 3,       
    [Description("input")]              Input                    = 4,       
    [Description("regstring")]          String                   = 5,       
    [Description("datetime")]           DateTime                 = 6,       
    [Description("regbit")]             RegisterBit              = 7,       
    [Description("variantreg")]         VariantReg               = 8,       
    [Description("bit")]                MemBit                   = 50,      
    [Description("bool")]               MemBool                  = 51,      
    [Description("int8")]               MemInt8                  = 52,      
    [Description("byte")]               MemByte                  = 53,      
    [Description("int16")]              MemInt16                 = 54,
    [Description("word")]               MemWord                  = 55,
    /// <summary>
    /// The description "int" is also used by Integer, and "float", "datetime" and "regstring" are
    /// each shared too, so looking up a value by its description is ambiguous.
    /// </summary>
    [Description("int")]                MemLong                  = 56,
    [Description("float")]              MemFloat                 = 57,
    [Description("double")]             MemDouble                = 58,
    [Description("string")]             MemString                = 59,
    [Description("datetime")]           MemDateTime              = 61,
    [Description("regstring")]          MemRegString             = 63,
    [Description("dword")]              MemDword                 = 65,
    [Description("userdefined")]        MemUserDefined           = 99,
    [Description("EcatBool")]           EcatBool                 = 100,
    [Description("EcatInt8")]           EcatInt8                 = 101,
    [Description("EcatByte")]           EcatByte                 = 102,
    [Description("EcatInt16,")]         EcatInt16                = 103,
    [Description("EcatWord")]           EcatWord                 = 104,
    [Description("EcatLong")]           EcatLong                 = 105,
    [Description("EcatDword")]          EcatDword                = 106,
    [Description("EcatFloat")]          EcatFloat                = 107,
    [Description("EcatDouble")]         EcatDouble               = 108,
    [Description("array")]              Array                    = 201,
    [Description("struct")]             Struct                   = 202,
    /// <summary>
    /// This value is a marker and does not correspond to a data type.
    /// </summary>
    [Description("<invalid conversion>")] InvalidStringArrayConversion = 1000,
}

[ComVisible(true)]
[Guid("44B19ECD-EB25-42BE-8085-54F07617888C")]
public enum Jet32Localization
{
    [Description("<unknown>")]          Unknown                  = -1,
    [Description("%VL")]                VL                       =  0,
    [Description("%RL")]                RL                       =  1,
    [Description("DMDP")]               DMDP                     =  2,
    [Description("LOCATED")]            LOCATED                  =  3,
}

[ComVisible(true)]
[Guid("019A6BCA-D006-45FB-9A34-BD51A66D5660")]
public enum MaskType
{
    AlarmMask                = 0,           
    DataMask                 = 1,           
    SoftKeyMask              = 2,           
    WorkingSet               = 3,           
    WindowMask               = 4,           
    KeyGroup                 = 5,           
    /// <summary>
    /// Unknown is 1000, not 0, so default(MaskType) is AlarmMask.
    /// </summary>
    Unknown                  = 1000,
}

[ComVisible(true)]
[Guid("F2257586-6D7A-4D9F-8182-5FC7D11F2E2F")]
public enum NumberType
{
    [Description("<unknown>")]          unknown                  = 0,
    [Description("int")]                [EnumDescription("signed integer (4-Byte)")]
                                        Integer                  = 1,
    [Description("dword")]              [EnumDescription("unsigned integer (4-Byte)")]                         
                                        DWord                    = 2,
    [Description("float")]              [EnumDescription("float (4-Byte)")]                                    
                                        Float                    = 3,
    [Description("double")]             [EnumDescription("double (8-Byte)")]                                   
                                        Double                   = 4,
}

/// <summary>
/// This enum is not marked COM-visible, unlike most of the others here. The numbers have gaps
/// (there is no 2), and the groups start at 50, 60, 65, 70, 80 and 90.
/// </summary>
public enum ObjectType
{
    Unknown        = 0,            
    Line           = 1,            
    Polygon        = 3,            
    Rectangle      = 4,            
    Ellipse        = 5,            
    PolyCurve      = 6,            
    ClosedCurve    = 7,            
    Button         = 8,            
    Text           = 9,            
    Edit           = 10,           
    EditMultiLine  = 11,           
    CheckBox       = 12,           
    RadioButton    = 13,           
    ComboBox       = 14,           
    ListBox        = 15,           
    Image          = 16,           
    Trendgraf      = 17,           
    Grid           = 18,           
    Container      = 19,           
    Frame          = 20,           
    XYGraph        = 21,           
    Meter          = 22,           
    Arc            = 23,           
    Pointer        = 24,           
    Proxy          = 25,           
    MeterEx        = 26,           
    AlarmControl   = 27,           
    VideoControl   = 28,
    SoftKey        = 29, 
    ContainerButton= 30, 
    SoftKeyProxy   = 31,
    Slider         = 32,
    SVGControl     = 33,
    QRCode         = 34,
    Animation      = 35,
    Dial           = 36,
    NotificationControl = 37,
    LineStyle      = 50,
    FillStyle      = 51,
    FontStyle      = 52,
    Macro          = 60,
    NumberVariable = 65,   
    StringVariable = 66,   
    WorkingSet     = 70,   
    DataMask       = 71,   
    SoftKeyMask    = 72,   
    AlarmMask      = 73,   
    BoolVariable   = 74,   
    ArrayVariable  = 75,
    StructVariable = 76,
    OutputString   = 80,
    InputString    = 81,
    PictureGraphic = 82,
    GraphicData    = 83,
    NotificationPolicyItem = 90
}

[ComVisible(true)]
[Guid("BF91D401-EE57-4811-B29C-80504E025B77")]
public enum PlatformType
{
    pfNone                       =  0,               
    [EnumDescription("ER (CE)")][Description("ER (CE)")]                  
        pfJVER_CE                    =  3,
    [EnumDescription("ER (PC)")][Description("ER (PC)")]
        pfJVER_PC                    =  5,
    [EnumDescription("VT Level 2")][Description("VT Level 2")]
        pfISO_VT_VERSION_2           =  6,
    [EnumDescription("ER-STX (S)")][Description("ER-STX (S)")]
        pfJVER_STX_S                 =  7,
    [EnumDescription("VT Level 3")][Description("VT Level 3")]
        pfISO_VT_VERSION_3           =  8,
    [EnumDescription("VT Level 3 Extended")][Description("VT Level 3 Extended")]
        pfISO_VT_VERSION_3_EXTENDED  = 21,
    [EnumDescription("VT Level 4")][Description("VT Level 4")]
        pfISO_VT_VERSION_4           =  9,
    [EnumDescription("ER-STX (PC)")][Description("ER-STX (PC)")]
        pfJVER_STX_PC                = 10,               
    [EnumDescription("ER-STX (CE)")][Description("ER-STX (CE)")]
        pfJVER_STX_CE                = 11,               
    [EnumDescription("ER-STX-VG (PC)")][Description("ER-STX-VG (PC)")]
        pfJVER_STX_PC_VG             = 12,               
    [EnumDescription("ER-STX-VG (CE)")][Description("ER-STX-VG (CE)")]
        pfJVER_STX_CE_VG             = 13,               
    [EnumDescription("VT Level 5")][Description("VT Level 5")]
        pfISO_VT_VERSION_5           = 14,               
    [EnumDescription("VT Level 6")][Description("VT Level 6")]
        pfISO_VT_VERSION_6           = 15,
    [EnumDescription("ER-STX-VG-MD (CE)")][Description("ER-STX-VG-MD (CE)")]
        pfJVER_STX_CE_VG_MD          = 16,               
    [EnumDescription("ER-STX-VG (Linux) beta")][Description("ER-STX-VG (Linux) beta")]
        pfJVER_STX_LINUX_VG          = 18,
    [EnumDescription("ER-STX-VG-MD (Linux) beta")][Description("ER-STX-VG-MD (Linux) beta")]
        pfJVER_STX_LINUX_VG_MD       = 19
}

[ComVisible(true)]
[Guid("732013CB-8B37-4a2d-A307-8C91A1936D00")]
public enum ResourceFileType
{
    [EnumDescription("Invalid Resource") ]     
    invalidResource            = 0,
    [EnumDescription("Standard Resource") ]
    standardResource           ,
    [EnumDescription("System Resource") ]   
    systemResource             ,
    [EnumDescription("Hardware Resource") ]
    hardwareResource           
}

[ComVisible(true)]
[Guid("055B1FD5-BC03-4BCF-922B-9D7FF219D6FE")]
[Flags]
public enum ResourceType
{
    NONE                       = 0x0000,
    TEXT                       = 0x0001,
    IMAGE                      = 0x0002,
    TEXTLIST                   = 0x0004,
    IMAGELIST                  = 0x0008,
    CHARACTERSET               = 0x0010,
    SVG                        = 0x0020,
    SVGLIST                    = 0x0040,
    /// <summary>
    /// ALL is -1, which sets every bit, including bits with no defined type.
    /// </summary>
    ALL                        = -1
}

public enum StxAccessType
{
    Register = 0,
    Resident = 1,
    DMDP     = 2,
    Located  = 3,
    Other    = 4
}

[ComVisible(false)]
public enum StxItemType
{
    [Description("none")]     None         =  0,        
    [Description("flag")]     Flag         =  1,        
    [Description("bool")]     Bool         =  2,        
    [Description("bit")]      Bit          =  3,        
    [Description("int")]      Int          =  4,        
    [Description("float")]    Float        =  5,        
    [Description("string")]   String       =  6,        
    [Description("input")]    Input        =  7,        
    [Description("output")]   Output       =  8,        
    /// <summary>
    /// The description "namespace" differs from the member name Scope.
    /// </summary>
    [Description("namespace")]Scope        =  9,        
    [Description("struct")]   Struct       = 10,        
    /// <summary>
    /// Bits (11) and bits (20) differ only in case and share the description "bits".
    /// </summary>
    [Description("bits")]     Bits         = 11,        
    [Description("array")]    Array        = 12,        
    [Description("byte")]     Byte         = 13,        
    [Description("double")]   Double       = 14,        
    [Description("word")]     Word         = 15,        
    [Description("char")]     Char         = 16,        
    [Description("int8")]     Int8         = 17,        
    [Description("int16")]    Int16        = 18,
    [Description("int32")]    Int32        = 19,        
    [Description("bits")]     bits         = 20,        
    [Description("dword")]    DWord        = 21,        
    [Description("sram")]     Sram         = 22,        
    [Description("regstring")]RegString    = 23,
    [Description("object")]   Object       = 24,
    [Description("PointerToInt")] PointerToInt   = 25,
    [Description("PointerToFloat")] PointerToFloat = 26,
    [Description("PointerToString")] PointerToString = 27,

}

public enum TagDBFileLanguage
{
    Unknown = 0,
    /// <summary>
    /// ST is 1 and STX is 2 by implicit numbering.
    /// </summary>
    ST,         // shared tags
    STX,        // shared tags extended
}

[ComVisible(true)]
[Guid("A1FA9B5E-EBA5-4A25-ACDA-A6C1E6C756F5")]
public enum WSPChildFlags
{
    /// <summary>
    /// All is 0, so it cannot be combined or tested as a bit.
    /// </summary>
    All        = 0,       
    CommService= 1,       
    Resource   = 2,
 }
}
