/*
 * Writes an indented plain-text conversion log to a timestamped file and counts warnings, errors
 * and exceptions for a closing summary. Callers get the shared object through Instance() or
 * InstanceReseted(), which zeroes indent and counters. They then call StartLogging to open the
 * file, pass entries through Log, and call StopLogging to write the summary and close it. Start
 * and StartCheck entries raise the indent level and Stop and StopCheck lower it, so these calls
 * must come in pairs for the nesting to line up. When no file is open, Log still updates counters
 * and indent but writes nothing.
 */
using System.IO;
using Solnolia.Common.DataTypes.Resources;
using System;
using System.Text;
using System.Globalization;
using System.Xml;

namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    internal class CJVConversionLogger : IDisposable 
    {
        /// <summary>
        /// The single shared logger, created on the first Instance call.
        /// </summary>
        private static CJVConversionLogger _instance;

        /// <summary>
        /// Null until StartLogging opens a file; while it is null, Log output is discarded.
        /// </summary>
        private StreamWriter _logFile;
        /// <summary>
        /// Current nesting depth; each level adds eight spaces in PadLeft.
        /// </summary>
        private int _indent;
        private int _errorCount;
        private int _warningCount;
        private int _exceptionCount;

        //
        // Constructors and Destructors
        //
        protected CJVConversionLogger()
        {
            Initialize();
        }

        public static CJVConversionLogger InstanceReseted()
        {
            return Instance(true);
        }

        public static CJVConversionLogger Instance()
        {
            return Instance(false);
        }

        private static CJVConversionLogger Instance(bool bReset)
        {
            if (null == _instance)
            {
                _instance = new CJVConversionLogger();
            }
            else
                if (bReset == true)
                {
                    // A reset zeroes counters and indent only; the writer and LogFileFullFilePath
                    // are left as they were.
                    _instance.Initialize();
                }

            return _instance;
        }

        //
        // Methods
        //
        private void Initialize()
        {
            _indent = 0;
            _errorCount = 0;
            _warningCount = 0;
            _exceptionCount = 0;
        }

        public void StartLogging(string strTargetDir)
        {
            // The directory is created first so that the log file can be created inside it.
            if (false == Directory.Exists(strTargetDir))
            {
                Directory.CreateDirectory(strTargetDir);
            }

            // The timestamp goes down to ten-thousandths of a second, so runs started at different
            // moments get different file names.
            LogFileFullFilePath = Path.Combine(strTargetDir, string.Format(ResFile.FILE_LOGFILE, DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_ffff")));

            // A writer is opened only when JetFileUtils.IsFileWriteProtected returns false for the
            // path; otherwise no new writer is created.
            if (!Common.Contracts.FileUtils.JetFileUtils.IsFileWriteProtected(LogFileFullFilePath, true, false))
            {
                _logFile = new StreamWriter(LogFileFullFilePath);
                // AutoFlush puts each entry on disk as soon as it is written.
                _logFile.AutoFlush = true;
            }
        }

        public void StopLogging(bool showMessageBox = false)
        {
            // The Result summary is written before the writer is closed, so it counts everything
            // logged up to this point.
            Log(JVConversionItem.Converter, JVMessagetype.Result, string.Empty);

            if (_logFile != null)
            {
                _logFile.Close();
            }

            if (showMessageBox)
            {
                // Optionally shows the conversion log through a static call on
                // CJVERProjectConverter.
                CJVERProjectConverter.ShowConversionLogStatic(true);
            }
        }

        public void Log(JVConversionItem conversionItem, JVMessagetype eMessagetype, string strMessage)
        {
            Log(conversionItem, eMessagetype, string.Empty, string.Empty, strMessage);
        }

        /// <summary>
        /// Reads the product-version attribute of the XML root element; it returns an empty string
        /// for an empty or missing path, for XML that fails to load (the exception is traced), and
        /// when the attribute is absent.
        /// </summary>
        protected string GetProductVersionFromFile(string sFullFilePath)
        {
            if (string.IsNullOrEmpty(sFullFilePath) || !File.Exists(sFullFilePath))
            {
                return string.Empty;
            }

            XmlDocument xXmlDoc = new XmlDocument();
            string sVersion = string.Empty;
            try
            {
                xXmlDoc.Load(sFullFilePath);
                if (xXmlDoc.DocumentElement != null)
                {
                    sVersion = xXmlDoc.DocumentElement.GetAttribute(ResXML.PRODUCTVERSION);
                }
            }
            catch (Exception x)
            {
                System.Diagnostics.Trace.WriteLine(x.ToString());
                return string.Empty;
            }
            return sVersion;
        }

        /// <summary>
        /// Builds the whole entry in a StringBuilder according to the message type, then writes it
        /// in a single call. Start, StartCheck, Stop, StopCheck, Message and Enumerate lines are
        /// indented, while the others start at column zero.
        /// </summary>
        public void Log(JVConversionItem eConversionItem, JVMessagetype eMessagetype, string strSourceFile, string strTargetFile, string strMessage)
        {
            StringBuilder stringBuffer = new StringBuilder();
            switch (eMessagetype)
            {
                case JVMessagetype.Start:
                    stringBuffer.AppendLine();
                    stringBuffer.AppendLine(PadLeft(string.Format(Resources.ResMsg.START_CONVERSION, eMessagetype, eConversionItem)));
                    // The original version line appears only when the source file is XML with a
                    // version attribute on its root.
                    string sVersion = GetProductVersionFromFile(strSourceFile);
                    if (!string.IsNullOrEmpty(sVersion))
                    {
                        stringBuffer.AppendLine(PadLeft(string.Format(Resources.ResMsg.ORIG_VERSION, sVersion)));
                    }
                    // Source and target are upper-cased, so a Start entry needs both to be
                    // non-null.
                    stringBuffer.AppendLine(PadLeft(string.Format(Resources.ResMsg.SOURCE_FILE, strSourceFile.ToUpper())));
                    stringBuffer.AppendLine(PadLeft(string.Format(Resources.ResMsg.TARGET_FILE, strTargetFile.ToUpper())));
                    _indent++;
                    break;
                case JVMessagetype.StartCheck:
                    stringBuffer.AppendLine();
                    stringBuffer.AppendLine(PadLeft(string.Format(Resources.ResMsg.START_CHECK, eMessagetype, eConversionItem)));
                    stringBuffer.AppendLine(PadLeft(string.Format(Resources.ResMsg.SOURCE_FILE, strSourceFile.ToUpper())));
                    _indent++;
                    break;
                case JVMessagetype.Stop:
                    // The indent is lowered before padding, so the stop line lines up with its
                    // start line.
                    _indent--;
                    stringBuffer.AppendLine(PadLeft(string.Format(Resources.ResMsg.STOP_CONVERSION, eMessagetype, eConversionItem)));
                    stringBuffer.AppendLine();
                    break;
                case JVMessagetype.StopCheck:
                    _indent--;
                    stringBuffer.AppendLine(PadLeft(string.Format(Resources.ResMsg.STOP_CHECK, eMessagetype, eConversionItem)));
                    stringBuffer.AppendLine();
                    break;
                case JVMessagetype.Message:
                    stringBuffer.AppendLine(PadLeft(string.Format(Resources.ResMsg.MESSAGE, eMessagetype, strMessage)));
                    break;
                case JVMessagetype.NewLine:
                    stringBuffer.AppendLine();
                    break;
                case JVMessagetype.Enumerate:
                    // Enumerate items sit one level deeper for this line only; at indent 1 the
                    // item gets 16 leading spaces.
                    _indent++;
                    stringBuffer.AppendLine(PadLeft(strMessage));
                    _indent--;
                    break;
                case JVMessagetype.Warning:
                    _warningCount++;
                    stringBuffer.AppendLine();
                    stringBuffer.AppendLine(string.Format(Resources.ResMsg.MESSAGE, eMessagetype, strMessage));
                    stringBuffer.AppendLine();
                    break;
                case JVMessagetype.Error:
                    _errorCount++;
                    stringBuffer.AppendLine();
                    stringBuffer.AppendLine(string.Format(Resources.ResMsg.MESSAGE, eMessagetype, strMessage));
                    stringBuffer.AppendLine();
                    break;
                case JVMessagetype.ErrorSolution:
                    stringBuffer.AppendLine(strMessage);
                    stringBuffer.AppendLine();
                    break;
                case JVMessagetype.Exception:
                    _exceptionCount++;
                    stringBuffer.AppendLine();
                    // Exceptions are counted separately but written with the Error label.
                    stringBuffer.AppendLine(string.Format(Resources.ResMsg.MESSAGE, JVMessagetype.Error, strMessage));
                    stringBuffer.AppendLine();
                    break;
                case JVMessagetype.Result:
                    stringBuffer.AppendLine();
                    stringBuffer.AppendLine(Resources.ResMsg.SUMMARY);
                    stringBuffer.AppendLine();
                    // The format arguments are count first and type second, the reverse of
                    // ordinary Message entries. The error total adds errors and exceptions, so 2
                    // errors and 1 exception report 3.
                    stringBuffer.AppendLine(string.Format(Resources.ResMsg.MESSAGE, this.WarningCount.ToString(CultureInfo.InvariantCulture), JVMessagetype.Warning));
                    stringBuffer.AppendLine(string.Format(Resources.ResMsg.MESSAGE, (this.ErrorCount + this.ExceptionCount).ToString(CultureInfo.InvariantCulture), JVMessagetype.Error));
                    stringBuffer.AppendLine();
                    break;
            }
            if (_logFile != null)
            {
                _logFile.Write(stringBuffer.ToString());
            }
        }

        private string PadLeft(string strLine)
        {
            // Padding to length plus 8 * indent adds exactly 8 * indent spaces, so "abc" at indent
            // 2 becomes 19 characters. If the indent goes negative far enough that the width falls
            // below zero, PadLeft throws ArgumentOutOfRangeException.
            return strLine.PadLeft(strLine.Length + 8 * _indent);
        }

        //
        // Properties
        //
        public int ErrorCount
        {
            get { return _errorCount; }
        }

        public int WarningCount
        {
            get { return _warningCount; }
        }

        public int ExceptionCount
        {
            get { return _exceptionCount; }
        }

        public string LogFileFullFilePath { get; private set; }

        #region IDisposable Members

        /// <summary>
        /// The writer field is set to null after disposal, so later Log calls write nothing.
        /// </summary>
        public void Dispose()
        {
            if (_logFile != null)
            {
                _logFile.Dispose();
                _logFile = null;
            }
        }

        #endregion
    }
}
