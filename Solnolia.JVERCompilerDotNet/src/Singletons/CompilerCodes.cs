using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
    // Named message numbers of the compiler. Each value is a key of the text tables in ErrorLogger
    // (errors) or WarningLogger (warnings); the comment names the table. Classes of int constants
    // are passed to Log as they are, the enums are cast to int by their callers.

    public static class CompilerError
    {
        public const int IMAGE_FILE_NOT_FOUND = 2701;                       // error
        public const int IMAGE_FILE_NOT_FOUND_1 = 2702;                     // error
        public const int IMAGE_FILE_NOT_FOUND_2 = 2703;                     // error
        public const int IMAGE_CONVERSION_ERROR = 2704;                     // error
        public const int INVALID_IMAGE_FILE_NAME = 2705;                    // error
        public const int HOTKEY_INVALID_FORMAT = 2801;                      // error
        public const int FAILE_TO_PARSING_HARDWARE = 3609;                  // error
        public const int IMAGE_FILE_NOT_FOUND_3 = 3610;                     // error
        public const int IMAGE_INVALID_FILE_PATH = 3611;                    // error
        public const int IMAGE_EXCEEDS_GRAPHIC_BUFFER_SIZE_1 = 1035;        // warning
        public const int IMAGE_LIST_EXCEEDS_GRAPHIC_BUFFER_SIZE_1 = 1036;   // warning
        public const int IMAGE_LARGE_IMAGE_PRECOMPILE = 1037;               // warning
        public const int IMAGE_EXCEEDS_GRAPHIC_BUFFER_SIZE_2 = 1038;        // warning
        public const int IMAGE_LIST_EXCEEDS_GRAPHIC_BUFFER_SIZE_2 = 1039;   // warning
        public const int IMAGE_LIST_LARGE_IMAGE_PRECOMPILE = 1044;          // warning
    }

    public enum ECompilerError
    {
        CMPLR_INTERNAL_ERR = 2,                                     // error
        CMP_ERR_ZERO_OBJECT_ID_NOT_ALLOWED = 1003,                  // error
        CMP_ERR_PROP_RANGE_INVALID = 1007,                          // error
        CMP_ERR_VARIABLE_DOESNOT_EXIST = 1012,                      // error
        CMP_ERR_TEXT_IO_HAS_NO_SOURCE = 1601,                       // error
        CMP_ERR_TEXT_IO_HAS_INVALID_SOURCE = 1602,                  // error
        CMP_ERR_TEXT_IO_RANGE_PROPERTY_NO_LONGER_VALID = 1603,      // error
        CMP_ERR_TEXT_IO_RANGE_PROPERTY_NO_LONGER_VALID2 = 1604,     // error
        CMP_ERR_INVALID_VARIABLE_OR_INDEX = 1701,                   // error
        CMP_ERR_VARIABLE_DYN_NO_SCALAR = 3426,                      // error
        CMP_WRN_DYN_MIN_OVER_MAX = 1010,                            // warning
        CMP_WRN_BUTTON_WITH_INDEX_OR_ISCHECKED = 1011,              // warning
        CMP_WRN_PROPY_VALUE_EMPTY = 1013,                           // warning
        CMP_WRN_DYNIO_HAS_INVALID_VALUE = 1014,                     // warning
        CMP_ERR_DYNIO_OVERRIDE_UPDATE_INTERVAL = 1090,              // warning
        CMP_WRN_TARGET_PROPERTY_HAS_NO_EFFECT_IN_IMAGELIST = 1110,  // warning
    }

    /// <summary>
    /// Errors of the alarm service compiler (ErrorLogger).
    /// </summary>
    public static class ErrorEvents
    {
        public const int EVRUN_ALARM_FILTER_BROKEN = 3404;
        public const int EVRUN_ALARM_FILTER_INVALID = 3405;
        public const int ERC_ALARM_SOURCE_AND_TRIGGER_SOURCE_ARE_EQUAL = 3407;
        public const int ERC_ALARM_TRIGGER_AND_ALARM_INFO_SOURCE_ARE_EQUAL = 3408;
        public const int ERC_ALARM_VALUE_CONDITION_ALWAYS_TRUE = 3409;
        public const int ERC_ALARM_AUTORESET_WITHOUT_RESET = 3410;
        public const int ERI_DESCRIPTION_CANNOT_MAP_TAGID = 3412;
        public const int ERC_ALARM_INVALID_RANGE = 3414;
        public const int ERC_ALARM_INVALID_RESET_INSIDE_RANGE = 3415;
        public const int ERC_ALARM_INVALID_RESET_OUTSIDE_RANGE = 3416;
        public const int ERI_ALARM_CANNOT_DETERMINE_SOURCE = 3417;
        public const int ERC_CANNOT_FIND_VARIABLE_IN_ALARM_SOURCE = 3700;
        public const int ERC_CANNOT_FIND_VARIABLE_IN_ALARM_TRIGGER = 3701;
        public const int ERC_CANNOT_FIND_VARIABLE_IN_ALARM_DESCRIPTION = 3702;
    }

    /// <summary>
    /// Warnings of the alarm service compiler (WarningLogger).
    /// </summary>
    public static class WarningEvents
    {
        public const int ERC_CANNOT_FIND_ASSTRING = 1016;
        public const int WRC_POSSIBLE_ENDLESS_ALARM = 1021;
        public const int WRC_ALARM_SOURCE_AND_RESET_SOURCE_ARE_THE_SAME = 1022;
    }

    /// <summary>
    /// Warnings of the STX interface compiler (WarningLogger).
    /// </summary>
    public enum WarningCodes
    {
        UniqueObjectNameMissing = 1040,
        UniqueObjectNameReplacement = 1041,
        UniqueObjectNameCollision = 1042,
    }

    /// <summary>
    /// Errors of the macro compiler (ErrorLogger).
    /// </summary>
    public static class EC
    {
        public const int InvalidCompilerPattern = 1;
        public const int InvalidCompilerCmd = 2202;
        public const int MacroCommandUnknown = 2204;
        public const int STXReservedKeyWord = 2205;
        public const int ConditionalOpNotSupported = 2210;
    }

    /// <summary>
    /// OK is the result of a validation without error; the others are ErrorLogger keys.
    /// </summary>
    public enum ErrorCodes
    {
        OK = 0,
        DocumentAccessError = 3110,
        ReservedSTXKeyWordUsed = 3119,
    }

    public static class WarningID
    {
        public const int iwUnknownResourceId = 1017;    // warning
    }

    public static class ErrorCode
    {
        public static class Compiler
        {
            public static class Program
            {
                public const int CopySystemResources_LanguageListFull = 3107;   // error
            }
        }
    }

    /// <summary>
    /// Entry types for the output list; they are read there as LogInfoType.
    /// </summary>
    public static class JvlErrorType
    {
        public const int Warning = (int)LogInfoType.InfoWarning;
    }
}
