#region Using Directives


using NormeTra.UaBase;

// disable warnings missing XML comments
#pragma warning disable 1591
#endregion

namespace NormeTra.UaClient
{
    /// <summary>
    /// The supertype for all monitored items.
    /// </summary>
    public class MonitoredItem
    {
        #region Protected Constructors

        /// <summary>
        /// Initializes the object.
        /// </summary>
        protected MonitoredItem()
        {
            // -1 asks for the default sampling interval and 0 asks for the fastest possible rate,
            // as the SamplingInterval summary says.
            SamplingInterval    = -1;
            // With a queue size of 1, DiscardOldest set to true reports the first of several
            // changes in a publishing interval instead of the last.
            QueueSize           = 1; 
            DiscardOldest       = true; 
            m_monitoringMode    = MonitoringMode.Reporting;
        }

        /// <summary>
        /// Initializes the object with a template.
        /// </summary>
        protected MonitoredItem(MonitoredItem template)
        {
            // The subscription, the server handle, the Current values and the error results are
            // not copied from the template, so the copy starts like a new item that has not been
            // created.
            NodeId		        = template.NodeId;
            AttributeId	        = template.AttributeId;
            // UserData is copied by reference, so both items share the same object.
            UserData	        = template.UserData;
            ClientHandle        = template.ClientHandle;
            SamplingInterval    = template.SamplingInterval;
            QueueSize	        = template.QueueSize;
            DiscardOldest       = template.DiscardOldest;
            m_monitoringMode    = template.MonitoringMode;
        }
        #endregion

        #region Public Members

        /// <summary>
        /// Gets the node being monitored.
        /// </summary>
        public NodeId NodeId
        {
            get { return m_nodeId; }
            internal set { m_nodeId = value; }
        }

        /// <summary>
        /// Gets the attribute being monitored.
        /// </summary>
        public uint AttributeId
        {
            get { return m_attributeId; }
            // The protected setter lets subclasses fix the attribute, as EventMonitoredItem does
            // with EventNotifier.
            protected set { m_attributeId = value; }
        }

        /// <summary>
        /// Gets the subscription that the monitored item belongs to.
        /// </summary>
        public Subscription Subscription
        {
            get { return m_subscription; }
            internal set { m_subscription = value; }
        }

        /// <summary>
        /// Gets or sets the user data that the clients associates with a monitored item.
        /// </summary>
        public object UserData
        {
            get { return m_userData; }
            set { m_userData = value; }
        }

        /// <summary>
        /// Gets or sets the server assigned monitored item identifier.
        /// </summary>
        public uint ServerHandle
        {
            get { return m_serverHandle; }
            internal set { m_serverHandle = value; }
        }

        /// <summary>
        /// Gets the client assigned monitored item identifier.
        /// </summary>
        public uint ClientHandle
        {
            get { return m_clientHandle; }
            internal set { m_clientHandle = value; }
        }

        /// <summary>
        /// Gets or sets the desired sampling interval in ms. (0 = as fast as possible, -1 = default)
        /// </summary>
        public double SamplingInterval
        {
            get { return m_samplingInterval; }
            set { m_samplingInterval = value; }
        }

        /// <summary>
        /// Gets the sampling interval after the monitored item has been created or modified.
        /// </summary>
        /// <remarks>
        /// Indicates if a sampling interval was altered by the server.
        /// </remarks>
        public double CurrentSamplingInterval
        {
            get { return m_currentSamplingInterval; }
            internal set { m_currentSamplingInterval= value; }
        }

        /// <summary>
        /// Gets or sets the desired queue size for the monitored item.
        /// </summary>
        public uint QueueSize
        {
            get { return m_queueSize; }
            set { m_queueSize = value; }
        }

        /// <summary>
        /// Gets the queue size after the monitored item has been created or modified.
        /// </summary>
        /// <remarks>
        /// Indicates if the queue size was altered by the server.
        /// </remarks>
        public uint CurrentQueueSize
        {
            get { return m_currentQueueSize; }
            internal set { m_currentQueueSize = value; }
        }

        /// <summary>
        /// Gets or sets a flag indicating how queue overflows are to be handled.
        /// <para>
        /// For queueSize = 1 the flag indicates how multiple data changes in a publishing interval
        /// are handled; true to report the first, false for the last.
        /// </para>
        /// </summary>
        public bool DiscardOldest
        {
            get { return m_discardOldest; }
            set { m_discardOldest = value; }
        }

        /// <summary>
        /// Gets the discard oldest flag after the monitored item has been created or modified.
        /// </summary>
        /// <remarks>
        /// Indicates if the discard oldest flag was altered by the server.
        /// </remarks>
        public bool CurrentDiscardOldest
        {
            get { return m_currentDiscardOldest; }
            internal set { m_currentDiscardOldest = value; }
        }

        /// <summary>
        /// Gets or sets the monitoring mode for the monitored item.
        /// </summary>
        public MonitoringMode MonitoringMode
        {
            get { return m_monitoringMode; }
            set { m_monitoringMode = value; }
        }

        /// <summary>
        /// Gets the monitoring mode after the monitored item has been created or modified.
        /// </summary>
        /// <remarks>
        /// Indicates if the monitoring mode was altered by the server.
        /// </remarks>
        public MonitoringMode CurrentMonitoringMode
        {
            get { return m_currentMonitoringMode; }
            internal set { m_currentMonitoringMode = value; }
        }

        /// <summary>
        /// Gets the last error returned by the server when creating the item.
        /// </summary>
        /// <remarks>
        /// Indicates that the monitored item could not be created.
        /// </remarks>
        public StatusCode LastError
        {
            get { return m_lastError; }
            internal set { m_lastError = value; }
        }

        /// <summary>
        /// Gets the result for last attempt to create or modify the monitored item.
        /// </summary>
        public MonitoringFilterResult LastFilterError
        {
            get { return m_lastFilterError; }
            internal set { m_lastFilterError = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the monitored item to an encoder.
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        public virtual void Save(IEncoder encoder)
        {
            // Every field is written inside this namespace, and Load must push the same one or it
            // will not find the fields by name.
            encoder.PushNamespace("http://opcfoundation.org/UA/");

            // Only the settings the client asks for are written here. Handles and the server's
            // Current values go through SaveAll.
            encoder.WriteNodeId("NodeId", m_nodeId);
            encoder.WriteUInt32(       "AttributeId",       m_attributeId);
            encoder.WriteDouble(       "SamplingInterval",  m_samplingInterval);
            encoder.WriteUInt32(       "QueueSize",         m_queueSize);
            encoder.WriteBoolean(      "DiscardOldest",     m_discardOldest);
            encoder.WriteInt32(        "MonitoringMode",    (int)m_monitoringMode);
            
            encoder.PopNamespace();
        }

        /// <summary>
        /// Saves the monitored item to an encoder.
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        public virtual void SaveAll(IEncoder encoder)
        {
            // SaveAll writes the Save fields first, so LoadAll must call Load first to read the
            // stream in the same order.
            Save(encoder);

            encoder.PushNamespace("http://opcfoundation.org/UA/");
            encoder.WriteUInt32(        "ServerHandle",             m_serverHandle);
            encoder.WriteUInt32(        "ClientHandle",             m_clientHandle);
            encoder.WriteDouble(        "CurrentSamplingInterval",  m_currentSamplingInterval);
            encoder.WriteUInt32(        "CurrentQueueSize",         m_currentQueueSize);
            encoder.WriteBoolean(       "CurrentDiscardOldest",     m_currentDiscardOldest);
            encoder.WriteInt32(         "CurrentMonitoringMode",    (int)m_currentMonitoringMode);
            // LastFilterError is not written here. Subclasses that need it, such as
            // EventMonitoredItem, write it themselves.
            encoder.WriteStatusCode(    "LastError",                m_lastError);

            encoder.PopNamespace();
        }

        /// <summary>
        /// Loads the monitored item from a decoder.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        public virtual void Load(IDecoder decoder)
        {
            decoder.PushNamespace("http://opcfoundation.org/UA/");

            // The setters are used here, so a subclass that overrides Load still goes through
            // them.
            NodeId                      = decoder.ReadNodeId("NodeId");
            AttributeId                 = decoder.ReadUInt32("AttributeId");
            SamplingInterval            = decoder.ReadDouble("SamplingInterval");
            QueueSize                   = decoder.ReadUInt32("QueueSize");
            DiscardOldest               = decoder.ReadBoolean("DiscardOldest");
            // The integer is cast straight to the enum with no range check, so an unknown value
            // passes through unchanged.
            MonitoringMode              = (MonitoringMode)decoder.ReadInt32("MonitoringMode");
            
            decoder.PopNamespace();
        }

        /// <summary>
        /// Loads the monitored item from a decoder.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        public virtual void LoadAll(IDecoder decoder)
        {
            // This reads in the same order SaveAll writes: the Save fields first, then the handles
            // and Current values, then LastError.
            Load(decoder);

            decoder.PushNamespace("http://opcfoundation.org/UA/");

            ServerHandle                = decoder.ReadUInt32("ServerHandle");
            ClientHandle                = decoder.ReadUInt32("ClientHandle");
            CurrentSamplingInterval     = decoder.ReadDouble("CurrentSamplingInterval");
            CurrentQueueSize            = decoder.ReadUInt32("CurrentQueueSize");
            CurrentDiscardOldest        = decoder.ReadBoolean("CurrentDiscardOldest");
            CurrentMonitoringMode       = (MonitoringMode)decoder.ReadInt32("CurrentMonitoringMode");
            LastError                   = decoder.ReadStatusCode("LastError");
            
            decoder.PopNamespace();
        }
        #endregion

        #region Private Fields
        private NodeId m_nodeId;
        private uint m_attributeId;
        private Subscription m_subscription;
        private object m_userData;
        private uint m_serverHandle;
        private uint m_clientHandle;
        private double m_samplingInterval;
        private double m_currentSamplingInterval;
        private uint m_queueSize;
        private uint m_currentQueueSize;
        private bool m_discardOldest;
        private bool m_currentDiscardOldest;
        private MonitoringMode m_monitoringMode;
        private MonitoringMode m_currentMonitoringMode;
        private StatusCode m_lastError;
        private MonitoringFilterResult m_lastFilterError;
        #endregion
    }

    #region EventMonitoredItem Class

    /// <summary>
    /// Stores a monitored item that subscribes to events.
    /// </summary>
    public class EventMonitoredItem : MonitoredItem
    {
        #region Public Constructors
        /// <summary>
        /// Initializes the object.
        /// </summary>
        public EventMonitoredItem(NodeId nodeId)
        {
            // Initialize sets NodeId to null, so NodeId has to be set after Initialize runs or the
            // value passed in would be lost.
            Initialize();
            NodeId = nodeId;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Initializes the object.
        /// </summary>
        private void Initialize()
        {
            NodeId        = null;
            // Event items always watch the EventNotifier attribute, not a value attribute.
            AttributeId   = Attributes.EventNotifier;
            Filter        = new ItemEventFilter();
            // The default fields are Time, EventType and Message, in that order. The order decides
            // each field's index in an incoming EventFieldList.
            Filter.SelectClauses.Add("Time");
            Filter.SelectClauses.Add("EventType");
            Filter.SelectClauses.Add("Message");
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the filter that determines which events are reported and which event fields are returned.
        /// </summary>
        public ItemEventFilter Filter
        {
            get { return m_filter; }
            set { m_filter = value; }
        }
        
        /// <summary>
        /// Gets the result for the last attempt to create or modify the event item.
        /// </summary>
        public EventFilterResult FilterErrors
        {
            get { return m_filterErrors; }
            internal set { m_filterErrors = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the monitored item to an encoder.
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        public override void SaveAll(IEncoder encoder)
        {
            base.SaveAll(encoder);

            encoder.PushNamespace("http://opcfoundation.org/UA/");
            // LastFilterError is written here because the base SaveAll leaves it out. It is
            // written as an EventFilterResult.
            encoder.WriteEncodeable("LastFilterError", LastFilterError, typeof(EventFilterResult));
            encoder.PopNamespace();
            
            // The filter is written between the two filter results, and LoadAll reads in that same
            // order.
            Filter.SaveAll(encoder);
            
            encoder.PushNamespace("http://opcfoundation.org/UA/");
            encoder.WriteEncodeable("FilterErrors", m_filterErrors, typeof(EventFilterResult));
            encoder.PopNamespace();
        }

        /// <summary>
        /// Loads the monitored item from a decoder.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        public override void LoadAll(IDecoder decoder)
        {
            base.LoadAll(decoder);

            decoder.PushNamespace("http://opcfoundation.org/UA/");
            // The cast throws if the decoded object is not an EventFilterResult. A null result
            // stays null.
            LastFilterError = (EventFilterResult)decoder.ReadEncodeable("LastFilterError", typeof(EventFilterResult));
            decoder.PopNamespace();
                        
            // This loads into the existing Filter, so Filter must not be null when LoadAll is
            // called.
            Filter.LoadAll(decoder);

            decoder.PushNamespace("http://opcfoundation.org/UA/");
            FilterErrors = (EventFilterResult)decoder.ReadEncodeable("FilterErrors", typeof(EventFilterResult));
            decoder.PopNamespace();
        }
        #endregion

        #region Private Fields
        private ItemEventFilter m_filter;
        private EventFilterResult m_filterErrors;
        #endregion
    }
    #endregion
}
#pragma warning restore 1591
