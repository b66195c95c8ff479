/*
 * Declares the numeric enumerations that the rest of the program uses for data sources, deployment
 * targets, search options, folders, variable and data types, masks, objects, platforms and
 * resources. Most enums give each number one primary member and then add alias names that reuse
 * that number, so several names map to one value, and ToString or Enum.GetName for such a value
 * may return any of them. Display text sits in Description or EnumDescription attributes on
 * individual members, and aliases carry none. Enums marked Flags are meant for bitwise
 * combination; a zero member in them matches every HasFlag test.
 */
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
    /// <summary>
    /// local is 0, so default(DataSourceLocation) and any unset field read as local and as every
    /// alias of 0, such as None and Variable.
    /// </summary>
    [Description("Local")] local = 0,
    /// <summary>
    /// Only local, jetcontroller and OpcUa carry a Description. Because ToString on a shared value
    /// may return an alias name, reading the attribute through that name can find no Description.
    /// </summary>
    [Description("Controller")] jetcontroller = 1,
    [Description("OPC-UA")] OpcUa = 2,
    /// <summary>
    /// The members from here down to OpcUa's aliases add names, not numbers: Local to Variable all
    /// equal 0, and Controller to Read all equal 1.
    /// </summary>
    Local = local,
    None = local,
    DSL_INTERNAL = local,
    LocalCalc = local,
    LocalHost = local,
    VL_LOCAL_DATA = local,
    Variable = local,
    Controller = jetcontroller,
    TagSource = jetcontroller,
    LinuxSoftPlc = jetcontroller,
    Processdata = jetcontroller,
    StxTagDb = jetcontroller,
    StxJas = jetcontroller,
    Source = jetcontroller,
    Read = jetcontroller,
    /// <summary>
    /// OpcUaServer, StxOpcUa and External all equal 2.
    /// </summary>
    OpcUaServer = OpcUa,
    StxOpcUa = OpcUa,
    External = OpcUa,
    /// <summary>
    /// Remote takes the next free number, 3, and Unknown takes 4. Location_Terminal reuses Remote
    /// further down.
    /// </summary>
    Remote = 3,
    Unknown = 4,
    Location_Controller = jetcontroller,
    Location_Terminal = Remote,
    /// <summary>
    /// Location_Field takes a new number, 5, while Location_Controller and Location_Terminal only
    /// reuse 1 and 3.
    /// </summary>
    Location_Field = 5,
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
    /// <summary>
    /// LocalFolder and Device reuse 0 and 2 and carry no EnumDescription, so description text
    /// exists only under the primary names.
    /// </summary>
    LocalFolder = Filesystem,
    Device = FTP,
    /// <summary>
    /// TargetTool takes 4, directly after CAN, so the numbers in use are 0, 2, 3 and 4.
    /// </summary>
    TargetTool = 4,
}

[ComVisible(true)]
[Guid("8266BECF-40B3-443A-80AD-3F54646CCE07")]
public enum DynamicType
{
    /// <summary>
    /// None is 0 and is default(DynamicType). NONE, declared further down, is the same value.
    /// </summary>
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
    IOContainer= 10,
    /// <summary>
    /// The aliases add no numbers. TextIO and DynTextIO both equal IOContainer (10), and
    /// DynamicIOItem equals IOItem (1).
    /// </summary>
    NONE = None,
    DynamicIOItem = IOItem,
    DynMoveX = MoveX,
    DynScaleX = ScaleX,
    DynRotation = Rotation,
    TextIO = IOContainer,
    DynTextIO = IOContainer,
    /// <summary>
    /// Unknown and Data take 11 and 12, above IOContainer, so a range check over 1 to 10 leaves
    /// them out.
    /// </summary>
    Unknown = 11,
    Data = 12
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
    /// <summary>
    /// Next and Down equal FindNext (0), and Previous and Up equal FindPrevious (1). FindNext |
    /// FindPrevious is still 1, so the direction is decided by the single low bit alone.
    /// </summary>
    Next                     = FindNext,
    Down                     = FindNext,
    Previous                 = FindPrevious,
    Up                       = FindPrevious,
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
    /// <summary>
    /// Objectpool (1) and CurrentMask (2) are distinct bits: Objectpool | CurrentMask is 3, and
    /// with the Flags attribute ToString gives "Objectpool, CurrentMask".
    /// </summary>
    [EnumDescription("Objectpool")]           Objectpool           = 1,
    [EnumDescription("Current Mask")]         CurrentMask          = 2,
    /// <summary>
    /// Project equals Workspace (0), so it has the same limit on flag tests.
    /// </summary>
    Project = Workspace,
    /// <summary>
    /// Tagfile (4) and StartAndSensorfile (8) continue the bit series, so all four non-zero members
    /// can be combined into 15.
    /// </summary>
    Tagfile = 4,
    StartAndSensorfile = 8
}

/// <summary>
/// Numbering starts at 1, so a default(FolderID) of 0 names no folder.
/// </summary>
[ComVisible(true)]
[Guid("B8E4B4CD-EF87-4642-93AE-06ECAE22F32E")]
public enum FolderID
{
    /// <summary>
    /// The primary members run from 1 to 23 without gaps. Every member after JVER_BIN_LINUX is an
    /// alias that reuses one of these numbers.
    /// </summary>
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
    /// <summary>
    /// Application equals BIN (6) and DataTypesData equals TEMPLATE_USEROPTIONS (20).
    /// RESOURCE_FOLDER and JVRESOURCETEMPLATES both equal TEMPLATE_RESOURCES (22).
    /// </summary>
    Application                     = BIN,
    DataTypesData                   = TEMPLATE_USEROPTIONS,
    ISO_LANGUAGES_FOLDER            = TEMPLATE_ISOLANGUAGES,
    JVRESOURCETEMPLATES             = TEMPLATE_RESOURCES,
    RESOURCE_FOLDER                 = TEMPLATE_RESOURCES,
    /// <summary>
    /// OS_RESOURCES_FOLDER and TEMPLATES both equal TEMPLATE_JVER (13), not TEMPLATE (17), so the
    /// two plural and singular names refer to different folders.
    /// </summary>
    OS_RESOURCES_FOLDER             = TEMPLATE_JVER,
    TEMPLATES                       = TEMPLATE_JVER,
    /// <summary>
    /// WorkspacePath and Workspaces both equal DEFAULT_PROJECTFOLDER (10).
    /// </summary>
    WorkspacePath                   = DEFAULT_PROJECTFOLDER,
    Workspaces                      = DEFAULT_PROJECTFOLDER,
}

[ComVisible(true)]
[Guid("E39783DC-CF8D-46E8-B160-189173338DAF")]
public enum JVDisplayType
{
    /// <summary>
    /// None is 0, so default(JVDisplayType) is None, which Undefined below also names.
    /// </summary>
    [Description("None")]             None           = 0,         
    [Description("Default Display")]  DefaultDisplay = 1,         
    [Description("Extended Display")] ExtendedDisplay= 2,
    /// <summary>
    /// Undefined reuses 0. Active to ORIGINAL, seven names, all equal DefaultDisplay (1).
    /// </summary>
    Undefined      = None,
    Active         = DefaultDisplay,
    ActiveDisplay  = DefaultDisplay,
    Main           = DefaultDisplay,
    MainDisplay    = DefaultDisplay,
    Standard       = DefaultDisplay,
    StandardDisplay= DefaultDisplay,
    ORIGINAL       = DefaultDisplay,
    Extended       = ExtendedDisplay,
    /// <summary>
    /// JVDISPLAY_CONTROLLER equals ExtendedDisplay (2), the same value as Extended.
    /// </summary>
    JVDISPLAY_CONTROLLER = ExtendedDisplay,
    /// <summary>
    /// Graphical (3) and HardwareDisplay (4) are new numbers and carry no Description.
    /// </summary>
    Graphical      = 3,
    HardwareDisplay= 4,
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
    /// <summary>
    /// Bool to VT_VARIABLE are fifteen single bits, from 0x1 to 0x4000. Bit 0x8000 has no member
    /// but is part of Any.
    /// </summary>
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
    StringArray        = 0x800,
    VT_TAG             = 0x1000,
    VT_CONSTANT        = 0x2000,
    VT_VARIABLE        = 0x4000,
    /// <summary>
    /// None, UNKNOWN, undefined and JVS_VarType_NONE all equal Unknown (0), so they share its
    /// behaviour under HasFlag.
    /// </summary>
    None               = Unknown,
    UNKNOWN            = Unknown,
    undefined          = Unknown,
    JVS_VarType_NONE   = Unknown,
    JVS_VARTYPE_ALL    = Any,
    BOOL               = Bool,
    JVS_VarType_Bool   = Bool,
    NUMBER             = Number,
    JVS_VarType_Num    = Number,
    /// <summary>
    /// Scalar equals Number (0x2), as do the three JVS_VARTYPE_UNSIGNED names below, so a value
    /// cannot tell 8-, 16- and 32-bit unsigned apart.
    /// </summary>
    Scalar             = Number,
    JVS_VARTYPE_UNSIGNED8  = Number,
    JVS_VARTYPE_UNSIGNED16 = Number,
    JVS_VARTYPE_UNSIGNED32 = Number,
    STRING             = String,
    JVS_VarType_String = String,
    /// <summary>
    /// Text equals String (0x4), and Cluster further down equals Struct (0x10).
    /// </summary>
    Text               = String,
    ARRAY              = Array,
    JVS_VarType_Array  = Array,
    STRUCT             = Struct,
    JVS_VarType_Struct = Struct,
    Cluster            = Struct,
    FLOAT              = Float,
    OUTPUT             = Output,
    INPUT              = Input,
    FLAG               = Flag,
    /// <summary>
    /// GridCompatible equals Grid (0x400).
    /// </summary>
    GridCompatible     = Grid,
    /// <summary>
    /// BoolOrNumber is 0x1 | 0x2 = 0x3. HasFlag(BoolOrNumber) is true only when both bits are set,
    /// so a test for either one needs (value &amp; BoolOrNumber) != 0.
    /// </summary>
    BoolOrNumber       = Bool | Number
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
    /// <summary>
    /// The severity values take the bits 0x1 to 0x10, and Start to Transfer take 0x100 to 0x1000,
    /// leaving 0x20 to 0x80 unused.
    /// </summary>
    Error          = 0x0002, 
    Warning        = 0x0004,
    Information    = 0x0008, 
    Verbose        = 0x0010,
    Start          = 0x0100,
    Stop           = 0x0200, 
    Suspend        = 0x0400, 
    Resume         = 0x0800, 
    Transfer       = 0x1000,
    /// <summary>
    /// ERROR, JV_TRACE_EVENT_ERROR, JVERROR and Fault all equal Error (0x2). Notification equals
    /// Information (0x8).
    /// </summary>
    ERROR          = Error,
    JV_TRACE_EVENT_ERROR = Error,
    JVERROR        = Error,
    Fault          = Error,
    WARNING        = Warning,
    Notification   = Information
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
    /// <summary>
    /// Integer is 0, so default(Jet32DataTypes) is Integer, not Unknown (-1).
    /// </summary>
    [Description("int")]                Integer                  = 0,       
    [Description("float")]              Float                    = 1,      
    [Description("flag")]               Flag                     = 2,       
    [Description("output")]             Output                   = 3,       
    [Description("input")]              Input                    = 4,       
    [Description("regstring")]          String                   = 5,       
    [Description("datetime")]           DateTime                 = 6,       
    [Description("regbit")]             RegisterBit              = 7,       
    [Description("variantreg")]         VariantReg               = 8,       
    /// <summary>
    /// In the group from 50 to 99, the numbers 60, 62, 64 and 66 to 98 have no member.
    /// </summary>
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

    /// <summary>
    /// Invalid and INVALID equal Unknown (-1), not InvalidStringArrayConversion (1000).
    /// </summary>
    UNKNOWN = Unknown, jdtUnknown = Unknown, Invalid = Unknown, INVALID = Unknown,
    /// <summary>
    /// INT, Int and REGISTER equal Integer (0), whereas DINT and SINT32 below equal MemLong (56).
    /// Both Integer and MemLong have the description "int".
    /// </summary>
    INT = Integer, Int = Integer, REGISTER = Integer,
    FLOAT = Float, FLOAT_REGISTER = Float,
    FLAG = Flag, BooleanField = Flag,
    OUTPUT = Output,
    INPUT = Input,
    STRING = String, STRING_REGISTER = String, RealString = String, Str = String,
    REGISTER_BIT = RegisterBit,
    /// <summary>
    /// BOOL and Bool equal MemBool (51), not Flag (2).
    /// </summary>
    BOOL = MemBool, Bool = MemBool, ResidentBool = MemBool,
    SINT = MemInt8, SINT8 = MemInt8, ResidentInt8 = MemInt8,
    BYTE = MemByte, UINT8 = MemByte, ResidentByte = MemByte,
    SINT16 = MemInt16, ResidentInt16 = MemInt16,
    WORD = MemWord, UINT16 = MemWord, ResidentWord = MemWord,
    /// <summary>
    /// DINT, SINT32 and ResidentInteger all equal MemLong (56).
    /// </summary>
    DINT = MemLong, SINT32 = MemLong, ResidentInteger = MemLong,
    REAL32 = MemFloat, ResidentFloat = MemFloat,
    REAL64 = MemDouble, ResidentDouble = MemDouble,
    ResidentString = MemString,
    DWORD = MemDword, UINT32 = MemDword, ResidentDWord = MemDword,
    /// <summary>
    /// ARRAY_START and TSP_Array are the single value 201, and CLASS_START and TSP_Struct are 202.
    /// They are aliases, not limits of a separate range.
    /// </summary>
    ARRAY_START = Array, TSP_Array = Array,
    CLASS_START = Struct, TSP_Struct = Struct,

    /// <summary>
    /// From SINT64 (203) the numbers go up by one each to DT_RESIDENTDATA (297), right after Struct
    /// (202). None of these members has a Description, so a description lookup finds nothing for
    /// them.
    /// </summary>
    SINT64 = 203,
    UINT64 = 204,
    LREAL80 = 205,
    USINT = 206,
    UINT = 207,
    UDINT = 208,
    ENUM = 209,
    NUMBER = 210,
    STRING_CONST = 211,
    STRING_REF = 212,
    VAR_STRING = 213,
    VAR_CSTRING = 214,
    VAR_STRING_LOCAL = 215,
    V_WORD = 216,
    V_SWORD = 217,
    V_DWORD = 218,
    V_SDWORD = 219,
    V_FLOAT = 220,
    V_ARRAY_WORD = 221,
    V_ARRAY_SWORD = 222,
    V_ARRAY_DWORD = 223,
    ResidentWString = 224,
    Blob_AsciiString = 225,
    ANSI_BLOB = 226,
    ANSI_I1 = 227,
    ANSI_R4 = 228,
    ANSI_R8 = 229,
    ANSI_UI2 = 230,
    ANSI_UI4 = 231,
    ANSI_UI8 = 232,
    TSP_Bit = 233,
    TSP_Blob_RegStr = 234,
    TSP_I2 = 235,
    TSP_I4 = 236,
    TSP_I8 = 237,
    TSP_SingleAsDouble = 238,
    TSP_StrRef = 239,
    TSP_USER = 240,
    Bin = 241,
    Uint = 242,
    RefType = 243,
    AlarmBit = 244,
    Ptr = 245,
    ImgStr = 246,
    ColText = 247,
    LocId = 248,
    LocText = 249,
    Date = 250,
    Time = 251,
    Font = 252,
    StlFont = 253,
    RefResourceId = 254,
    PackedStr = 255,
    LocPackedStr = 256,
    Vector = 257,
    Struct_Button = 258,
    Struct_Color = 259,
    Struct_Graph = 260,
    Struct_Image = 261,
    Struct_RadioButton = 262,
    Struct_Rect = 263,
    Struct_Table = 264,
    Struct_Text = 265,
    Struct_Trend = 266,
    PROGRAM_ARRAY = 267,
    /// <summary>
    /// DT_RBOOL to DT_RESIDENTDATA are the resident (RL) types and stay one unbroken range.
    /// </summary>
    DT_BYTE = 268,
    DT_INT8 = 269,
    DT_INT = 270,
    DT_INT64 = 271,
    DT_FLOAT = 272,
    DT_DOUBLE = 273,
    DT_STRING = 274,
    DT_WSTRING = 275,
    DT_PBYTE = 276,
    DT_PINT16 = 277,
    DT_PINT32 = 278,
    DT_PUINT16 = 279,
    DT_PUINT32 = 280,
    DT_PDOUBLE = 281,
    DT_PENUM16 = 282,
    DT_PPLCPTR16 = 283,
    DT_PPLCPTR32 = 284,
    DT_PVOID = 285,
    /// <summary>
    /// For the resident range, the check is 286 &lt;= value &lt;= 297, which covers twelve members
    /// from DT_RBOOL to DT_RESIDENTDATA.
    /// </summary>
    DT_RBOOL = 286,
    DT_RBYTE = 287,
    DT_RINT16 = 288,
    DT_RINT32 = 289,
    DT_RUINT16 = 290,
    DT_RUINT32 = 291,
    DT_RDOUBLE = 292,
    DT_RENUM16 = 293,
    DT_RPLCPTR16 = 294,
    DT_RPLCPTR32 = 295,
    DT_RSTRING = 296,
    DT_RESIDENTDATA = 297,
}

[ComVisible(true)]
[Guid("44B19ECD-EB25-42BE-8085-54F07617888C")]
public enum Jet32Localization
{
    /// <summary>
    /// Unknown is -1, so default(Jet32Localization) is VL (0).
    /// </summary>
    [Description("<unknown>")]          Unknown                  = -1,
    [Description("%VL")]                VL                       =  0,
    [Description("%RL")]                RL                       =  1,
    [Description("DMDP")]               DMDP                     =  2,
    [Description("LOCATED")]            LOCATED                  =  3,
    /// <summary>
    /// The values 4 to 6 carry no Description, unlike the first five members.
    /// </summary>
    Jet32Localization_GLOBAL = 4,
    LNG_RESOURCE_DATA        = 5,
    LOCAL                    = 6,
}

[ComVisible(true)]
[Guid("019A6BCA-D006-45FB-9A34-BD51A66D5660")]
public enum MaskType
{
    /// <summary>
    /// AlarmMask to KeyGroup take 0 to 5. With Application to VisuElemDataType below, 0 to 22 are
    /// all in use.
    /// </summary>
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
    /// <summary>
    /// The aliases add no numbers: Alarm is 0, Data is 1, SoftKeymap is 2, and both Working and
    /// DefaultWorkingsetMask are 3.
    /// </summary>
    Alarm                    = AlarmMask,
    Data                     = DataMask,
    SoftKeymap               = SoftKeyMask,
    Working                  = WorkingSet,
    DefaultWorkingsetMask    = WorkingSet,
    /// <summary>
    /// None, Invalid, Undefined and MASK_TYPE_NONE all equal Unknown (1000), far above the other
    /// values.
    /// </summary>
    None                     = Unknown,
    Invalid                  = Unknown,
    Undefined                = Unknown,
    MASK_TYPE_NONE           = Unknown,
    /// <summary>
    /// Application (6) to VisuElemDataType (22) continue directly after KeyGroup (5).
    /// </summary>
    Application              = 6,
    AlarmForFunctionArea     = 7,
    AlarmList2               = 8,
    CSharp                   = 9,
    Document                 = 10,
    Favorite                 = 11,
    Frameset                 = 12,
    GlobalVisuErrorDialog    = 13,
    Header                   = 14,
    Overlay                  = 15,
    PLC                      = 16,
    Project                  = 17,
    ReferenceControl         = 18,
    SoftKeymap2              = 19,
    Task                     = 20,
    Tooltip                  = 21,
    VisuElemDataType         = 22,
}

[ComVisible(true)]
[Guid("F2257586-6D7A-4D9F-8182-5FC7D11F2E2F")]
public enum NumberType
{
    /// <summary>
    /// unknown is 0 and is default(NumberType).
    /// </summary>
    [Description("<unknown>")]          unknown                  = 0,
    /// <summary>
    /// The four types below unknown each carry two attributes: Description holds a short type name
    /// and EnumDescription a longer text with the size. Which one a caller gets depends on the
    /// attribute it reads.
    /// </summary>
    [Description("int")]                [EnumDescription("signed integer (4-Byte)")]
                                        Integer                  = 1,
    [Description("dword")]              [EnumDescription("unsigned integer (4-Byte)")]                         
                                        DWord                    = 2,
    [Description("float")]              [EnumDescription("float (4-Byte)")]                                    
                                        Float                    = 3,
    [Description("double")]             [EnumDescription("double (8-Byte)")]                                   
                                        Double                   = 4,
    /// <summary>
    /// Int32 and NUMBER_TYPE_INT32 equal Integer (1). Uint32, NUMBER_TYPE_UNSIGNED_INT32 and
    /// DWordVar equal DWord (2).
    /// </summary>
    Int32                      = Integer,
    NUMBER_TYPE_INT32          = Integer,
    Uint32                     = DWord,
    NUMBER_TYPE_UNSIGNED_INT32 = DWord,
    DWordVar                   = DWord,
    /// <summary>
    /// Int8 (5) to ULintVar (9) are new numbers with no attributes.
    /// </summary>
    Int8                       = 5,
    Uint8                      = 6,
    /// <summary>
    /// ByteVar equals Uint8 (6), and WordVar and NUMBER_TYPE_UNSIGNED_INT16 equal Uint16 (8).
    /// </summary>
    ByteVar                    = Uint8,
    Int16                      = 7,
    NUMBER_TYPE_INT16          = Int16,
    Uint16                     = 8,
    NUMBER_TYPE_UNSIGNED_INT16 = Uint16,
    WordVar                    = Uint16,
    ULintVar                   = 9,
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
    /// <summary>
    /// The style members take 50 to 52, Macro takes 60, and the variables and masks start at 65 and
    /// 70, so a range check on these values must use the group limits.
    /// </summary>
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
    NotificationPolicyItem = 90,

    /// <summary>
    /// Invalid and Undefined equal Unknown (0).
    /// </summary>
    Invalid = Unknown, Undefined = Unknown,
    ISOObjectType_Line = Line,
    ISOObjectType_OutputPolygon = Polygon,
    ISOObjectType_OutputRectangle = Rectangle,
    ISOObjectType_OutputEllipse = Ellipse,
    ISOObjectType_OutputClosedCurveEx = PolyCurve,
    ISOObjectType_OutputClosedCurve = ClosedCurve,
    ISOObjectType_InputButton = Button, Pushbutton = Button,
    ISOObjectType_OutputString = Text, TextControl = Text,
    ISOObjectType_InputString = Edit, EditControl = Edit, otEditControl = Edit,
    ISOObjectType_InputBoolean = CheckBox, Checkbox = CheckBox,
    ISOObjectType_InputBoolean_1 = RadioButton, OptionButton = RadioButton,
    ISOObjectType_InputList_1 = ComboBox, Combobox = ComboBox,
    ISOObjectType_InputList = ListBox, Listbox = ListBox,
    ISOObjectType_PictureGraphic = Image,
    /// <summary>
    /// ISOObjectType_Container equals Grid (18). Group equals Container (19), and
    /// ISOObjectType_OutputContainer equals Frame (20), so the "Container" names point to three
    /// different values.
    /// </summary>
    ISOObjectType_Container = Grid, GridObject = Grid, DataGrid = Grid, Datagrid = Grid,
    ISOObjectType_ObjectLabelReference = Container, Group = Container,
    ISOObjectType_OutputContainer = Frame, PageFrame = Frame,
    ISOObjectType_XyGraph = XYGraph,
    ISOObjectType_OutputMeter = Meter,
    ISOObjectType_OutputArc = Arc,
    ISOObjectType_ObjectPointer = Pointer, ObjectPointer = Pointer,
    PROXY = Proxy, eOT_Proxy = Proxy,
    ISOObjectType_OutputMeterEx = MeterEx,
    /// <summary>
    /// ISOObjectType_AlarmMask and Alarm equal AlarmControl (27), not AlarmMask (73).
    /// </summary>
    ISOObjectType_AlarmMask = AlarmControl, Alarm = AlarmControl, AlarmGridControl = AlarmControl,
    ISOObjectType_WindowMask = VideoControl, Video = VideoControl,
    JV_Key = SoftKey,
    eOT_SkMaskProxy = SoftKeyProxy,
    ISOObjectType_InputNumber = Slider,
    ISOObjectType_SourceElement = SVGControl, Svg = SVGControl, SVG = SVGControl, SingleValueGraph = SVGControl,
    QrCodeControl = QRCode, QRCodeGenerator = QRCode,
    JV_LineAttributes = LineStyle, LineAttribute = LineStyle, CLineStyle = LineStyle,
    JV_FillAttributes = FillStyle, FillAttribute = FillStyle, CFillStyle = FillStyle,
    /// <summary>
    /// Font, otFont and CFontStyle equal FontStyle (52).
    /// </summary>
    JV_FontAttributes = FontStyle, FontAttribute = FontStyle, Font = FontStyle, otFont = FontStyle, CFontStyle = FontStyle,
    JV_Macro = Macro, Makro = Macro, MacroDefinition = Macro, MACROS = Macro,
    JV_NumberVariable = NumberVariable, NUMBERVARIABLE = NumberVariable, VariableInput = NumberVariable, variable = NumberVariable,
    JV_StringVariable = StringVariable, STRINGVARIABLE = StringVariable, StringVariableInput = StringVariable,
    /// <summary>
    /// Application equals WorkingSet (70), and Mask equals DataMask (71).
    /// </summary>
    ISOObjectType_WorkingSet = WorkingSet, Application = WorkingSet,
    JV_MasterDataMask = DataMask, Mask = DataMask,
    JV_MasterSoftKeyMask = SoftKeyMask, eOT_SkMask = SoftKeyMask,
    JV_MasterAlarmMask = AlarmMask,
    JV_BoolVariable = BoolVariable, BOOLVARIABLE = BoolVariable, VariableOutput = BoolVariable,
    JV_ArrayVariable = ArrayVariable, ARRAYVARIABLE = ArrayVariable, variableBlock = ArrayVariable,
    JV_StructVariable = StructVariable, STRUCTVARIABLE = StructVariable,

    /// <summary>
    /// Document (91) to FileViewer_WPF (102) continue after NotificationPolicyItem (90).
    /// </summary>
    Document = 91,
    HighlightButton = 92,
    Distribution = 93,
    Spread = 94,
    SharedDataView = 95,
    PredefinedObject = 96,
    Folder = 97,
    Reference = 98,
    PlatformSpecific = 99,
    Tag = 100,
    FileViewer = 101,
    FileViewer_WPF = 102
}

[ComVisible(true)]
[Guid("BF91D401-EE57-4811-B29C-80504E025B77")]
public enum PlatformType
{
    /// <summary>
    /// pfNone is 0 and is default(PlatformType).
    /// </summary>
    pfNone                       =  0,               
    /// <summary>
    /// Each named platform carries the same text in both EnumDescription and Description, so either
    /// attribute gives the same label.
    /// </summary>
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
    /// <summary>
    /// Declaration order is not numeric order: VT Level 3 Extended is 21 while VT Level 4 is 9.
    /// Comparing values therefore does not rank VT levels. The numbers 1, 2, 4, 17 and 20 are
    /// unused.
    /// </summary>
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
        pfJVER_STX_LINUX_VG_MD       = 19,

    /// <summary>
    /// Eleven names, Any among them, all equal pfNone (0). A comparison against Any therefore
    /// matches only 0.
    /// </summary>
    None = pfNone, NONE = pfNone, NoValId = pfNone, NotApplicable = pfNone, NOT_SPECIFIED = pfNone, Undefined = pfNone, UNDEFINED = pfNone, UNKNOWN = pfNone, Invalid = pfNone, INVALID = pfNone, Any = pfNone,
    JVERSTXFA = pfJVER_CE, JVERCE = pfJVER_CE,
    JVERSTXF = pfJVER_PC, JVERPC = pfJVER_PC,
    JVERSTXS = pfJVER_STX_S, StxS = pfJVER_STX_S,
    /// <summary>
    /// JVERITVECTOR equals pfJVER_STX_PC (10), while JVERSTXPC equals pfJVER_STX_PC_VG (12).
    /// </summary>
    JVERITVECTOR = pfJVER_STX_PC,
    JVERSTXVETORISO = pfJVER_STX_CE,
    JVERSTXPC = pfJVER_STX_PC_VG,
    JVERSTXVECTORWindows = pfJVER_STX_CE_VG,
    JVERSTNSeriesVTWindows = pfJVER_STX_CE_VG_MD,
    JVERSTXVECTORLinux = pfJVER_STX_LINUX_VG,
    JVERSTNSeriesVTLinux = pfJVER_STX_LINUX_VG_MD,

    /// <summary>
    /// JVERITISO (22) to ajet036 (95) continue one by one after the highest pf value, 21, with no
    /// gaps.
    /// </summary>
    JVERITISO = 22,
    JVERSTXISO = 23,
    JVERSTXSEC = 24,
    JVERNJWindows = 25,
    JVERNJWindowsCE = 26,
    JVERNJLinux = 27,
    ISOPlatform_VT20 = 28,
    ISOPlatform_VT20FS = 29,
    ISOPlatform_VT22 = 30,
    ISOPlatform_VT22FS = 31,
    ISOPlatform_VT32 = 32,
    ISOPlatform_VT32_Edition3 = 33,
    JVERLINUX = 34,
    JVERISO = 35,
    JVERCELITE = 36,
    JVERPROFISAFE = 37,
    JVERPROFISAFECELITE = 38,
    JVER = 39,
    STX003 = 40,
    STX004 = 41,
    STXGDI = 42,
    STXVNC = 43,
    STC1000 = 44,
    STX750 = 45,
    STX950 = 46,
    STX1000 = 47,
    STX1100 = 48,
    STX124MX = 49,
    STX156H = 50,
    STX430 = 51,
    STX430_5_7 = 52,
    STX630 = 53,
    STX630_5_7 = 54,
    STX_VECTOR = 55,
    StxU = 56,
    StxVector = 57,
    StxVectorEx = 58,
    JPC5X0 = 59,
    Linux = 60,
    QWXGA = 61,
    QT_ER = 62,
    QT_ER_V2 = 63,
    ER_Vector_V2 = 64,
    HydSim = 65,
    HydSimWithQTER = 66,
    VC200_EV = 67,
    VC200_QT = 68,
    VC500_EV = 69,
    VCMX_EV = 70,
    VCMX_QT = 71,
    VT5 = 72,
    VT5EX = 73,
    VT6 = 74,
    VT6EX = 75,
    C6 = 76,
    C6_LARGE = 77,
    C6_LARGE_100 = 78,
    C6_MEDIUM = 79,
    C6_S7_1024 = 80,
    C6_S7_709 = 81,
    C6_S7_709_1024 = 82,
    CR3020 = 83,
    CR3506 = 84,
    DC3007I = 85,
    QUAD = 86,
    TABLET = 87,
    Explorer = 88,
    HTS = 89,
    Socket = 90,
    HSystem = 91,
    HSystemPlus = 92,
    T42_User = 93,
    T150_Internal = 94,
    ajet036 = 95
}

[ComVisible(true)]
[Guid("732013CB-8B37-4a2d-A307-8C91A1936D00")]
public enum ResourceFileType
{
    /// <summary>
    /// Only invalidResource has an explicit number. The next three members count up implicitly, so
    /// standardResource is 1, systemResource 2 and hardwareResource 3.
    /// </summary>
    [EnumDescription("Invalid Resource") ]     
    invalidResource            = 0,
    [EnumDescription("Standard Resource") ]
    standardResource           ,
    [EnumDescription("System Resource") ]   
    systemResource             ,
    [EnumDescription("Hardware Resource") ]
    hardwareResource           ,
    /// <summary>
    /// Undefined equals invalidResource (0), which is also default(ResourceFileType).
    /// </summary>
    Undefined                  = invalidResource,
    Standard                   = standardResource,
    User                       = standardResource,
    MAIN                       = standardResource,
    JVRESOURCE                 = standardResource,
    ResXml                     = standardResource,
    /// <summary>
    /// Jversion equals standardResource (1), but Jversion3 below equals hardwareResource (3).
    /// </summary>
    Jversion                   = standardResource,
    System                     = systemResource,
    SystemResources            = systemResource,
    JetViewSystem              = systemResource,
    FIXED_RESOURCE_PROJECT_SYSTEM = systemResource,
    Hardware                   = hardwareResource,
    HARDWARE                   = hardwareResource,
    HardwareResXml             = hardwareResource,
    FIXED_RESOURCE_PROJECT_SYSTEM_HARDWARE = hardwareResource,
    Jversion3                  = hardwareResource,
    /// <summary>
    /// Box (4) to VisionManagement (7) continue directly after hardwareResource.
    /// </summary>
    Box                        = 4,
    Com                        = 5,
    VisualizationResXml        = 6,
    VisionManagement           = 7
}

[ComVisible(true)]
[Guid("055B1FD5-BC03-4BCF-922B-9D7FF219D6FE")]
[Flags]
public enum ResourceType
{
    /// <summary>
    /// NONE is 0, so HasFlag(NONE) is true for any value. Use == NONE to test for no resources.
    /// </summary>
    NONE                       = 0x0000,
    /// <summary>
    /// TEXT | IMAGE gives 0x3, and with the Flags attribute ToString gives "TEXT, IMAGE".
    /// </summary>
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
    ALL                        = -1,
    /// <summary>
    /// Animation to StaticFile continue the bit series from 0x80 to 0x4000 after SVGLIST (0x40),
    /// giving fifteen distinct bits in all.
    /// </summary>
    Animation                  = 0x0080,
    Color                      = 0x0100,
    Graphic                    = 0x0200,
    ISOLanguages               = 0x0400,
    Macro                      = 0x0800,
    Picture                    = 0x1000,
    Sound                      = 0x2000,
    StaticFile                 = 0x4000
}

public enum StxAccessType
{
    /// <summary>
    /// Register is 0 and is default(StxAccessType). Unlike most enums here, this one has no
    /// ComVisible or Guid attribute.
    /// </summary>
    Register = 0,
    Resident = 1,
    DMDP     = 2,
    Located  = 3,
    Other    = 4,
    /// <summary>
    /// %VL and %RL number like Jet32Localization (VL 0, RL 1, DMDP 2, LOCATED 3).
    /// </summary>
    VL       = Register,
    RL       = Resident,
    RESIDENT = Resident,
    Memory   = Resident,
    TypeVariable = Resident,
    /// <summary>
    /// Abs (5) and Ind (6) are new numbers, with Direct and INDIRECT as their aliases.
    /// </summary>
    Abs      = 5,
    Direct   = Abs,
    Ind      = 6,
    INDIRECT = Ind,
    /// <summary>
    /// ReadWrite, ReadOnly, WriteOnly and NoAccess are consecutive plain numbers, 7 to 10, not
    /// bits, so they cannot be combined.
    /// </summary>
    ReadWrite = 7,
    ReadOnly = 8,
    WriteOnly = 9,
    NoAccess = 10,
    ecNoAccess = NoAccess,
    /// <summary>
    /// The lowercase none is 11, a separate value from NoAccess (10) and from Undefined (14).
    /// </summary>
    none     = 11,
    bit      = 12,
    word     = 13,
    Undefined = 14,
    USER_DEFINED_TYPE = 15
}

[ComVisible(false)]
public enum StxItemType
{
    /// <summary>
    /// None is 0 and is default(StxItemType). The enum is explicitly not COM-visible.
    /// </summary>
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

    /// <summary>
    /// UNDEFINED, Undefined, UNKNOWN, Unknown and the lowercase none all equal None (0). In
    /// StxAccessType, by contrast, none is 11.
    /// </summary>
    UNDEFINED = None, Undefined = None, UNKNOWN = None, Unknown = None, none = None,
    FLAG = Flag, StxInputFlag = Flag,
    BOOL = Bool, StxBool = Bool,
    BIT = Bit, StxInputBit = Bit,
    INT = Int, StxIntRegister = Int, StxDInt = Int,
    FLOAT = Float, StxRealRegister = Float, StxREAL = Float,
    StxString = String, StxStringBase = String,
    INPUT = Input, StxInputSwitch = Input,
    BITS = Bits, FlagsList = Bits,
    ARRAY = Array,
    BYTE = Byte, StxByte = Byte,
    DOUBLE = Double, StxLongReal = Double,
    /// <summary>
    /// UInt16 equals Word (15), UInt32 equals DWord (21) and SByte equals Int8 (17). These names
    /// refer to enum values here, not to .NET types.
    /// </summary>
    StxWord = Word, UInt16 = Word,
    CHAR = Char,
    INT8 = Int8, SByte = Int8, StxSInt = Int8,
    INT16 = Int16,
    DWORD = DWord, StxDWord = DWord, UInt32 = DWord,
    StxStringRegister = RegString,
    ecObject = Object,
    IntPointer = PointerToInt,
    FloatPointer = PointerToFloat,
    StringPointer = PointerToString,

    /// <summary>
    /// Alias (28) to WordRegister (74) follow PointerToString (27) one by one and carry no
    /// Description.
    /// </summary>
    Alias = 28,
    AsciiString = 29,
    BitInByte = 30,
    BoolBit = 31,
    ByteRegister = 32,
    Class = 33,
    CustomResident = 34,
    DoubleRealRegister = 35,
    DoubleWordRegister = 36,
    EnumBase16 = 37,
    EnumBase32 = 38,
    Float16 = 39,
    Int16Native = 40,
    Int64 = 41,
    LargePLCPointer = 42,
    Long = 43,
    LongUInt = 44,
    Memory = 45,
    Number = 46,
    PString = 47,
    Pointer = 48,
    Register = 49,
    RegisterNumberString = 50,
    ResidentString = 51,
    SmallInt = 52,
    SmallPLCPointer = 53,
    SmallResidentPointer = 54,
    SmallUInt = 55,
    StefeDouble = 56,
    StefeFloat = 57,
    StringElementBit = 58,
    Structref = 59,
    StxDate = 60,
    StxMask = 61,
    StxStructArrayItem = 62,
    StxStructInt = 63,
    StxTime = 64,
    StxUDInt = 65,
    StxUInt = 66,
    StxUSInt = 67,
    TinyInt = 68,
    UInt = 69,
    USmallInt = 70,
    UTinyInt = 71,
    Vector = 72,
    WString = 73,
    WordRegister = 74,
}

public enum TagDBFileLanguage
{
    /// <summary>
    /// Unknown is 0, so default(TagDBFileLanguage) and None both read as Unknown.
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// ST is 1 and STX is 2 by implicit numbering.
    /// </summary>
    ST,         // shared tags
    STX,        // shared tags extended
    None = Unknown,
    /// <summary>
    /// HardwareConfig (3) and Get32CPP (4) continue after STX (2). This enum also has no COM
    /// attributes.
    /// </summary>
    HardwareConfig = 3,
    Get32CPP = 4,
}

[ComVisible(true)]
[Guid("A1FA9B5E-EBA5-4A25-ACDA-A6C1E6C756F5")]
public enum WSPChildFlags
{
    /// <summary>
    /// All is 0, so it cannot be combined or tested as a bit.
    /// </summary>
    All        = 0,       
    /// <summary>
    /// CommService (1) and Resource (2) are distinct bits, but without a Flags attribute
    /// CommService | Resource prints as "3".
    /// </summary>
    CommService= 1,       
    Resource   = 2,
    /// <summary>
    /// None equals All (0), so a value of 0 stands for both names.
    /// </summary>
    None       = All,
 }
}
