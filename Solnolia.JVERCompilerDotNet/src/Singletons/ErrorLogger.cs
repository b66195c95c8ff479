/*
 * Holds a fixed table from numeric compiler error codes to English format templates and turns each
 * Log call into one formatted error message. Log picks the object or no-object path by the sign of
 * the object ID, and GetMessage fills in the template. InternalLog drops the message when output
 * is suppressed, when the compiler singleton or its JverCompiler is missing, or when the same key
 * is already in the history. A new message goes to the IDE callback and the trace, and also to the
 * project's build result logger and output list when a project manager exists. All state is static
 * and shared, so the history lasts across builds until ResetHistory is called.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.Diagnostics;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.UserControls.OutputWindow;


namespace Solnolia.JVERCompilerDotNet.Singletons
{
    /// <summary>
    /// Maps numeric compiler error codes to message templates and sends each distinct message to
    /// the IDE callback, the trace, the build result file and the output window.
    /// </summary>
    public class ErrorLogger
    {
        // We don't care about localization of compiler output
        private static readonly Dictionary<int, string> _dictErrorItems = new Dictionary<int, string>
        {
            { 0,     "Unknown error!" }, 
            { 1,     "System failure:{0}" }, 
            { 2,     "System failure!" }, 

            // 1xxx Dynamics
            { 1001,  "Invalid Variable (Object ID: {0}) used in Dynamic for object {1}!" }, 
            { 1002,  "Macro contains an invalid command {0}" },
            { 1003,  "Invalid Variable '@' used in Dynamic for object {0}!" },
            { 1007,  "Invalid range for Dynamic IO!" },
            { 1010,  "Invalid cell address!" },
            { 1012,  "Invalid variable (Object ID: {0}) used in Dynamic for object {1}!" },
            { 1101,  "Missing Variable or Value for Dynamic Bargraph!" },
            { 1102,  "Invalid BarType!" },
            { 1103,  "Invalid FillType for Dynamic Bargraph!" },
            { 1104,  "Invalid BackMode for Dynamic Bargraph!" },
            { 1107,  "Invalid Variable {0} for Dynamic Bargraph!" },
            { 1201,  "Missing Variable for Dynamic ColorChange!" },
            { 1202,  "Invalid ColorChange Limit: {0}" },
            { 1204,  "Invalid Variable used for ColorChange-Limit: {0}" }, 
            { 1205,  "Invalid limit value for ColorChange-Limit: {0}" }, 
            { 1206,  "Invalid Variable '@' used for ColorChange-Limit: {0}" }, 
            { 1301,  "Invalid Ref.-Point for Dynamic Move!" }, 
            { 1401,  "Invalid Ref.-Point for Dynamic Rotation!" }, 
            { 1501,  "Invalid Ref.-Point for Dynamic Scale!" }, 
            { 1601,  "Missing Variable for Dynamic IO!" },
            { 1602,  "Invalid Variable {0} for Dynamic IO!" }, 
            { 1603,  "Missing Variable for Dynamic IO in GridCell: Row={0}, Col={1}!" }, 
            { 1604,  "Invalid Variable {0} for Dynamic IO in GridCell: Row={1}, Col={2}!" }, 
            { 1701,  "Missing Variable for Dynamic Visibility!" }, 
            { 1702,  "Missing Variable for Dynamic Rotation!" }, 


            // 2xxx Macro & Project & Mask
            // 20xx - code
            { 2001,  "Cannot find Macro with ID={0}" }, 
            { 2002,  "Cannot create Event '{0}'" }, 
            { 2003,  "Cannot create conditional parameter for event '{0}'" }, 
            { 2004,  "Cannot create conditional parameter for event '{0}'. Variable {1} doesn't exist!" }, 
            { 2005,  "Cannot create conditional parameter for event '{0}'. Variable {1} doesn't exist!" }, 

            // 21 - error: general
            { 2101,  "Cannot load ObjectPool-File '{0}'" }, 
            { 2102,  "Unknow object found: {0}" }, 
            { 2105,  "There should be only one Workingset in an Object pool" }, 

            // 22 - error: Macro
            { 2201,  "Cannot load local Variables: '{0}'" }, 
            { 2202,  "Invalid Macro command: {0}" }, 
            { 2203,  "Cannot load extern Variables: '{0}'" }, 
            { 2204,  "Unknown Macro command: {0}" }, 
            { 2205,  "Must not use reserved STX Keyword for Function name in command:{0}" }, 
            { 2206,  "Invalid tag used in Macro command: {0}" }, 
            { 2207,  "Invalid resource used in Macro command: {0}" }, 
            { 2208,  "Invalid Macro command parameter '{0}' in command: {1}" }, 
            { 2209,  "Invalid Mask ID in Macro command: {0}" }, 
            { 2210,  "Invalid operation in Macro command: {0}" }, 
            { 2221,  "Invalid STXParam-type:{0} in command: {1}" }, 
            { 2224,  "Invalid Variable ID in Macro command: {0}" }, 
            { 2225,  "Invalid Type of Variable in Macro command: {0}" }, 
            { 2226,  "Communication Service Compiling: Cannot load '{0}'!" }, 
            { 2227,  "Invalid Hardware '{0}' defined in Communication Service '{1}'!" }, 

            // 23 - error: Mask
            { 2301,  "Invalid path!" },
            { 2303,  "Cannot load Mask! Path= {0}" },
            { 2304,  "Invalid file format! FilePath= {0}" },
            { 2401,  "Missing Variable for Dynamic Move!" }, 
            { 2402,  "Missing Variable for Dynamic Scale!" }, 
            { 2403,  "Missing Variable for Dynamic Rotation!" }, 
            { 2410,  "Invalid Source Definition. Tag DB link '{0}' not found" },
            { 2411,  "Invalid Source Definition. Tag DB link should not be empty" },
            { 2412,  "The Variable '{0}' has an invalid Data Type in its Source-Definition" },
            { 2413,  "Invalid overlapping between SourceTag IDs ({0} - {1}) and Variable IDs ({2} - {3}). Please check the *.jfi file in your project folder and the Object IDs for your Variables!" },
            { 2414,  "Missing Hardware Controller in Source Definition" },
            { 2415,  "Invalid Source Definition. Address ({0}) is invalid!" },
            { 2416,  "Invalid Source Definition. Size must not < 0 !" },
            { 2417,  "Invalid Variable usage! A Variable with a Source Definition of type 'Struct' cannot be assigned. Please use endpoints of the struct only or wrap it into an array for using it within a Grid- or XYGraph-Control." },
            { 2418,  "The Variable '{0}' was previously defined as an array of string pointer. This datatype will not supported anymore. Please convert the data into a %RL string array." },
            { 2419,  "Invalid variable usage! A variable with a Source-Definition of type 'Array' and a Localization of %RL is not valid. Please use %VL instead." },

            // 25 - error: Project (Tags)
            { 2502,  "Invalid proxy node!" },       
            { 2503,  "Invalid mask document!" },       
            { 2504,  "Invalid proxy found: ID={0}" },       

            // 26 - error: SoftKeyMask
            { 2601,  "Invalid path!" },
            { 2602,  "Invalid path!" },
            { 2603,  "Cannot load SoftKeyMask! Path= {0}" },
            { 2604,  "Invalid file-format! FilePath= {0}" },

            // 27 - error: files
            { 2701,  "Referenced file '{0}' doesn't exist!" },
            { 2702,  "Cannot copy file '{0}' because it doesn't exist!" },
            { 2703,  "Cannot copy file '{0}'!" },
            { 2704,  "Cannot transform image '{0}'!" },
            { 2705,  "The file '{0}' contains invalid character(s)!" },
            { 2706,  "The file '{0}' from resource '{1}' contains invalid character(s)!" },

            // 28 - error: regarding service
            { 2801,  "Cannot create HotKey: '{0}'" }, 
            { 2802,  "Communication-Service Compiling('{0}'): Cannot load include file '{1}'!" }, 

            // 30 - error: common
            { 3000,  "Invalid Macro command {0} should be a STX-value" }, 
            { 3001,  "Invalid Macro command {0} unknown STX-variable type in param {1}" }, 
            { 3002,  "Invalid Macro command {0} param-value {1} cannot be converted to type {2}" }, 
            { 3003,  "Cannot query feature: '{0}'!" },
            { 3004,  "Cannot initialize Platform-Manager!" },
            { 3005,  "Invalid Macro command {0} , Mask file {1} not found" }, 
            { 3006,  "Invalid Macro command {0} , Mask file {1} does not match any entry" }, 
            { 3007,  "Invalid Macro command {0} , Parameter {1} is ambiguous" }, 
            { 3008,  "Error while parsing Macro command {0} , param {1}: {2}" }, 
            { 3009,  "Invalid Macro command {0} , param {1}: Directory {2} not found" }, 

            // 31 - error: project
            { 3101,  "Cannot load Project file '{0}'!" },       
            { 3102,  "Cannot load Device configuration file '{0}'!" },       
            { 3103,  "Cannot set start Mask!" },       
            { 3104,  "Invalid STXCallFuntionEx command!" },       
            { 3105,  "Cannot find system resource file JVER.rc!" },       
            { 3107,  "Cannot copy system resource file JVER.jrt to the output-folder!" },       
            { 3108,  "Cannot delete '{0}'!" },       
            { 3109,  "Cannot create '{0}'!" },       
            { 3110,  "Cannot create STX Interface file!" },       
            { 3111,  "Cannot copy external file '{0}' to the output folder!" },       
            { 3112,  "File '{0}' doesn't exist!" },       
            { 3114,  "Cannot find simulation settings for '{0}'!" }, 
            { 3115,  "Cannot delete / create '{0}'!" }, 
            { 3116,  "Simulation-Compiling: Cannot load '{0}'!" },       
            { 3117,  "Illegal Service ID" },
            { 3119, "Object Name {0} is a reserved STX Keyword"},

            // 32 - error: File
            { 3201,  "Cannot save '{0}'!" },       
            { 3202,  "Cannot create resource file '{0}'" },       
            { 3203,  "Cannot load Resource Item: '{0}'!" },       

            // 33 - error regarding hardware and variables
            { 3302,  "The name for Communication service '{0}' in '{1}' is not unique" },       
            { 3303,  "The name for Variable '{0}' is not unique! File: '{1}', Service: '{2}', Group: '{3}'" },       
            { 3304,  "Cannot get Variable Source from Jet Tag DB server: Variable= {0}  Source= {1}" },       
            { 3305,  "Invalid Variable Source for {0}: {1}" },       
            { 3306,  "Cannot convert IP Adress: {0}" },       
            { 3307,  "Cannot load Hardware for Service: {0}" },       
            { 3308,  "Invalid Communication Service: {0};" },       
            { 3309,  "Unknown Hardware Property: '{0}'" },       
            { 3310,  "Cannot get Variable Source from Tag DB server: Variable= {0}  Source= {1} TagDB-Error='{2}'" },
            { 3311, "Missing Hardware Tag DB link" },
            { 3312, "Cannot find Tag DB link Hardware for Tag DB link '{0}'" },

            // 34 - error: General
            { 3401,  "Only one frame per mask allowed" },       
            { 3402,  "Variable '{0}' is a old ST struct definition." + Environment.NewLine + "   Please replace all old ST struct definitions!" },       
            { 3403,  "Invalid Variable '{0}' in Communication Service {1}, Min is greater than Max (Min: {2}; Max: {3})" },       
            { 3404,  "Invalid Object ID: {0} in Alarm filter" }, 
            { 3405, "Invalid Alarm filter object for object: {0}"+ Environment.NewLine+ "Did you change the alarmserviceobject? Check the Alarm filter for object: {0}" },
            { 3406,  "Unknown error: Cannot create compiler object for Alarm service" },       
            { 3407,  "Alarm service - Trigger ({0})" + Environment.NewLine + "   Identical Source and Trigger values are not allowed)" },       
            { 3408,  "Alarm service - Trigger ({0})" + Environment.NewLine + "   Identical Trigger and Reset values are not allowed)" },       
            { 3409,  "Alarm service - Trigger ({0})" + Environment.NewLine + "   The resetValue will activate the trigger (" + "{1}" + " " + "{2}" + " " + "{3}" + ")" + Environment.NewLine + "   If the source of the trigger is reseted automatically, it is always activated!" },       
            { 3410,  "Alarm service - Trigger ({0}): A resetvalue is required. --> Autoreset is active!" },       
            { 3411,  "Alarm service - Invalid Variable: {0}!" },       
            { 3412,  "Alarm service - Description: {0}, Invalid Variable: {1}!" },       
            { 3413,  "Variable {0}-{1} with source has invalid Update Interval!" }  ,
            { 3414,  "Alarm service - Trigger ({0})" + Environment.NewLine + "   Triggervalue 1 must be less than Triggervalue 2)" },       
            { 3415,  "Alarm service - Trigger ({0})" + Environment.NewLine + "   Reset value must be outside of trigger range)" },       
            { 3416,  "Alarm service - Trigger ({0})" + Environment.NewLine + "   Reset value must be inside of trigger range)" },       
            { 3417,  "Alarm service - Trigger ({0}): A source value is required!" },       
            { 3418,  "Invalid Variable Name '{0}' for DynIO" }, 
            { 3419,  "Invalid Variable Name '{0}' for DynBargraph" }, 
            { 3420,  "Invalid Variable horizontal '{0}' for DynScale" }, 
            { 3421,  "Invalid Variable vertical '{0}' for DynScale" }, 
            { 3422,  "Invalid Variable Name '{0}' for DynRotation" }, 
            { 3423,  "Invalid Variable horizontal '{0}' for DynMovement" }, 
            { 3424,  "Invalid Variable vertical '{0}' for DynMovement" }, 
            { 3425,  "Invalid Variable Name '{0}' for DynColorChange" }, 
            { 3426,  "Invalid Variable Name '{0}' for DynVisible" }, 

            // 35 - error: Widgets
            { 3501,  "XYGraph-Item '{0}': Invalid Value for {1} parameter '{2}'" }, 
            { 3502,  "XYGraph-Item '{0}': Invalid Value for parameter '{1}'" }, 
            { 3503,  "Invalid value for parameter '{0}'" },
            { 3504,  "String to long (max. length is {0}, current length is {1}): '{2}'" },

            // 36 - error: Display
            { 3600,  "Invalid display, no settings found" },
            { 3601,  "Invalid display, no settings for data masks found" },
            { 3602,  "Invalid active display: {0}" },
            { 3603,  "Error using Resource ID '{0}': {1}" },
            { 3604,  "Invalid Resource ID: {0}" },
            { 3605,  "Active mask needs be to set in application" },
            { 3606,  "Display {0} doesn't support current platform {1}" },
            { 3607,  "Error loading default display" },
            { 3608,  "Error loading extended display" },
            { 3609,  "Cannot check image size, invalid default display" },
            { 3610,  "Cannot check size of image source, file not found" },
            { 3611,  "Cannot check size of image source, file name is empty" },
            { 3620,  "An active mask for default display must be set in application" },
            { 3621,  "An active mask for extended display must be set in application" },

            // 37 - error: Alarm
            { 3700,  "Missing Source Tag '{0}' for Trigger '{1}'" }, 
            { 3701,  "Missing Target Tag '{0}' for Trigger '{1}'" }, 
            { 3702,  "Missing Variable '{0}' in Description for Alarm '{1}'" }, 
            { 3703,  "Structure-Type 'RegString' will not be supported by this platform!" }, 
            { 3704,  "The Variable '{0}' has an unsupported Data Type 'RegString' in its Source-Definition!" }, 
    

            // 5.x
            { 5000, "Notification Policy: Invalid 'Log-File name' property!" },
            { 5001, "Notification Policy: Invalid 'Delete entries after' property!" },
            { 5002, "Notification Policy: Invalid 'Alarm Window size' property!" },
            { 5003, "Notification Policy: Invalid 'LineAttribute' property (ObjectId={0})!" },
            { 5004, "Notification Policy: Invalid 'FillAttribute' property (ObjectId={0})!" },
            { 5005, "Notification Policy: Invalid 'FontAttribute' property (ObjectId={0})!" },
            { 5006, "Notification Policy: Invalid 'Font Size Scale Factor' property!" },
            { 5007, "Notification Policy: Invalid 'Corner Diameter' property!" },
            { 5008, "Notification Policy: Invalid project file path!" },
            { 5009, "Notification Policy: No notify items file found!" },
            { 5010, "Notification Policy: No settings file found!" },
            { 5011, "Notification Policy: Cannot load settings file!" },
            { 5012, "Notification Policy: Cannot load items file!" },
            { 5013, "Notification Policy: Missing object validator!" },
            { 5014, "Notification Policy: Missing image handler!" },
            { 5015, "Notification Policy: Cannot resize item image (ObjectId={0})!" },
            { 5016, "Notification Policy: Invalid 'Icon size' property!" },
            { 5017, "Notification Policy: Invalid trigger source value type!" },
            { 5018, "Notification Policy: Cannot write settings to output!" },
            { 5019, "Notification Policy: Cannot write items to output!" },
            { 5020, "Notification Policy: Invalid output path!" },
            { 5021, "Notification Policy: Invalid trigger source value! Name of item: '{0}'" },
            { 5022, "Notification Policy: Invalid trigger threshold value! Name of item: '{0}'" },
            { 5023, "Notification Policy: Invalid user level! Name of item: '{0}'" },
            { 5024, "Notification Policy: Invalid Resource ID for {0}! Name of item: '{1}'" },
            { 5025, "Notification Policy: Missing project-settings from dialog!" },

            { 5200, "Notification Control: Invalid 'Fill Attribute' property (ObjectId={0})!" },
            { 5201, "Notification Control: Invalid 'Line Attribute' property (ObjectId={0})!" },
            { 5202, "Notification Control: Invalid 'Font Header Attribute' property (ObjectId={0})!" },
            { 5203, "Notification Control: Invalid 'Font Content Attribute' property (ObjectId={0})!" }
        };


        /// <summary>
        /// Keys of messages already sent in this build; used to drop exact repeats. It grows until
        /// ResetHistory is called, so call that at the start of each build.
        /// </summary>
        private static readonly List<string> _historyList = new List<string>();


        /// <summary>
        /// While true, every Log call is ignored entirely, including history, so a message
        /// suppressed now can still be shown later.
        /// </summary>
        public static bool SuppressOutput { get; set; }


        /// <summary>
        /// Clears only the duplicate history. SuppressOutput and the build result logger's error
        /// and warning lists stay as they are, so a suppression switched on in one build still
        /// applies in the next unless it is turned off separately.
        /// </summary>
        public static void ResetHistory()
        {
            // After clearing, a message already reported earlier, for example code 2001 for the
            // same object with the same text, is sent to every output again on its next call.
            _historyList.Clear();
        }

        /// <summary>
        /// Overload for messages with no object. When the argument right after the code is an int
        /// expression, C# overload resolution picks the Log(Int32, Int32, ...) overload instead,
        /// because int to int is a better conversion than boxing to Object. That value then becomes
        /// the object ID, not a format argument. To pass an int as the first format argument here,
        /// cast it to Object or pass an Object array.
        /// </summary>
        public static void Log(int nError, params Object[] paramList)
        {
            // The message is formatted before InternalLog checks SuppressOutput and the compiler
            // singleton, so formatting happens even for calls whose message is then dropped.
            InternalLog(nError, GetMessage(nError, paramList));
        }

        /// <summary>
        /// A negative objectId is treated as "no object" and routed to the overload that logs with
        /// -1.
        /// </summary>
        public static void Log(Int32 nError, Int32 objectId, params Object[] paramList)
        {
            // Zero is a valid object ID and takes this branch. Only values below zero, such as -1
            // or -5, are treated as no object, and both produce the same "|-1" history key, so
            // they count as one message.
            if (objectId >= 0)
            {
                // objectId is not among the format arguments, so any template placeholder that
                // shows an object ID must get that value through paramList as well.
                InternalLog(nError, objectId, GetMessage(nError, paramList));
            }

            else
            {
                // The negative ID is discarded here. The IDE and output list then see -1 and the
                // result file sees 0, whichever negative value the caller gave.
                InternalLog(nError, GetMessage(nError, paramList));
            }
        }

        /// <summary>
        /// An unknown code yields the text of code 0. A template whose placeholders do not match
        /// paramList (for example "{1}" with one argument) makes string.Format throw, and the
        /// message becomes empty rather than failing the build.
        /// </summary>
        private static string GetMessage(int errorId, params Object[] paramList)
        {
            string messageTmp;
            // The table is only read in this class. Lookup is by exact key, so neighbouring codes
            // with identical text, such as 2004 and 2005, stay separate codes with separate
            // history keys.
            if (_dictErrorItems.TryGetValue(errorId, out messageTmp))
            {
                try
                {
                    // string.Format substitutes by index and ignores extra arguments, so Log(2301,
                    // "x") yields "Invalid path!". A null paramList makes Format throw
                    // ArgumentNullException, which also ends in the empty string below.
                    return string.Format(messageTmp, paramList);
                }
                catch
                {
                    // Empty text is still logged under its code. For example, the history gets
                    // "Error(2001): " and the result file gets an empty description. Two such
                    // failures with the same code and object produce the same key, so only the
                    // first is reported.
                    return string.Empty;
                }
            }
            // The indexer on key 0 finds the entry the table defines. InternalLog still records
            // the caller's code, not 0. So an unknown 9999 is reported as Error(9999) with the
            // text "Unknown error!", and all arguments are dropped.
            return _dictErrorItems[0];
        }

        /// <summary>
        /// The code parameter is Int64 and Log passes an int, which widens implicitly. objectId is
        /// used as given in the history key, the callback, the trace, the result file and the
        /// output list.
        /// </summary>
        protected static void InternalLog(Int64 nError, Int32 objectId, String sText)
        {
            // Logging needs the compiler singleton and its callback; before they exist every
            // message is dropped and not recorded in history.
            if (SuppressOutput || Compiler.This == null || Compiler.This.JverCompiler == null)
                return;

            // The history key includes code, object and text, so the same code for a different
            // object or with different arguments is still reported.
            String history = "Error(" + nError.ToString() + ") => Object[" + objectId.ToString() + "]: " + sText + "\n";
            // The key adds "|" and the ID after the newline that ends the history text. For
            // example, code 2001 with object 12 and text "Cannot find Macro with ID=7" gives
            // "Error(2001) => Object[12]: Cannot find Macro with ID=7\n|12". Contains scans the
            // list in order, so each check takes longer as more messages are logged before a
            // reset.
            if (_historyList.Contains(history + "|" + objectId.ToString()))
                return;

            // The key is stored before any output is sent. If the callback or a later step throws,
            // the exception leaves Log, but the message already counts as reported, so calling
            // again with the same message is dropped.
            _historyList.Add(history + "|" + objectId.ToString());

            // The IDE receives the formatted history text including its trailing newline, not the
            // bare message.
            Compiler.This.JverCompiler.JvsCallback.LogInfo(LogInfoType.LogError, history, objectId);

            // The trace line matches the history text except for the "Compiler-" prefix and the
            // missing trailing newline.
            Trace.TraceError("Compiler-Error(" + nError.ToString() + ") => Object[" + objectId.ToString() + "]: " + sText);

            // Both InternalLog variants call AddError, so every message from this class lands in
            // the Errors element of BuildResults.xml. Nothing here ever adds a warning.
            if (Compiler.This.ProjectMgr != null)
            {
                // The result file and output window are only filled when a project manager exists;
                // the IDE callback and trace above still run without one.
                Compiler.This.ProjectMgr.BuildResultLogger.AddError(nError, objectId, sText);

                // Fill the output list
                OutputListController.AddItem(Compiler.This.ProjectMgr.GuidProject, objectId, 3, sText, nError);
            }

        }
        /// <summary>
        /// Overload for messages not tied to an object: the history key ends in "|-1", the IDE and
        /// output list get -1, but the result file records object ID 0.
        /// </summary>
        protected static void InternalLog(Int64 nError, String sText)
        {
            // SuppressOutput is read on every call, so switching it on and off during a build
            // affects only the calls made while it is true. Those calls leave no history key
            // behind.
            if (SuppressOutput || Compiler.This == null || Compiler.This.JverCompiler == null)
                return;

            // This text has no "Object[...]" part. For code 3103 the IDE receives "Error(3103):
            // Cannot set start Mask!\n".
            String history = "Error(" + nError.ToString() + "): " + sText + "\n";
            // Same duplicate check as the object variant, keyed with "|-1" so it never collides
            // with an object-specific entry.
            if (_historyList.Contains(history + "|-1"))
                return;

            // As in the object variant, the key is stored before the callback runs, so a message
            // whose output step throws is still treated as reported.
            _historyList.Add(history + "|-1");

            // The callback gets -1 as its object argument, the same value that the negative branch
            // of Log stands for.
            Compiler.This.JverCompiler.JvsCallback.LogInfo(LogInfoType.LogError, history, -1);

            // The order differs from the object variant: here the result file and output list are
            // filled before the trace line is written, so the trace comes last.
            if (Compiler.This.ProjectMgr != null)
             {
                // With object ID 0 here, the result file cannot tell a no-object message from one
                // logged for object 0. Only the IDE and the output list see -1.
                Compiler.This.ProjectMgr.BuildResultLogger.AddError(nError, 0, sText);

                // Fill the output list
                OutputListController.AddItem(Compiler.This.ProjectMgr.GuidProject, -1, 3, sText, nError);
            }

            // The trace is written only after the project-manager block. If AddError or AddItem
            // throws, this message is already in the history, reaches the IDE and is not traced.
            Trace.TraceError("Compiler-Error(" + nError.ToString() + "): " + sText);
        }
    }
}
