using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using System.Globalization;


namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    /// <summary>
    /// Managed class for the JVS component Eventservice
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AlarmService
    {
        public const string XmlElementName = "EventService";

        /// <summary>
        /// Log events to file
        /// </summary>
        private bool _logEvents;

        /// <summary>
        /// File path for logging
        /// </summary>
        private string _eventLoggingFilePath;

        /// <summary>
        /// If true use a fixed internal list size
        /// </summary>
        private bool _useFixedInternalBufferSize;

        /// <summary>
        /// Defines the internal list size
        /// </summary>
        private uint _fixedInternalBufferSize;

        private bool _useWriteBufferSize;

        private uint _writeBufferSize;

        /// <summary>
        /// If true use a log file max. size
        /// </summary>
        private bool _useMaxFileSize;

        /// <summary>
        /// Defines the max. log file size
        /// </summary>
        private uint _maxFileSize;

        /// <summary>
        /// Allow multi file logging
        /// </summary>
        private bool _allowMultipleLogFiles;

        /// <summary>
        /// If true use a log file max. time interval
        /// </summary>
        private bool _useTimeInterval;

        /// <summary>
        /// Defines the log file used time interval
        /// </summary>
        private uint _timeInterval;
     
        /// <summary>
        /// Gets or sets a value indicating whether this instance is modified.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is modified; otherwise, <c>false</c>.
        /// </value>
        private bool _modified;

        private ObjectPoolItem _fontGeneral;

        private ObjectPoolItem _fontColumnHeader;

        private ObjectPoolItem _fontRowHeader;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmService" /> class
        /// </summary>
        internal AlarmService(AlarmServiceFile eventService)
        {
            // The default path applies only to new instances. FromXml falls back to an empty
            // string instead.
            _eventLoggingFilePath = "./EventLog.log";
            // The log list is a History list that shows inactive events. Its flag is cleared so
            // construction does not mark the project as changed.
            LogAlarmProperties = new AlarmControlProperties(eventService) { ControlType = AlarmControlType.History, ShowInactiveEvents = true, Modified = false };
            ResetFonts();
        }

        /// <summary>
        /// Gets or sets a value indicating whether log events.
        /// </summary>
        /// <value><c>true</c> if [log events]; otherwise, <c>false</c>.</value>
        public bool LogEvents
        {
            get
            {
                return _logEvents;
            }
            set
            {
                if (_logEvents != value)
                {
                    _logEvents = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the event logging file path.
        /// </summary>
        /// <value>The event logging file path.</value>
        public string EventLoggingFilePath
        {
            get
            {
                return _eventLoggingFilePath;
            }
            set
            {
                // Assigning null throws only if the current path is null. A path loaded from XML
                // defaults to empty, never null.
                if (!_eventLoggingFilePath.Equals(value))
                {
                    _eventLoggingFilePath = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use fixed internal buffer size].
        /// </summary>
        /// <value><c>true</c> if [use fixed internal buffer size]; otherwise, <c>false</c>.</value>
        public bool UseFixedInternalBufferSize
        {
            get
            {
                return _useFixedInternalBufferSize;
            }
            set
            {
                if (_useFixedInternalBufferSize != value)
                {
                    _useFixedInternalBufferSize = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the fixed internal buffer.
        /// </summary>
        /// <value>The size of the fixed internal buffer.</value>
        public uint FixedInternalBufferSize
        {
            get
            {
                return _fixedInternalBufferSize;
            }
            set
            {
                if (_fixedInternalBufferSize != value)
                {
                    _fixedInternalBufferSize = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use write buffer size].
        /// </summary>
        /// <value><c>true</c> if [use write buffer size]; otherwise, <c>false</c>.</value>
        public bool UseWriteBufferSize
        {
            get
            {
                return _useWriteBufferSize;
            }
            set
            {
                if (_useWriteBufferSize != value)
                {
                    _useWriteBufferSize = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the write buffer.
        /// </summary>
        /// <value>The size of the write buffer.</value>
        public uint WriteBufferSize
        {
            get
            {
                return _writeBufferSize;
            }
            set
            {
                if (_writeBufferSize != value)
                {
                    _writeBufferSize = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use max file size].
        /// </summary>
        /// <value><c>true</c> if [use max file size]; otherwise, <c>false</c>.</value>
        public bool UseMaxFileSize
        {
            get
            {
                return _useMaxFileSize;
            }
            set
            {
                if (_useMaxFileSize != value)
                {
                    _useMaxFileSize = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the max file.
        /// </summary>
        /// <value>The size of the max file.</value>
        public uint MaxFileSize
        {
            get
            {
                return _maxFileSize;
            }
            set
            {
                if (_maxFileSize != value)
                {
                    _maxFileSize = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow multiple log files].
        /// </summary>
        /// <value><c>true</c> if [allow multiple log files]; otherwise, <c>false</c>.</value>
        public bool AllowMultipleLogFiles
        {
            get
            {
                return _allowMultipleLogFiles;
            }
            set
            {
                if (_allowMultipleLogFiles != value)
                {
                    _allowMultipleLogFiles = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use time interval].
        /// </summary>
        /// <value><c>true</c> if [use time interval]; otherwise, <c>false</c>.</value>
        public bool UseTimeInterval
        {
            get
            {
                return _useTimeInterval;
            }
            set
            {
                if (_useTimeInterval != value)
                {
                    _useTimeInterval = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the time interval.
        /// </summary>
        /// <value>The time interval.</value>
        public uint TimeInterval
        {
            get
            {
                return _timeInterval;
            }
            set
            {
                if (_timeInterval != value)
                {
                    _timeInterval = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the log alarm properties.
        /// </summary>
        /// <value>The log alarm properties.</value>
        public AlarmControlProperties LogAlarmProperties { get; internal set; }

        /// <summary>
        /// Gets or sets the modified.
        /// </summary>
        /// <value>The modified.</value>
        internal bool Modified
        {
            get
            {
                // The service also counts as modified while the log list control is modified.
                return _modified || (LogAlarmProperties != null && LogAlarmProperties.Modified);
            }
            set
            {
                _modified = value;
                // Setting true passes the change up to the owning alarm service file. Setting
                // false clears the log control, but the file flag is left as it is.
                if (_modified)
                {
                    if (LogAlarmProperties != null && LogAlarmProperties.AlarmServiceFile != null)
                    {
                        LogAlarmProperties.AlarmServiceFile.Modified = true;
                    }
                }
                else if (LogAlarmProperties != null)
                {
                    LogAlarmProperties.Modified = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the general font.
        /// </summary>
        /// <value>The general font.</value>
        public ObjectPoolItem FontGeneral
        {
            get
            {
                return _fontGeneral;
            }
            set
            {
                // Fonts are compared by reference, so an equal item from a second lookup still
                // counts as a change.
                if (_fontGeneral == value)
                    return;

                _fontGeneral = value;
                Modified = true;
            }
        }

        /// <summary>
        /// Gets or sets the colunm header font.
        /// </summary>
        /// <value>The colunm header font.</value>
        public ObjectPoolItem FontColumnHeader
        {
            get
            {
                return _fontColumnHeader;
            }
            set
            {
                if (_fontColumnHeader == value)
                    return;

                _fontColumnHeader = value;
                Modified = true;

                // Notifies the model for the active project. When this setter is used during
                // FromXml, that may not be the project being loaded.
                Model.Instance.AlarmColumnHeaderFontChanged(Model.Instance.WorkspaceItem.ActiveProject, _fontColumnHeader);
            }
        }

        /// <summary>
        /// Gets or sets the row header font.
        /// </summary>
        /// <value>The row header font.</value>
        public ObjectPoolItem FontRowHeader
        {
            get
            {
                return _fontRowHeader;
            }
            set
            {
                if (_fontRowHeader == value)
                    return;

                _fontRowHeader = value;
                Modified = true;
            }
        }

        /// <summary>
        /// Resets the fonts.
        /// </summary>
        private void ResetFonts()
        {
            _fontGeneral = null;
            _fontColumnHeader = null;
            _fontRowHeader = null;
        }

        internal bool FromXml(XmlNode myNode, Guid guidProject)
        {           
            // Settings are written to fields so that loading does not set Modified. A missing
            // attribute resets the setting to false or 0.
            _useFixedInternalBufferSize = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "FixListSize", false);
            _fixedInternalBufferSize = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "ListSize", 0);

            _logEvents = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "LogEvents", false);
            _eventLoggingFilePath = AlarmXmlDocument.GetAttributeValueAsString(myNode, "LogFilePath", string.Empty);

            _useMaxFileSize = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "FixFileSize", false);
            _maxFileSize = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "MaxFileSize", 0);

            _useWriteBufferSize = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "UseWriteBuffer", false);
            _writeBufferSize = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "WriteBufferSize", 0);

            _allowMultipleLogFiles = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "MultipleLogFiles", false);

            _useTimeInterval = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "UseTimeInterval", false);
            _timeInterval = AlarmXmlDocument.GetAttributeValueAsUInt(myNode, "TimeInterval", 0);

            var project = Model.Instance.GetProjectFromGuid(guidProject);
            
            // The fonts are cleared first. An id of -1 or a missing attribute, or an unknown
            // project, leaves the font null.
            ResetFonts();
            var tempId = AlarmXmlDocument.GetAttributeValueAsInt(myNode, "FontGeneral", -1);
            if (tempId >= 0 && project != null)
            {
                _fontGeneral = project.ObjectPool.GetObjectPoolItemById((uint)tempId);
            }
            tempId = AlarmXmlDocument.GetAttributeValueAsInt(myNode, "FontColumnHeader", -1);
            if (tempId >= 0 && project != null)
            {
                // Like the general font, the column header and row header fonts are written to
                // their fields, so loading does not mark the service modified.
                _fontColumnHeader = project.ObjectPool.GetObjectPoolItemById((uint)tempId);
            }
            tempId = AlarmXmlDocument.GetAttributeValueAsInt(myNode, "FontRowHeader", -1);
            if (tempId >= 0 && project != null)
            {
                _fontRowHeader = project.ObjectPool.GetObjectPoolItemById((uint)tempId);
            }

            // Recreate the eventListControl
            LogAlarmProperties.ReadFromXml(myNode.OwnerDocument, myNode.SelectSingleNode("child::" + LogAlarmProperties.XmlElementName), guidProject);

            return true;
        }

        public XmlElement ToXml(XmlElement myElem)
        {
            // Flags are written as integer strings. AlarmXmlDocument.GetAttributeValueAsBool reads
            // them back on load.
            myElem.SetAttribute("FixListSize", UseFixedInternalBufferSize.ToIntegerString());
            myElem.SetAttribute("ListSize", FixedInternalBufferSize.ToString(CultureInfo.InvariantCulture));

            myElem.SetAttribute("LogEvents", LogEvents.ToIntegerString());
            myElem.SetAttribute("LogFilePath", EventLoggingFilePath);

            myElem.SetAttribute("FixFileSize", UseMaxFileSize.ToIntegerString());
            myElem.SetAttribute("MaxFileSize", MaxFileSize.ToString(CultureInfo.InvariantCulture));

            myElem.SetAttribute("UseWriteBuffer", UseWriteBufferSize.ToIntegerString());
            myElem.SetAttribute("WriteBufferSize", WriteBufferSize.ToString(CultureInfo.InvariantCulture));

            myElem.SetAttribute("MultipleLogFiles", AllowMultipleLogFiles.ToIntegerString());

            myElem.SetAttribute("UseTimeInterval", UseTimeInterval.ToIntegerString());
            myElem.SetAttribute("TimeInterval", TimeInterval.ToString(CultureInfo.InvariantCulture));

            // ObjectId is cast to int, so -1 marks no font. An id above int.MaxValue would become
            // negative and be dropped on reload.
            var tempId = FontGeneral != null ? (int)FontGeneral.ObjectId : -1;
            myElem.SetAttribute("FontGeneral", tempId.ToString(CultureInfo.InvariantCulture));
            tempId = FontColumnHeader != null ? (int)FontColumnHeader.ObjectId : -1;
            myElem.SetAttribute("FontColumnHeader", tempId.ToString(CultureInfo.InvariantCulture));
            tempId = FontRowHeader != null ? (int)FontRowHeader.ObjectId : -1;
            myElem.SetAttribute("FontRowHeader", tempId.ToString(CultureInfo.InvariantCulture));

            // Children are suppressed, but AlarmControl.WriteToXml still writes its columns.
            LogAlarmProperties.WriteToXml(myElem.OwnerDocument, myElem, true);

            return myElem;
        }
    }
}
