/*
 * Holds the data types that the client session passes around. The public event-argument classes
 * carry values to application handlers. Each has an internal constructor, so only this assembly
 * creates them, and only members with public setters can be changed by an outside handler. The
 * plain result and query classes are returned to callers or filled in by them. The private nested
 * classes inside the partial Session each derive from Session.SessionAsyncResult. They only
 * forward a callback, user data and a timeout to that base and add settable properties for one
 * operation's inputs and outputs. A protected State enumeration lists the session's connection
 * states.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

using NormeTra.UaBase;

#endregion

namespace NormeTra.UaClient
{
    #region ServerConnectionStatusUpdateEventArgs Class

    /// <summary>
    /// Reports a change of connection status with the new status, the one before it and a status
    /// code. All three are fixed at construction because every setter is private, so handlers see a
    /// consistent snapshot.
    /// </summary>
    public class ServerConnectionStatusUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Internal, so code outside this assembly can read these arguments but never build them.
        /// </summary>
        internal ServerConnectionStatusUpdateEventArgs(
            ServerConnectionStatus status,
            ServerConnectionStatus previousStatus,
            NormeTra.UaBase.StatusCode error)
        {
            Status = status;
            PreviousStatus = previousStatus;
            // Error is stored exactly as given. Nothing here ties it to the two statuses, so a
            // handler should test the code itself rather than infer it from Status.
            Error = error;
        }

        public ServerConnectionStatus Status
        {
            get;
            private set;
        }

        public ServerConnectionStatus PreviousStatus
        {
            get;
            private set;
        }

        public NormeTra.UaBase.StatusCode Error
        {
            get;
            private set;
        }
    }

    #endregion

    #region SessionValidationEventArgs Class

    /// <summary>
    /// Gives a handler a validation status code and one switch to set. Error cannot change after
    /// construction, while Ignore stays writable.
    /// </summary>
    public class SessionValidationEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Only Error is set here. Ignore is left at its default, so every instance starts with
        /// Ignore false.
        /// </summary>
        internal SessionValidationEventArgs(NormeTra.UaBase.StatusCode error)
        {
            this.Error = error;
        }

        #endregion

        #region Public Properties

        public NormeTra.UaBase.StatusCode Error
        {
            get;
            private set;
        }

        /// <summary>
        /// This is the one member an outside handler can change. It begins as false, so a handler
        /// that does nothing leaves it false.
        /// </summary>
        public bool Ignore
        {
            get;
            set;
        }
        #endregion
    }

    #endregion

    #region UpdateEndpointEventArgs Class

    /// <summary>
    /// Gives a handler the discovery URL, the endpoint chosen so far and the full list the server
    /// offered. The handler can compare the alternatives and replace the selection or the URL
    /// through the public setters.
    /// </summary>
    public class UpdateEndpointEventArgs : EventArgs
    {
        internal UpdateEndpointEventArgs(
            Uri discoveryUrl,
            NormeTra.UaBase.EndpointDescription selectedEndpoint,
            IList<NormeTra.UaBase.EndpointDescription> availableEndpoints)
        {
            DiscoveryUrl = discoveryUrl;
            SelectedEndpoint = selectedEndpoint;
            // The list reference is stored as passed, not copied. Later changes to that same list
            // by whoever supplied it show through AvailableEndpoints.
            AvailableEndpoints = availableEndpoints;
        }

        /// <summary>
        /// Publicly settable, unlike AvailableEndpoints, so a handler may replace the URL that was
        /// passed in.
        /// </summary>
        public Uri DiscoveryUrl
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor never sets this flag, so it is false unless a handler sets it to true.
        /// </summary>
        public bool UseDnsNameAndPortFromDiscoveryUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Any endpoint may be assigned here, including one not in AvailableEndpoints or null. This
        /// class checks neither.
        /// </summary>
        public NormeTra.UaBase.EndpointDescription SelectedEndpoint
        {
            get;
            set;
        }
        /// <summary>
        /// The private setter fixes the reference given at construction. Whether its items can be
        /// edited depends on the list object that was passed in.
        /// </summary>
        public IList<NormeTra.UaBase.EndpointDescription> AvailableEndpoints
        {
            get;
            private set;
        }
    }

    #endregion

    #region InsecureCredentialsEventArgs Class

    /// <summary>
    /// Built with no arguments. StatusCode, ServerNonce and EncryptionAlgorithm have internal
    /// setters, so only this assembly fills them after construction. AllowInsecureCredentials is
    /// the only value an outside handler can write.
    /// </summary>
    public class InsecureCredentialsEventArgs : EventArgs
    {
        internal InsecureCredentialsEventArgs()
        {
        }

        /// <summary>
        /// Neither the constructor nor an initializer sets this flag, so it reads false until a
        /// handler assigns true.
        /// </summary>
        public bool AllowInsecureCredentials
        {
            get;
            set;
        }
        public NormeTra.UaBase.StatusCode StatusCode
        {
            get;
            internal set;
        }
        /// <summary>
        /// The getter returns the stored array reference itself. A handler that writes into the
        /// array changes the bytes every later reader of this property sees.
        /// </summary>
        public byte[] ServerNonce
        {
            get;
            internal set;
        }
        /// <summary>
        /// Plain string with no checks. It stays null if this assembly never assigns it.
        /// </summary>
        public string EncryptionAlgorithm
        {
            get;
            internal set;
        }
    }

    #endregion

    #region SetTriggeringResult Class

    /// <summary>
    /// Holds two status-code lists, one for additions and one for removals. Neither list is created
    /// here, so both are null until assigned.
    /// </summary>
    public class SetTriggeringResult
    {
        public List<NormeTra.UaBase.StatusCode> AddResults
        {
            get;
            set;
        }
        public List<NormeTra.UaBase.StatusCode> RemoveResults
        {
            get;
            set;
        }
    }

    #endregion

    #region QueryContext Class

    /// <summary>
    /// Bundles the inputs of a query: a view, the node types, a content filter and two limits.
    /// Every member is publicly settable and starts as null or zero.
    /// </summary>
    public class QueryContext
    {
        public NormeTra.UaBase.ViewDescription View
        {
            get;
            set;
        }
        public List<NormeTra.UaBase.NodeTypeDescription> NodeTypes
        {
            get;
            set;
        }
        public NormeTra.UaBase.ContentFilter ContentFilter
        {
            get;
            set;
        }
        /// <summary>
        /// Both limits are unsigned, so negative values cannot be stored. A value of 0 is the
        /// default when the caller sets nothing.
        /// </summary>
        public uint MaxNumberOfDataSets
        {
            get;
            set;
        }
        public uint MaxNumberOfReferences
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Uses public fields instead of properties, so callers can assign them directly or pass them
    /// by ref. Both start as null.
    /// </summary>
    public class QueryValidationResult
    {
        public List<ParsingResult> Results;
        public NormeTra.UaBase.ContentFilterResult FilterResult;
    }

    #endregion

    #region AsyncResult Classes

    public partial class Session
    {
        #region HistoryUpdateDataAsyncResult Class

        private partial class HistoryUpdateDataAsyncResult : Session.SessionAsyncResult
        {
            #region Public Members

            /// <summary>
            /// Keeps a current collection of extension objects, an index and a result list. Unlike
            /// HistoryUpdateEventAsyncResult below, it has no property for the full input list.
            /// </summary>
            public ExtensionObjectCollection CurrentNodesToUpdate { get; set; }
            public int CurrentIndex { get; set; }
            public List<HistoryDataUpdateResult> Results { get; set; }

            #endregion
        }

        #endregion

        #region HistoryReadEventAsyncResult Class

        /// <summary>
        /// Private and nested in Session, so only Session's own code can create it. Its constructor
        /// passes callback, user data and timeout to SessionAsyncResult unchanged and adds nothing
        /// more.
        /// </summary>
        private class HistoryReadEventAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public HistoryReadEventAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            /// <summary>
            /// Pairs the read options (ReleaseContinuationPoints, Details) with a full input list
            /// and a separate current collection plus index. Nothing in this class copies items
            /// between NodesToRead and CurrentNodesToRead, so whoever uses it must keep them
            /// consistent.
            /// </summary>
            public bool ReleaseContinuationPoints { get; set; }
            public ReadEventDetails Details { get; set; }
            public IList<NormeTra.UaBase.HistoryReadValueId> NodesToRead { get; set; }
            public NormeTra.UaBase.HistoryReadValueIdCollection CurrentNodesToRead { get; set; }
            public int CurrentIndex { get; set; }
            public List<HistoryEventReadResult> Results { get; set; }
            #endregion
        }

        #endregion

        #region HistoryUpdateEventAsyncResult Class

        /// <summary>
        /// Same constructor pattern as the other state classes, used for event history updates.
        /// </summary>
        private class HistoryUpdateEventAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public HistoryUpdateEventAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            /// <summary>
            /// All four are auto-properties without checks. CurrentIndex can hold any int, even one
            /// past the end of NodesToUpdate or below zero, so code reading it must bound it
            /// itself.
            /// </summary>
            public IList<ExtensionObject> NodesToUpdate { get; set; }
            public ExtensionObjectCollection CurrentNodesToUpdate { get; set; }
            public int CurrentIndex { get; set; }
            public List<HistoryEventUpdateResult> Results { get; set; }
            #endregion
        }

        #endregion

        #region AddNodesAsyncResult Class

        /// <summary>
        /// State for adding nodes. It holds the full AddNodesItem list, a current collection, an
        /// index and a list of AddNodesResult values.
        /// </summary>
        private class AddNodesAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public AddNodesAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public IList<AddNodesItem> NodesToAdd { get; set; }
            public AddNodesItemCollection CurrentNodesToAdd { get; set; }
            public int CurrentIndex { get; set; }
            public List<AddNodesResult> Results { get; set; }
            #endregion
        }

        #endregion

        #region AddReferencesAsyncResult Class

        /// <summary>
        /// State for adding references. Its Results list holds plain status codes rather than a
        /// richer result type.
        /// </summary>
        private class AddReferencesAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public AddReferencesAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public IList<AddReferencesItem> ReferencesToAdd { get; set; }
            public AddReferencesItemCollection CurrentReferencesToAdd { get; set; }
            public int CurrentIndex { get; set; }
            public List<StatusCode> Results { get; set; }
            #endregion
        }

        #endregion

        #region DeleteNodesAsyncResult Class

        /// <summary>
        /// State for deleting nodes, with the same list, current-collection, index and status-code
        /// layout as the reference classes around it.
        /// </summary>
        private class DeleteNodesAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public DeleteNodesAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public IList<DeleteNodesItem> NodesToDelete { get; set; }
            public DeleteNodesItemCollection CurrentNodesToDelete { get; set; }
            public int CurrentIndex { get; set; }
            public List<StatusCode> Results { get; set; }
            #endregion
        }

        #endregion

        #region DeleteReferencesAsyncResult Class

        /// <summary>
        /// State for deleting references. Its members mirror DeleteNodesAsyncResult, with reference
        /// items in place of node items.
        /// </summary>
        private class DeleteReferencesAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public DeleteReferencesAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public IList<DeleteReferencesItem> ReferencesToDelete { get; set; }
            public DeleteReferencesItemCollection CurrentReferencesToDelete { get; set; }
            public int CurrentIndex { get; set; }
            public List<StatusCode> Results { get; set; }
            #endregion
        }

        #endregion

        #region RegisterNodesAsyncResult Class

        /// <summary>
        /// State for registering node ids. Results here is a list of NodeId values, not status
        /// codes, unlike UnregisterNodesAsyncResult.
        /// </summary>
        private class RegisterNodesAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public RegisterNodesAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public IList<NodeId> NodesToRegister { get; set; }
            public NodeIdCollection CurrentNodesToAdd { get; set; }
            public int CurrentIndex { get; set; }
            public List<NodeId> Results { get; set; }

            #endregion
        }

        #endregion

        #region UnregisterNodesAsyncResult Class

        /// <summary>
        /// State for unregistering node ids. It takes NodeId inputs like the register class but
        /// collects status codes as results.
        /// </summary>
        private class UnregisterNodesAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public UnregisterNodesAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public IList<NodeId> NodesToUnregister { get; set; }
            public NodeIdCollection CurrentNodesToUnregister { get; set; }
            public int CurrentIndex { get; set; }
            public List<StatusCode> Results { get; set; }

            #endregion
        }

        #endregion

        #region ReactivateAsyncResult Class

        /// <summary>
        /// Carries connection details for one call: a counter, the endpoint, the session id, the
        /// authentication token, the server nonce and the server certificate with its chain.
        /// </summary>
        private class ReactivateAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public ReactivateAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            /// <summary>
            /// Plain int with no bounds, starting at 0 like every int property in these classes.
            /// </summary>
            public int ConnectCounter { get; set; }
            public EndpointDescription Endpoint { get; set; }
            public NodeId SessionId { get; set; }
            public NodeId AuthenticationToken { get; set; }
            /// <summary>
            /// Holds an array reference. Any code sharing the same array sees later writes to its
            /// bytes.
            /// </summary>
            public byte[] ServerNonce { get; set; }
            public ICertificate ServerCertificate { get; set; }
            public ICertificate[] ServerCertificateChain { get; set; }

            #endregion
        }

        #endregion

        #region CreateSubscriptionAsyncResult Class

        /// <summary>
        /// Pairs the Subscription object with the values it is created with or revised to. It has
        /// an id, three revised timings as doubles, a priority byte, a notification limit and a
        /// publishing flag.
        /// </summary>
        private class CreateSubscriptionAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public CreateSubscriptionAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            /// <summary>
            /// Any Subscription reference may be stored, including null. Nothing here links it to
            /// SubscriptionId.
            /// </summary>
            public Subscription Subscription { get; set; }
            public uint SubscriptionId { get; set; }
            public double RevisedPublishingInterval { get; set; }
            public double RevisedLifetime { get; set; }
            public double RevisedMaxKeepAliveTime { get; set; }
            public byte Priority { get; set; }
            public uint MaxNotificationsPerPublish { get; set; }
            public bool PublishingEnabled { get; set; }

            #endregion
        }

        #endregion

        #region ModifySubscriptionAsyncResult Class

        /// <summary>
        /// Same shape as CreateSubscriptionAsyncResult but without SubscriptionId or
        /// PublishingEnabled. It carries only the revisable settings.
        /// </summary>
        private class ModifySubscriptionAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public ModifySubscriptionAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public Subscription Subscription { get; set; }
            public double RevisedPublishingInterval { get; set; }
            public double RevisedLifetime { get; set; }
            public double RevisedMaxKeepAliveTime { get; set; }
            public byte Priority { get; set; }
            public uint MaxNotificationsPerPublish { get; set; }

            #endregion
        }

        #endregion

        #region DeleteSubscriptionAsyncResult Class

        /// <summary>
        /// Holds nothing but a status-code collection. It has no Subscription property, unlike the
        /// create and modify classes.
        /// </summary>
        private class DeleteSubscriptionAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public DeleteSubscriptionAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public StatusCodeCollection Results { get; set; }

            #endregion
        }

        #endregion

        #region SetPublishingModeAsyncResult Class

        /// <summary>
        /// Keeps the subscription, the requested publishing flag and a status-code collection for
        /// the results. PublishingEnabled starts false until assigned.
        /// </summary>
        private class SetPublishingModeAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public SetPublishingModeAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public Subscription Subscription { get; set; }
            public bool PublishingEnabled { get; set; }
            public StatusCodeCollection Results { get; set; }

            #endregion
        }

        #endregion

        #region PublishAsyncResult Class

        /// <summary>
        /// Pairs a request id with the acknowledgements collection for one call. Both are plain
        /// settable values with no checks.
        /// </summary>
        private class PublishAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public PublishAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public uint RequestId { get; set; }
            public SubscriptionAcknowledgementCollection Acknowledgements { get; set; }

            #endregion
        }

        #endregion

        #region QueuePublishReponse Class

        /// <summary>
        /// A plain record, not derived from SessionAsyncResult and without callback or timeout. Its
        /// public fields start as null or false, so MoreNotifications and SendPublish are false
        /// unless set.
        /// </summary>
        private class QueuePublishReponse
        {
            #region Public Members

            public Subscription Subscription;
            /// <summary>
            /// Exposed as a public list field. Any code holding this instance can add to or replace
            /// it.
            /// </summary>
            public List<uint> AvailableSequenceNumbers;
            public bool MoreNotifications;
            public NotificationMessage NotificationMessage;
            public bool SendPublish;

            #endregion
        }

        #endregion

        #region CreateMonitoredItemsAsyncResult Class

        /// <summary>
        /// State for creating monitored items. CreateRequests uses the same collection type as
        /// CurrentCreateRequests, while the modify class next keeps its full request set as a List.
        /// </summary>
        private class CreateMonitoredItemsAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public CreateMonitoredItemsAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public Subscription Subscription { get; set; }
            public IList<MonitoredItem> MonitoredItems { get; set; }
            /// <summary>
            /// TimestampsToReturn is an enum, so an unassigned instance holds the member whose
            /// value is 0.
            /// </summary>
            public TimestampsToReturn TimestampsToReturn { get; set; }
            public MonitoredItemCreateRequestCollection CreateRequests { get; set; }
            public MonitoredItemCreateRequestCollection CurrentCreateRequests { get; set; }
            public int CurrentIndex { get; set; }
            public List<MonitoredItemCreateResult> Results { get; set; }

            #endregion
        }

        #endregion

        #region ModifyMonitoredItemsAsyncResult Class

        /// <summary>
        /// State for modifying monitored items. It keeps the subscription, the items, the
        /// timestamps choice, the full request list, a current collection, an index and the modify
        /// results.
        /// </summary>
        private class ModifyMonitoredItemsAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public ModifyMonitoredItemsAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public Subscription Subscription { get; set; }
            public IList<MonitoredItem> MonitoredItems { get; set; }
            public TimestampsToReturn TimestampsToReturn { get; set; }
            public List<MonitoredItemModifyRequest> ModifyRequests { get; set; }
            public MonitoredItemModifyRequestCollection CurrentModifyRequests { get; set; }
            public int CurrentIndex { get; set; }
            public List<MonitoredItemModifyResult> Results { get; set; }

            #endregion
        }

        #endregion

        #region DeleteMonitoredItemsAsyncResult Class

        /// <summary>
        /// State for deleting monitored items. The requests are uint values kept both as a List and
        /// as a current UInt32Collection, and results are status codes.
        /// </summary>
        private class DeleteMonitoredItemsAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public DeleteMonitoredItemsAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public Subscription Subscription { get; set; }
            public IList<MonitoredItem> MonitoredItems { get; set; }
            public List<uint> DeleteRequests { get; set; }
            public UInt32Collection CurrentDeleteRequests { get; set; }
            public int CurrentIndex { get; set; }
            public List<StatusCode> Results { get; set; }

            #endregion
        }

        #endregion

        #region SetMonitoringModeAsyncResult Class

        /// <summary>
        /// State for changing the monitoring mode. It adds a MonitoringMode value to the same list,
        /// current-collection, index and status-code layout used for deletion.
        /// </summary>
        private class SetMonitoringModeAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public SetMonitoringModeAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public Subscription Subscription { get; set; }
            public MonitoringMode MonitoringMode { get; set; }
            public IList<MonitoredItem> MonitoredItems { get; set; }
            public List<uint> ModifyRequests { get; set; }
            public UInt32Collection CurrentModifyRequests { get; set; }
            public int CurrentIndex { get; set; }
            public List<StatusCode> Results { get; set; }

            #endregion
        }

        #endregion

        #region SetTriggeringAsyncResult Class

        /// <summary>
        /// Holds the subscription, the add and remove request collections, and one
        /// SetTriggeringResult rather than a list of results.
        /// </summary>
        private class SetTriggeringAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public SetTriggeringAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public Subscription Subscription { get; set; }
            public UInt32Collection AddRequests { get; set; }
            public UInt32Collection RemoveRequests { get; set; }
            /// <summary>
            /// The SetTriggeringResult stored here starts null. Its two inner lists are also null
            /// until someone assigns them.
            /// </summary>
            public SetTriggeringResult Result { get; set; }

            #endregion
        }

        #endregion

        #region RepublishAsyncResult Class

        /// <summary>
        /// Holds only the subscription and the notification message for one call, both null until
        /// set.
        /// </summary>
        private class RepublishAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public RepublishAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public Subscription Subscription { get; set; }
            public NotificationMessage NotificationMessage { get; set; }

            #endregion
        }

        #endregion

        #region TransferFromSessionAsyncResult Class

        /// <summary>
        /// Uses public fields rather than properties. Results is a list of
        /// TransferFromSessionResult records, each holding a subscription, a status and sequence
        /// numbers.
        /// </summary>
        private class TransferFromSessionAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public TransferFromSessionAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public Session SourceSession;
            public List<TransferFromSessionResult> Results;

            #endregion
        }

        #endregion

        #region TransferSubscriptionsAsyncResult Class

        /// <summary>
        /// State for transferring subscriptions by id. It has the full id list, a SendInitialValues
        /// flag that starts false, a current collection, an index and the transfer results.
        /// </summary>
        private class TransferSubscriptionsAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public TransferSubscriptionsAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public IList<uint> SubscriptionsToTransfer { get; set; }
            public bool SendInitialValues { get; set; }
            public UInt32Collection CurrentSubscriptionsToTransfer { get; set; }
            public int CurrentIndex { get; set; }
            public List<NormeTra.UaBase.TransferResult> Results { get; set; }

            #endregion
        }

        #endregion

        #region TransferSubscriptionAsyncResult Class

        /// <summary>
        /// Works with Subscription objects rather than raw ids. Results is kept as a
        /// TransferResultCollection, not a List.
        /// </summary>
        private class TransferSubscriptionAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public TransferSubscriptionAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public IList<Subscription> Subscriptions { get; set; }
            public NormeTra.UaBase.TransferResultCollection Results { get; set; }

            #endregion
        }

        #endregion

        #region TransferSubscriptionData Class

        /// <summary>
        /// A plain holder with no base class and no callback. It groups a subscription with a
        /// namespace table and request settings.
        /// </summary>
        private class TransferSubscriptionData
        {
            #region Public Members

            public Subscription Subscription { get; set; }
            public NamespaceTable NamespaceTable { get; set; }
            public RequestSettings RequestSettings { get; set; }

            #endregion
        }

        #endregion

        #region QueryAsyncResult Class

        /// <summary>
        /// State for a query. It holds the view, node types and filter, plus a continuation point,
        /// the data sets and a validation result.
        /// </summary>
        private class QueryAsyncResult : Session.SessionAsyncResult
        {
            #region Constructors

            public QueryAsyncResult(
                AsyncCallback callback,
                object userData,
                int timeout)
            :
                base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Members

            public ViewDescription View { get; set; }
            public NodeTypeDescriptionCollection NodesToQuery { get; set; }
            public ContentFilter ContentFilter { get; set; }
            /// <summary>
            /// A byte array held by reference. It is null until assigned, and code sharing the
            /// array sees any writes to it.
            /// </summary>
            public byte[] ContinuationPoint { get; set; }
            public List<QueryDataSet> DataSets { get; set; }
            public QueryValidationResult ValidationResult { get; set; }
            #endregion
        }

        #endregion

        #region State Enumeration

        /// <summary>
        /// Each member has an explicit integer, so stored or cast values keep their meaning if
        /// members are reordered. Because Disconnected is 0, default(State) and an unassigned State
        /// field read as Disconnected. Protected makes it visible to classes derived from Session.
        /// </summary>
        protected enum State
        {
            Disconnected = 0,
            Connecting = 1,
            Reconnecting = 2,
            Connected = 3,
            Reactivating = 4,
            Disposed = 5
        }

        #endregion
    }

    #endregion


    #region TransferFromSessionResult Class

    /// <summary>
    /// A public record with public fields, so callers can read and replace each part directly. It
    /// has the same Subscription and AvailableSequenceNumbers pairing as QueuePublishReponse, plus
    /// a status code.
    /// </summary>
    public class TransferFromSessionResult
    {
        public Subscription Subscription;
        public StatusCode StatusCode;
        /// <summary>
        /// The list starts null. Callers must check for null before iterating when no numbers were
        /// assigned.
        /// </summary>
        public List<uint> AvailableSequenceNumbers;
    }

    #endregion
}
