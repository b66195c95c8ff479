// Stand-in for the tracing of the OPC UA SDK base (NormeTra.UaBase): TraceBase, TraceBase<T>, Trace,
// TraceStackModuleInfo, TraceBlock, ITraceModuleInfo. Written from the calls in NormeTra.UaBase/NormeTra.UaClient: messages at or below the
// configured level (TraceSettings) are appended to the configured log file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using NormeTra.UaSchema;

namespace NormeTra.UaBase
{
    /// <summary>Names a trace module; each module has its own level in the trace settings.</summary>
    public interface ITraceModuleInfo
    {
        string ModuleName { get; }
    }

    /// <summary>Lines of one data block, written to the log together.</summary>
    public class TraceBlock
    {
        internal readonly StringBuilder Buffer = new StringBuilder();
    }

    /// <summary>The global trace settings and the log file writer.</summary>
    public class TraceBase
    {
        private static readonly object s_lock = new object();
        private static bool s_enabled;
        private static TraceLevel s_defaultLevel = TraceLevel.None;
        private static Dictionary<string, TraceLevel> s_moduleLevels = new Dictionary<string, TraceLevel>();
        private static string s_traceFile;

        /// <summary>
        /// Applies the trace settings of the application configuration: on/off, the default level, the level of each
        /// module and the log file. The previous log file is kept as a numbered backup, up to MaxLogFileBackups.
        /// </summary>
        public static void ApplyGlobalSettings(TraceSettings settings, bool keepCurrentFile)
        {
            if (settings == null) return;

            lock (s_lock)
            {
                s_enabled = settings.MasterTraceEnabled;
                s_defaultLevel = settings.DefaultTraceLevel;

                Dictionary<string, TraceLevel> levels = new Dictionary<string, TraceLevel>();
                if (settings.ModuleSettings != null)
                {
                    foreach (ModuleTraceSettings module in settings.ModuleSettings)
                    {
                        if (module != null && !String.IsNullOrEmpty(module.ModuleName))
                        {
                            levels[module.ModuleName] = module.TraceEnabled ? module.TraceLevel : TraceLevel.None;
                        }
                    }
                }
                s_moduleLevels = levels;

                string path = null;
                if (!String.IsNullOrEmpty(settings.TraceFile))
                {
                    path = FilePathUtils.GetAbsoluteFilePath(settings.TraceFile, new FilePathSettings() { CreateAlways = true, SuppressExceptions = true });
                }

                if (path != null && path != s_traceFile && !keepCurrentFile)
                {
                    RotateBackups(path, settings.MaxLogFileBackups);
                }

                s_traceFile = path;
            }
        }

        private static void RotateBackups(string path, int maxBackups)
        {
            try
            {
                if (!File.Exists(path)) return;
                if (maxBackups <= 0) { File.Delete(path); return; }
                string oldest = path + "." + maxBackups.ToString(CultureInfo.InvariantCulture);
                if (File.Exists(oldest)) File.Delete(oldest);
                for (int ii = maxBackups - 1; ii >= 1; ii--)
                {
                    string backup = path + "." + ii.ToString(CultureInfo.InvariantCulture);
                    if (File.Exists(backup)) File.Move(backup, path + "." + (ii + 1).ToString(CultureInfo.InvariantCulture));
                }
                File.Move(path, path + ".1");
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>The log file in use, or null when none is configured.</summary>
        public static string TraceFile { get { lock (s_lock) return s_traceFile; } }

        internal static bool IsEnabled(string module, TraceLevel level)
        {
            lock (s_lock)
            {
                if (!s_enabled || s_traceFile == null) return false;
                TraceLevel current;
                if (module == null || !s_moduleLevels.TryGetValue(module, out current)) current = s_defaultLevel;
                return current != TraceLevel.None && level <= current;
            }
        }

        internal static void Write(string module, TraceLevel level, Exception e, string format, object[] args)
        {
            if (!IsEnabled(module, level)) return;

            StringBuilder line = new StringBuilder();
            line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
            line.Append(" [").Append(Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture)).Append("] ");
            line.Append(level.ToString().ToUpperInvariant()).Append(' ');
            if (module != null) line.Append(module).Append(": ");
            line.Append(StatusCode.Format(format, args));
            for (Exception inner = e; inner != null; inner = inner.InnerException)
            {
                line.AppendLine().Append("    ").Append(inner.GetType().FullName).Append(": ").Append(inner.Message);
            }
            WriteText(line.ToString());
        }

        internal static void WriteText(string text)
        {
            lock (s_lock)
            {
                if (s_traceFile == null) return;
                try
                {
                    File.AppendAllText(s_traceFile, text + Environment.NewLine, new UTF8Encoding(false));
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }
    }

    /// <summary>The trace functions of one module; T names the module.</summary>
    public class TraceBase<T> : TraceBase where T : ITraceModuleInfo, new()
    {
        private static readonly string s_module = new T().ModuleName;

        public static bool IncludeError { get { return IsEnabled(s_module, TraceLevel.Error); } }
        public static bool IncludeWarning { get { return IsEnabled(s_module, TraceLevel.Warning); } }
        public static bool IncludeInfo { get { return IsEnabled(s_module, TraceLevel.Info); } }
        public static bool IncludeInterfaceCall { get { return IsEnabled(s_module, TraceLevel.InterfaceCall); } }
        public static bool IncludeProgramFlow { get { return IsEnabled(s_module, TraceLevel.ProgramFlow); } }
        public static bool IncludeData { get { return IsEnabled(s_module, TraceLevel.Data); } }

        public static void Error(string format, params object[] args) { Write(s_module, TraceLevel.Error, null, format, args); }
        public static void Error(Exception e, string format, params object[] args) { Write(s_module, TraceLevel.Error, e, format, args); }
        public static void Error(StatusCode error) { Write(s_module, TraceLevel.Error, error.InnerException, error.ToString(), null); }
        public static void Error(StatusCode error, string format, params object[] args) { Write(s_module, TraceLevel.Error, null, error.ToString() + " " + StatusCode.Format(format, args), null); }
        public static void Warning(string format, params object[] args) { Write(s_module, TraceLevel.Warning, null, format, args); }
        public static void Warning(Exception e, string format, params object[] args) { Write(s_module, TraceLevel.Warning, e, format, args); }
        public static void Info(string format, params object[] args) { Write(s_module, TraceLevel.Info, null, format, args); }
        public static void Info(Exception e, string format, params object[] args) { Write(s_module, TraceLevel.Info, e, format, args); }
        public static void InterfaceCall(string format, params object[] args) { Write(s_module, TraceLevel.InterfaceCall, null, format, args); }
        public static void ProgramFlow(string format, params object[] args) { Write(s_module, TraceLevel.ProgramFlow, null, format, args); }
        public static void Data(string format, params object[] args) { Write(s_module, TraceLevel.Data, null, format, args); }

        public static TraceBlock StartDataBlock() { return new TraceBlock(); }

        public static void Data(TraceBlock block, string format, params object[] args)
        {
            if (block == null) { Data(format, args); return; }
            if (block.Buffer.Length > 0) block.Buffer.AppendLine();
            block.Buffer.Append(StatusCode.Format(format, args));
        }

        public static void EndDataBlock(TraceBlock block)
        {
            if (block != null && block.Buffer.Length > 0) Write(s_module, TraceLevel.Data, null, block.Buffer.ToString(), null);
        }
    }

    /// <summary>Trace of the SDK base (application, configuration, certificates); internal to the base.</summary>
    internal sealed class Trace : TraceBase<Trace>, ITraceModuleInfo
    {
        public string ModuleName { get { return "NormeTra.Base"; } }
    }

    /// <summary>Trace of the communication stack.</summary>
    public sealed class TraceStackModuleInfo : TraceBase<TraceStackModuleInfo>, ITraceModuleInfo
    {
        public string ModuleName { get { return "NormeTra.Stack"; } }
    }
}
