#region Using Directives

using System;
using System.Collections.Generic;
using NormeTra.UaBase;

// disable warnings missing XML comments
#pragma warning disable 1591
#endregion

namespace NormeTra.UaClient
{
    #region Trace modules
    /// <summary>
    /// The trace module of the client library.
    /// </summary>
    public sealed class TraceClientModuleInfo : TraceBase<TraceClientModuleInfo>, ITraceModuleInfo
    {
        public string ModuleName { get { return "NormeTra.Client"; } }
    }

    /// <summary>
    /// Trace functions of the client library module.
    /// </summary>
    public sealed class TraceClientModule : TraceBase<TraceClientModuleInfo>
    {
    }

    /// <summary>
    /// Trace functions of the client library.
    /// </summary>
    public sealed class TraceClient : TraceBase<TraceClientModuleInfo>
    {
    }
    #endregion

    #region Enumerations
    /// <summary>
    /// The status of the connection of a session to its server.
    /// </summary>
    public enum ServerConnectionStatus
    {
        Disconnected,
        Connecting,
        Connected,
        ConnectionWarningWatchdogTimeout,
        ConnectionErrorClientReconnect,
        SessionAutomaticallyRecreated,
        ServerShutdownInProgress,
        ServerShutdown,
        LicenseExpired
    }

    /// <summary>
    /// The status of a subscription on the server.
    /// </summary>
    public enum SubscriptionConnectionStatus
    {
        Deleted,
        Created,
        Transferred,
        WarningKeepAliveLate,
        Error
    }

    /// <summary>
    /// What happens to the subscriptions of a session when it disconnects.
    /// </summary>
    public enum SubscriptionCleanupPolicy
    {
        Delete,
        Keep
    }

    /// <summary>
    /// Whether a first connect that fails is retried.
    /// </summary>
    public enum RetryInitialConnect
    {
        No,
        Yes
    }

    /// <summary>
    /// How an endpoint is chosen from the endpoints of a server.
    /// </summary>
    public enum SecuritySelection
    {
        None,
        BestAvailable
    }

    /// <summary>
    /// The kind of user identity.
    /// </summary>
    public enum UserIdentityType
    {
        Anonymous,
        UserName,
        Certificate,
        XmlToken
    }

    /// <summary>
    /// Which fields a type description contains.
    /// </summary>
    public enum TypeDescriptionSelection
    {
        Declared,
        FullyInherited
    }
    #endregion

    #region UserIdentity Class
    /// <summary>
    /// The user identity a session activates with.
    /// </summary>
    public class UserIdentity
    {
        public UserIdentity()
        {
            IdentityType = UserIdentityType.Anonymous;
        }

        public UserIdentity(string userName, string password)
        {
            IdentityType = UserIdentityType.UserName;
            UserName = userName;
            Password = password;
        }

        public UserIdentity(ICertificate certificate)
        {
            IdentityType = UserIdentityType.Certificate;
            Certificate = certificate;
        }

        public UserIdentityType IdentityType { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public ICertificate Certificate { get; set; }
        public string XmlToken { get; set; }
        public string XmlTokenType { get; set; }
    }
    #endregion

    #region DataMonitoredItem Class
    /// <summary>
    /// A monitored item for the value (or another attribute) of a node.
    /// </summary>
    public class DataMonitoredItem : MonitoredItem
    {
        public DataMonitoredItem(NodeId nodeId) : this(nodeId, Attributes.Value)
        {
        }

        public DataMonitoredItem(NodeId nodeId, uint attributeId)
        {
            NodeId = nodeId;
            AttributeId = attributeId;
            DeadbandType = DeadbandType.None;
            DataChangeTrigger = DataChangeTrigger.StatusValue;
        }

        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; }
        public DeadbandType DeadbandType { get; set; }
        public double Deadband { get; set; }
        public DataChangeTrigger DataChangeTrigger { get; set; }
        public DeadbandType CurrentDeadbandType { get; internal set; }
        public double CurrentDeadband { get; internal set; }
        public DataChangeTrigger CurrentDataChangeTrigger { get; internal set; }

        /// <summary>
        /// The latest value received for the item.
        /// </summary>
        public DataValue LastValue { get; internal set; }

        public override void Save(IEncoder encoder)
        {
            base.Save(encoder);

            encoder.PushNamespace("http://opcfoundation.org/UA/");
            encoder.WriteString("IndexRange", IndexRange);
            encoder.WriteInt32("DeadbandType", (int)DeadbandType);
            encoder.WriteDouble("Deadband", Deadband);
            encoder.WriteInt32("DataChangeTrigger", (int)DataChangeTrigger);
            encoder.PopNamespace();
        }

        public override void Load(IDecoder decoder)
        {
            base.Load(decoder);

            decoder.PushNamespace("http://opcfoundation.org/UA/");
            IndexRange = decoder.ReadString("IndexRange");
            DeadbandType = (DeadbandType)decoder.ReadInt32("DeadbandType");
            Deadband = decoder.ReadDouble("Deadband");
            DataChangeTrigger = (DataChangeTrigger)decoder.ReadInt32("DataChangeTrigger");
            decoder.PopNamespace();
        }
    }
    #endregion

    #region Notification Classes
    /// <summary>
    /// A new value of a data monitored item.
    /// </summary>
    public class DataChange
    {
        public DataMonitoredItem MonitoredItem { get; set; }
        public DataValue Value { get; set; }
        public bool Republish { get; set; }
    }

    /// <summary>
    /// An event reported for an event monitored item.
    /// </summary>
    public class NewEvent
    {
        public EventMonitoredItem MonitoredItem { get; set; }
        public EventFieldList Event { get; set; }
        public bool Republish { get; set; }
    }
    #endregion

    #region Type Descriptions
    /// <summary>
    /// The description of an object or variable type and its fields.
    /// </summary>
    public class TypeDescription
    {
        public NodeId TypeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public NodeClass NodeClass { get; set; }
        public NodeId BaseTypeId { get; set; }
        public TypeDescription BaseType { get; set; }
        public List<TypeFieldDescription> Fields { get; set; }
    }

    /// <summary>
    /// A field (instance declaration) of a type.
    /// </summary>
    public class TypeFieldDescription
    {
        public NodeId FieldId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public NodeClass NodeClass { get; set; }
        public ExpandedNodeId TypeDefinitionId { get; set; }
        public NodeId DataTypeId { get; set; }
        public int ValueRank { get; set; }
        public TypeDescription DeclaringType { get; set; }
        public TypeFieldDescription ParentField { get; set; }

        /// <summary>
        /// The field of a super type that this field overrides.
        /// </summary>
        public TypeFieldDescription OverriddenField { get; set; }

        /// <summary>
        /// The browse path from the type to the field (see UpdatePaths).
        /// </summary>
        public string BrowsePath { get; private set; }

        /// <summary>
        /// Sets BrowsePath from the browse names of the parent fields and this field.
        /// </summary>
        public void UpdatePaths()
        {
            List<QualifiedName> path = new List<QualifiedName>();

            for (TypeFieldDescription field = this; field != null; field = field.ParentField)
            {
                path.Insert(0, field.BrowseName);
            }

            BrowsePath = AbsoluteName.ToString(path);
        }
    }

    /// <summary>
    /// The description of a method and its arguments.
    /// </summary>
    public class MethodDescription
    {
        public NodeId MethodId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public Argument[] InputArguments { get; set; }
        public Argument[] OutputArguments { get; set; }
    }
    #endregion

    #region Event Arguments
    public class DataChangedEventArgs : EventArgs
    {
        public DataChangedEventArgs(List<DataChange> dataChanges)
        {
            DataChanges = dataChanges;
        }

        public List<DataChange> DataChanges { get; private set; }
    }

    public class NewEventsEventArgs : EventArgs
    {
        public NewEventsEventArgs(List<NewEvent> events)
        {
            Events = events;
        }

        public List<NewEvent> Events { get; private set; }
    }

    public class NotificationMessageReceivedEventArgs : EventArgs
    {
        public NotificationMessageReceivedEventArgs(NotificationMessage notificationMessage, bool republish)
        {
            NotificationMessage = notificationMessage;
            Republish = republish;
        }

        public NotificationMessage NotificationMessage { get; private set; }
        public bool Republish { get; private set; }

        /// <summary>
        /// Set by the handler when it has processed the message.
        /// </summary>
        public bool Confirmed { get; set; }
    }

    public class MissingSequenceNumberEventArgs : EventArgs
    {
        public MissingSequenceNumberEventArgs(uint sequenceNumber, uint lastNumberInSequence, uint largestSequenceNumber, List<uint> availableSequenceNumbers)
        {
            SequenceNumber = sequenceNumber;
            LastNumberInSequence = lastNumberInSequence;
            LargestSequenceNumber = largestSequenceNumber;
            AvailableSequenceNumbers = availableSequenceNumbers;
        }

        public uint SequenceNumber { get; private set; }
        public uint LastNumberInSequence { get; private set; }
        public uint LargestSequenceNumber { get; private set; }
        public List<uint> AvailableSequenceNumbers { get; private set; }

        /// <summary>
        /// Set by the handler to give up on the missing messages.
        /// </summary>
        public bool Reset { get; set; }
    }

    public class SubscriptionStatusChangedEventArgs : EventArgs
    {
        public SubscriptionStatusChangedEventArgs(SubscriptionConnectionStatus status, SubscriptionConnectionStatus previousStatus, StatusCode error)
        {
            Status = status;
            PreviousStatus = previousStatus;
            Error = error;
        }

        public SubscriptionConnectionStatus Status { get; private set; }
        public SubscriptionConnectionStatus PreviousStatus { get; private set; }
        public StatusCode Error { get; private set; }
    }

    public class SubscriptionRecreatedEventArgs : EventArgs
    {
        public SubscriptionRecreatedEventArgs()
        {
            RemovedMonitoredItems = new List<MonitoredItem>();
            NotMappedMonitoredItems = new List<MonitoredItem>();
            StatusCodes = new List<StatusCode>();
        }

        public NamespaceTable OldNamespaceUris { get; set; }
        public List<MonitoredItem> RemovedMonitoredItems { get; private set; }
        public List<MonitoredItem> NotMappedMonitoredItems { get; private set; }
        public List<StatusCode> StatusCodes { get; private set; }
        public Dictionary<MonitoredItem, List<MonitoredItem>> RemovedLinks { get; set; }
        public Exception Exception { get; set; }
    }

    public class CredentialsRequiredEventArgs : EventArgs
    {
        public CredentialsRequiredEventArgs(UserIdentity credentials)
        {
            Credentials = credentials;
        }

        public UserIdentity Credentials { get; set; }
        public bool CancelConnect { get; set; }
        public bool SingleUse { get; set; }
    }
    #endregion

    #region Delegates
    public delegate void ServerConnectionStatusUpdateEventHandler(Session sender, ServerConnectionStatusUpdateEventArgs e);
    public delegate void SessionValidationEventHandler(Session sender, SessionValidationEventArgs e);
    public delegate void UpdateEndpointEventHandler(Session sender, UpdateEndpointEventArgs e);
    public delegate void InsecureCredentialsEventHandler(Session sender, InsecureCredentialsEventArgs e);
    public delegate void DataChangedEventHandler(Subscription subscription, DataChangedEventArgs e);
    public delegate void NewEventsEventHandler(Subscription subscription, NewEventsEventArgs e);
    public delegate void NotificationMessageReceivedEventHandler(Subscription subscription, NotificationMessageReceivedEventArgs e);
    public delegate void MissingSequenceNumberEventHandler(Subscription subscription, MissingSequenceNumberEventArgs e);
    public delegate void SubscriptionRecreatedEventHandler(Subscription subscription, SubscriptionRecreatedEventArgs e);
    public delegate void SubscriptionStatusChangedEventHandler(Subscription subscription, SubscriptionStatusChangedEventArgs e);
    #endregion
}
#pragma warning restore 1591
