/*
 * Keeps a client-side subscription and its monitored items in step with a server through the
 * owning Session. It uses Begin/End pairs whose private AsyncResultBase subclasses carry request
 * data into the completion callbacks handed to the session. Items live in a dictionary keyed by
 * client handle, and an array snapshot is rebuilt from it after changes; notifications reach items
 * only through that dictionary. UpdateStatus drives a Deleted/Created/Error state that gates which
 * calls are allowed and starts or stops a keep-alive watchdog timer. Each publish passes through
 * CheckSequenceNumber and then the notification, data, event and status handlers, and confirmed
 * sequence numbers wait until GetAcknowledgements drains them.
 */
namespace NormeTra.UaClient
{
    using System;
    using System.Threading;
    using System.Collections;
    using System.Security.Cryptography.X509Certificates;
    using System.Collections.Generic;
    using NormeTra.UaBase;
    
    /// <summary>
    /// A subscription to data or events.
    /// </summary> 
    public class Subscription
    {
        #region Private Members
        /// <summary>
        /// Deleted is the zero value, so a new instance starts in Deleted without an explicit
        /// assignment. Only UpdateStatus changes the state, mapping several connection statuses
        /// onto these three values. CheckInState and CheckNotInState use it to reject calls that do
        /// not fit the current state; for example, BeginModify throws outside Created and
        /// BeginCreate throws outside Deleted.
        /// </summary>
        private enum State
        {
            Deleted = 0,
            Created,
            Error
        }
        
        /// <summary>
        /// Guards the item dictionary and array, the link table, the sequence-number fields and
        /// lists, the last-publish tick and the connection status. The DataChanged, NewEvents,
        /// NotificationMessageReceived and MissingSequenceNumber handlers are invoked after the
        /// lock is released, but the lists they receive are built while it is held.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Every service call goes through this session. ChangeSession swaps it without touching
        /// items, state or id, so only calls made afterwards reach the new session.
        /// </summary>
        private Session m_session;
        /// <summary>
        /// Set through the SubscriptionId property, by LoadAll and by Transfer. It tags every
        /// acknowledgement built in GetAcknowledgements, and it is the id sent by BeginDelete and
        /// passed to the session's RemoveSubscription by Recreate.
        /// </summary>
        private uint m_subscriptionId;
        /// <summary>
        /// Starts as Deleted, the default enum value. Written only inside UpdateStatus, under the
        /// lock.
        /// </summary>
        private State m_state;
        /// <summary>
        /// The authoritative item table. Publish handling looks up each notification's client
        /// handle here and drops notifications whose handle is absent, so removing an entry stops
        /// delivery for that item at once, even before the server is told.
        /// </summary>
        private Dictionary<uint,MonitoredItem> m_monitoredItemsByClientHandle;
        /// <summary>
        /// Snapshot of the dictionary values that MonitoredItems returns. Each change installs a
        /// new array rather than editing the installed one (LoadAll fills its fresh array by
        /// index), so a caller holding an earlier array keeps a fixed list. Arrays rebuilt from the
        /// dictionary follow dictionary enumeration order.
        /// </summary>
        private MonitoredItem[] m_monitoredItems;
        /// <summary>
        /// Maps each triggering item to the items linked to it. It is filled only from successful
        /// SetTriggering adds and trimmed by successful removes. It stays null until the first good
        /// add, and RecreateLinks takes it, sets it to null and replays every entry against the new
        /// server subscription.
        /// </summary>
        private Dictionary<MonitoredItem,List<MonitoredItem>> m_links;
        /// <summary>
        /// Created by UpdateStatus whenever the state changes into Created. It is disposed on any
        /// state change that does not lead into Error, so it keeps running while the subscription
        /// sits in Error and stops when the subscription becomes Deleted.
        /// </summary>
        private Timer m_watchdogTimer;
        /// <summary>
        /// Tick count of the last publish or republish seen by CheckSequenceNumber, and reset when
        /// the state enters Created. OnWatchdogCycle compares it with the current tick count to
        /// decide whether publishes are late.
        /// </summary>
        private long m_lastPublishReceived;
        /// <summary>
        /// Highest sequence number reached without a gap. It moves forward only when a message
        /// arrives carrying exactly this value plus one, or when a MissingSequenceNumber handler
        /// asks for a reset. Reactivate republishes from the number after it, and older available
        /// numbers below it are queued for acknowledgement.
        /// </summary>
        private uint m_lastNumberInSequence;
        /// <summary>
        /// Largest sequence number ever seen, whether or not the earlier ones arrived. The distance
        /// between it and m_lastNumberInSequence is how CheckSequenceNumber detects a gap.
        /// </summary>
        private uint m_largestSequenceNumber;
        /// <summary>
        /// Last available-sequence-number list passed in with a live publish. Only
        /// CheckSequenceNumber writes and reads it.
        /// </summary>
        private List<uint> m_availableSequenceNumbers;
        /// <summary>
        /// Sequence numbers waiting to be acknowledged. The list is created lazily, filled without
        /// duplicates by RaiseNotificationMessageReceivedEvent and CheckSequenceNumber, and emptied
        /// by GetAcknowledgements.
        /// </summary>
        private List<uint> m_confirmedSequenceNumbers;
        /// <summary>
        /// Source of client handles for BeginCreateMonitoredItems. SaveAll and LoadAll persist it,
        /// and SetClientHandle and SetClientHandles raise it to at least any handle assigned by
        /// hand.
        /// </summary>
        private int m_itemCounter;
        #endregion
        
        #region ModifyAsyncResult Class
        /// <summary>
        /// Carries the request settings and the requested publishing flag from BeginModify through
        /// OnModifyComplete. When the publishing mode has to change, the same object goes on to
        /// OnSetPublishingModeComplete, which completes it, so one result covers both server calls.
        /// </summary>
        private class ModifyAsyncResult : AsyncResultBase
        {
            public ModifyAsyncResult(AsyncCallback callback, object userData, int timeout)
            : 
                base(callback, userData, timeout)
            {
            }
            
            public RequestSettings RequestSettings { get; set; }
            /// <summary>
            /// Records at BeginModify time whether PublishingEnabled differed from
            /// CurrentPublishingEnabled.
            /// </summary>
            public bool UpdatePublishingEnabled { get; set; }
            public bool PublishingEnabled { get; set; }
        }
        #endregion
        
        #region TransferCallbackData Class
        /// <summary>
        /// State for the one-at-a-time republish sequence after Transfer. Each
        /// OnRepublishAfterTransferComplete advances Index and requests the next entry of
        /// AvailableSequenceNumbers until the list runs out, then starts publishing.
        /// </summary>
        private class TransferCallbackData : AsyncResultBase
        {
            public TransferCallbackData(AsyncCallback callback, object userData, int timeout)
            : 
                base(callback, userData, timeout)
            {
            }
            
            public Session Session { get; set; }        
            public RequestSettings RequestSettings { get; set; }
            public List<uint> AvailableSequenceNumbers { get; set; }
            /// <summary>
            /// Starts at 0, the default, which is the entry Transfer requests itself before any
            /// callback runs.
            /// </summary>
            public int Index { get; set; }
        }
        #endregion

        #region CreateMonitoredItemsAsyncResult Class
        /// <summary>
        /// Shared context for subscription creation and for the create, modify, delete and
        /// monitoring-mode item calls. Results is filled index for index with MonitoredItems, so
        /// Results[i] is the server's answer for MonitoredItems[i]; every consumer in this class
        /// relies on that pairing.
        /// </summary>
        private class CreateMonitoredItemsAsyncResult : AsyncResultBase
        {
            public CreateMonitoredItemsAsyncResult(AsyncCallback callback, object userData, int timeout)
            : 
                base(callback, userData, timeout)
            {
            }
            
            public Session Session { get; set; }
            public TimestampsToReturn TimestampsToReturn { get; set; }
            public RequestSettings RequestSettings { get; set; }     
            public IList<MonitoredItem> MonitoredItems { get; set; }
            /// <summary>
            /// Stays null when BeginCreate finishes with no held items to create. It holds one
            /// GoodCallAgain per item when item creation is deferred.
            /// </summary>
            public List<StatusCode> Results { get; set; }
        }
        #endregion

        #region SetTriggeringAsyncResult Class
        /// <summary>
        /// Holds the triggering item and both link lists so OnSetTriggeringComplete can pair
        /// AddResults and RemoveResults with the items they refer to and update m_links.
        /// </summary>
        private class SetTriggeringAsyncResult : AsyncResultBase
        {
            public SetTriggeringAsyncResult(AsyncCallback callback, object userData, int timeout)
            : 
                base(callback, userData, timeout)
            {
            }
            
            public Session Session { get; set; }
            public RequestSettings RequestSettings { get; set; }     
            public MonitoredItem TriggeringItem { get; set; }     
            public IList<MonitoredItem> LinksToAdd { get; set; }     
            public IList<MonitoredItem> LinksToRemove { get; set; }
            public SetTriggeringResult Result { get; set; }
        }
        #endregion
        
        #region RepublishAsyncResult Class
        /// <summary>
        /// Carries the session, settings and sequence number of one republish; EndRepublish returns
        /// its Message.
        /// </summary>
        private class RepublishAsyncResult : AsyncResultBase
        {
            public RepublishAsyncResult(AsyncCallback callback, object userData, int timeout)
            : 
                base(callback, userData, timeout)
            {
            }
            
            public Session Session { get; set; }
            public RequestSettings RequestSettings { get; set; }          
            public uint RetransmitSequenceNumber { get; set; }
            public NotificationMessage Message { get; set; }
        }
        #endregion

        #region SubscritionBinaryFormatVersion enumeration
        /// <summary>
        /// Tag that SaveAll writes as the first Int32. LoadAll accepts only values at or above
        /// Version_2_5_3 and below NotReleased, which with these members leaves Version_2_5_3 (1)
        /// as the only readable value.
        /// </summary>
        private enum SubscritionBinaryFormatVersion
        {
            /// <summary>
            /// The version released with the 2.5.1 release.
            /// </summary>
            Version_2_5_1 = 0,

            /// <summary>
            /// The version released with the 2.5.3 release.
            /// </summary>
            Version_2_5_3 = 1,

            /// <summary>
            /// The version to be released next.
            /// </summary>
            NotReleased = 2
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new subscription using the client's default settings.
        /// </summary>
        /// <param name="session">The session.</param>
        public Subscription(Session session)
        {
            // The session's values seed the defaults below, so the session must be non-null; a
            // null session throws at its first dereference on the following lines.
            m_session = session;
            m_monitoredItemsByClientHandle = new Dictionary<uint,MonitoredItem>();
            m_monitoredItems = new MonitoredItem[0];
            PublishingEnabled = true;
            // Requested interval before any server revision; CurrentPublishingInterval holds what
            // the server granted.
            PublishingInterval = 500;
            // The requested lifetime starts equal to the session's RevicedSessionTimeout value.
            Lifetime = session.RevicedSessionTimeout;
            // The requested keep-alive time is half of the session's WatchdogTimeout; for example,
            // 10000 gives 5000.
            MaxKeepAliveTime = session.WatchdogTimeout / 2;
            // Read once here, so reassigning the session's DefaultRequestSettings later does not
            // change this property. Every Begin method in this class falls back to this value when
            // passed null settings.
            DefaultRequestSettings = session.DefaultRequestSettings;
        }
        #endregion

        #region Public Properties        
        /// <summary>
        /// The session that owns the subscription.
        /// </summary>        
        public Session Session
        {
            get { return m_session; }
        }

        /// <summary>
        /// Whether the subscription is connected to the server.
        /// </summary>
        public SubscriptionConnectionStatus ConnectionStatus { get; private set; }
    
        /// <summary>
        /// The subscription's identifier.
        /// </summary>
        /// <remarks>
        /// A subscription that does not have an identifier is not created on the server.
        /// </remarks>
        public uint SubscriptionId
        {
            get { return m_subscriptionId; }
            set { m_subscriptionId = value; }
        }
        
        /// <summary>
        /// Stores an arbitrary object.
        /// </summary>
        public Object UserData { get; set; }
        
        /// <summary>
        /// The default timestamps to return to use for monitored items.
        /// </summary>
        public TimestampsToReturn DefaultTimestampsToReturn { get; set; }
  
        /// <summary>
        /// The default request settings to use for service calls.
        /// </summary>
        public RequestSettings DefaultRequestSettings { get; set; }

        /// <summary>
        /// The publishing interval requested when the subscription was created.
        /// </summary>
        public double PublishingInterval { get; set; }

        /// <summary>
        /// The publishing interval currently revised by the server.
        /// </summary>
        public double CurrentPublishingInterval { get; internal set; }

        /// <summary>
        /// The lifetime requested when the subscription was created.
        /// </summary>
        public double Lifetime { get; set; }

        /// <summary>
        /// The lifetime currently revised by the server.
        /// </summary>
        public double CurrentLifetime { get; internal set; }

        /// <summary>
        ///  The max keep alive time requested when the subscription was created.
        /// </summary>
        public double MaxKeepAliveTime { get; set; }

        /// <summary>
        /// The max keep alive time currently revised by the server.
        /// </summary>
        public double CurrentMaxKeepAliveTime { get; internal set; }

        /// <summary>
        /// The max notifications per publish requested when the subscription was created.
        /// </summary>
        public uint MaxNotificationsPerPublish { get; set; }

        /// <summary>
        /// The max notifications per publish currently revised by the server.
        /// </summary>
        public uint CurrentMaxNotificationsPerPublish { get; internal set; }

        /// <summary>
        ///  Whether publishing is enabled requested when the subscription was created.
        /// </summary>
        public bool PublishingEnabled { get; set; }

        /// <summary>
        /// Whether publishing is currently enabled.
        /// </summary>
        public bool CurrentPublishingEnabled { get; internal set; }
        
        /// <summary>
        /// The priority assigned to publish requests for the subscription for the subscription.
        /// </summary>
        public byte Priority { get; set; }

        /// <summary>
        /// The priority currently assigned to the subscription for the subscription.
        /// </summary>
        public byte CurrentPriority { get; internal set; }
        
        /// <summary>
        /// The items that are monitored on the server as part of the subscription.
        /// </summary>
        public MonitoredItem[] MonitoredItems
        {
            // Returns the installed snapshot array itself. Every change installs a new array, so a
            // caller's reference does not see items added or removed afterwards.
            get { return m_monitoredItems; }
        }
        #endregion
        
        #region Persistence
        /// <summary>
        /// Saves the configurable properties of the subscription to the encoder.
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        public virtual void Save(IEncoder encoder)
        {
            // Writes the seven requested settings, not the server-revised Current values, in the
            // same order Load reads them back.
            lock (m_lock)
            {
                // This push must be matched by the same push in Load so the field names resolve
                // alike; PopNamespace closes it before the lock is released.
                encoder.PushNamespace("http://opcfoundation.org/UA/");                
                // The enum is stored as its Int32 value and cast back in Load.
                encoder.WriteInt32("DefaultTimestampsToReturn", (int)DefaultTimestampsToReturn);
                encoder.WriteDouble("PublishingInterval", PublishingInterval);
                encoder.WriteDouble("Lifetime", Lifetime);
                encoder.WriteDouble("MaxKeepAliveTime", MaxKeepAliveTime);
                encoder.WriteUInt32("MaxNotificationsPerPublish", MaxNotificationsPerPublish);
                encoder.WriteByte("Priority", Priority);
                encoder.WriteBoolean("PublishingEnabled", PublishingEnabled);
                encoder.PopNamespace();
            }
        }
        
        /// <summary>
        /// Loads the configurable properties of the subscription from the decoder.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        public virtual void Load(IDecoder decoder)
        {
            // Restores the same seven settings. Nothing here contacts the server.
            lock (m_lock)
            {
                decoder.PushNamespace("http://opcfoundation.org/UA/");                
                
                // The Int32 is cast straight to the enum with no range check, so an unknown number
                // yields an enum value that has no named member.
                DefaultTimestampsToReturn = (TimestampsToReturn)decoder.ReadInt32("DefaultTimestampsToReturn");
                PublishingInterval = decoder.ReadDouble("PublishingInterval");
                Lifetime = decoder.ReadDouble("Lifetime");
                MaxKeepAliveTime = decoder.ReadDouble("MaxKeepAliveTime");
                MaxNotificationsPerPublish = decoder.ReadUInt32("MaxNotificationsPerPublish");
                Priority = decoder.ReadByte("Priority");
                PublishingEnabled = decoder.ReadBoolean("PublishingEnabled");
                
                decoder.PopNamespace();
            }
        }

        /// <summary>
        /// Saves all of the properties of the subscription to the stream.
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        public virtual void SaveAll(BinaryEncoder encoder)
        {
            // save a version number to save.
            encoder.WriteInt32("FormatVersion", (int)SubscritionBinaryFormatVersion.Version_2_5_3);
            
            // Save writes the requested settings first. The server-revised Current values, the
            // handle counter and the item count follow in a second namespace block, and the items
            // come after that block.
            Save(encoder);
            
            encoder.PushNamespace("http://opcfoundation.org/UA/");

            encoder.WriteUInt32("SubscriptionId", SubscriptionId);
            encoder.WriteDouble("CurrentPublishingInterval", CurrentPublishingInterval);
            encoder.WriteDouble("CurrentLifetime", CurrentLifetime);
            encoder.WriteDouble("CurrentMaxKeepAliveTime", CurrentMaxKeepAliveTime);
            encoder.WriteUInt32("CurrentMaxNotificationsPerPublish", CurrentMaxNotificationsPerPublish);
            encoder.WriteByte("CurrentPriority", CurrentPriority);
            encoder.WriteBoolean("CurrentPublishingEnabled", CurrentPublishingEnabled);
            // The counter is saved so that a loaded subscription continues generating handles from
            // the saved point.
            encoder.WriteInt32("ItemCounter", m_itemCounter);

            // The count comes before the items so LoadAll can size its array before reading them.
            encoder.WriteInt32("Count", MonitoredItems.Length);

            encoder.PopNamespace();

            // Items are written after the namespace is popped, each preceded by its own type flag.
            foreach (MonitoredItem monitoredItem in MonitoredItems)
            {
                // The flag tells LoadAll which class to construct. Every item that is not a
                // DataMonitoredItem is written as false and comes back as an EventMonitoredItem.
                encoder.WriteBoolean("IsDataMonotiredItem", monitoredItem is DataMonitoredItem);
                monitoredItem.SaveAll(encoder);
            }

            // NOTE: link information cannot be re-established since client handles no longer exist.
            // The application will need to match these up when re-creating subscriptions.
        }

        /// <summary>
        /// Loads all of the properties of the subscription from the stream.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        public virtual void LoadAll(BinaryDecoder decoder)
        {
            // Loading is allowed only in Deleted, so it cannot overwrite the items of a
            // subscription that exists on the server. In any other state this throws
            // InvalidOperationException before the stream is read.
            CheckInState(State.Deleted);

            // Must be the first value read, mirroring SaveAll.
            int formatVersion = decoder.ReadInt32("FormatVersion");

            // versions earlier than 2.5.1 were not backward compatible.
            if (formatVersion < (int)SubscritionBinaryFormatVersion.Version_2_5_3)
            {
                // Example: a stream starting with 0 (Version_2_5_1) stops here, one starting with
                // 2 (NotReleased) or more stops at the next check, and only 1 goes on to Load.
                throw new ArgumentException(
                "The format version of the saved subscription is outdated and is not backward compatible.");
            }

            // make sure the file version is understood by this client.
            if (formatVersion >= (int)SubscritionBinaryFormatVersion.NotReleased)
            {
                throw new ArgumentException(
                "The format version of the saved subscription is not supported.");
            }

            // Reads the requested settings in the same order Save wrote them; the Current values
            // follow in the next block.
            Load(decoder);

            decoder.PushNamespace("http://opcfoundation.org/UA/");
            SubscriptionId = decoder.ReadUInt32("SubscriptionId");
            CurrentPublishingInterval = decoder.ReadDouble("CurrentPublishingInterval");
            CurrentLifetime = decoder.ReadDouble("CurrentLifetime");
            CurrentMaxKeepAliveTime = decoder.ReadDouble("CurrentMaxKeepAliveTime");
            CurrentMaxNotificationsPerPublish = decoder.ReadUInt32("CurrentMaxNotificationsPerPublish");
            CurrentPriority = decoder.ReadByte("CurrentPriority");
            CurrentPublishingEnabled = decoder.ReadBoolean("CurrentPublishingEnabled");
            // Restores the handle counter that was saved with the items.
            m_itemCounter = decoder.ReadInt32("ItemCounter");
            
            int count = decoder.ReadInt32("Count");
            
            // The array is replaced with one of the saved size. Dictionary entries are written per
            // handle below without clearing the dictionary first, so an item already stored under
            // a loaded handle is replaced by the loaded one.
            m_monitoredItems = new MonitoredItem[count];

            decoder.PopNamespace();

            for (int ii = 0; ii < count; ii++)
            {
                bool isDataMonitoredItem = decoder.ReadBoolean("IsDataMonotiredItem");
                
                MonitoredItem monitoredItem;
                
                if (isDataMonitoredItem)
                {
                    // The null cast selects the NodeId constructor overload; the real node id and
                    // the other properties come from LoadAll two lines down.
                    monitoredItem = new DataMonitoredItem((NodeId)null);
                }
                else
                {
                    monitoredItem = new EventMonitoredItem(null);
                }
                
                // Stored by index, so this array keeps the saved order, unlike the arrays rebuilt
                // from the dictionary elsewhere.
                m_monitoredItems[ii] = monitoredItem;
                // Reads this item's fields, including its client handle, which is why the
                // dictionary insert comes after this call.
                monitoredItem.LoadAll(decoder);
                // The back-reference lets the ReferenceEquals ownership checks in the modify,
                // delete and monitoring-mode calls accept loaded items.
                monitoredItem.Subscription = this;
                // Indexer assignment: if two saved items share a handle, the later one wins in the
                // dictionary while both stay in the array.
                m_monitoredItemsByClientHandle[monitoredItem.ClientHandle] = monitoredItem;
            }

            // NOTE: link information cannot be re-established since client handles no longer exist.
            // The application will need to match these up when re-creating subscriptions.
        }
        #endregion
        
        #region Events
        /// <summary>
        /// Backing delegates for the events below. They change only through the compare-exchange
        /// loops in the event accessors.
        /// </summary>
        private DataChangedEventHandler m_dataChanged;
        private NewEventsEventHandler m_newEvents;
        private SubscriptionStatusChangedEventHandler m_statusChanged;
        private NotificationMessageReceivedEventHandler m_notificationMessageReceived;
        private MissingSequenceNumberEventHandler m_missingSequenceNumber;
        private SubscriptionRecreatedEventHandler m_recreated;
        
        /// <summary>
        /// Raised when a new set of values has arrived for monitored data items.
        /// </summary>
        /// <remarks>
        /// This event will be raised after one or more of the monitored items for the subscription report changes.
        /// </remarks>
        public event DataChangedEventHandler DataChanged
        {
            // Lock-free add: combine the handler into a snapshot, then publish the result only if
            // the field still holds that snapshot. If another thread changed the field in the
            // meantime, CompareExchange returns the newer value and the loop retries with it, so a
            // concurrent add or remove is never lost.
            add  
            { 
                DataChangedEventHandler original;
                DataChangedEventHandler current = m_dataChanged;
                
                do
                {
                    original = current;
                    DataChangedEventHandler result = (DataChangedEventHandler)System.Delegate.Combine(original, value);
                    // CompareExchange returns what the field held before the call; when that
                    // equals original, the swap took place and the loop ends.
                    current = System.Threading.Interlocked.CompareExchange<DataChangedEventHandler>(ref m_dataChanged, result, original);
                }
                while (current != original);
            }
            
            // Removal uses the same retry loop. Delegate.Remove returns the list unchanged when
            // the handler is not registered, and null once the last handler is gone.
            remove 
            { 
                DataChangedEventHandler original;
                DataChangedEventHandler current = m_dataChanged;
                
                do
                {
                    original = current;
                    DataChangedEventHandler result = (DataChangedEventHandler)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DataChangedEventHandler>(ref m_dataChanged, result, original);
                }
                while (current != original); 
            }
        }
        
        /// <summary>
        /// Raised when new events have arrived for monitored event items.
        /// </summary>
        /// <remarks>
        /// This event will be raised after one or more of the event items for the subscription report new events.
        /// </remarks>
        public event NewEventsEventHandler NewEvents
        {
            // Same compare-exchange pattern as DataChanged. Handlers are invoked from
            // RaiseNewEventsEvent with all event items found in one notification message.
            add  
            { 
                NewEventsEventHandler original;
                NewEventsEventHandler current = m_newEvents;
                
                do
                {
                    original = current;
                    NewEventsEventHandler result = (NewEventsEventHandler)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<NewEventsEventHandler>(ref m_newEvents, result, original);
                }
                while (current != original);
            }
            
            remove 
            { 
                NewEventsEventHandler original;
                NewEventsEventHandler current = m_newEvents;
                
                do
                {
                    original = current;
                    NewEventsEventHandler result = (NewEventsEventHandler)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<NewEventsEventHandler>(ref m_newEvents, result, original);
                }
                while (current != original); 
            }
        }        
        
        /// <summary>
        /// Raised when the connection status for a subscription changes.
        /// </summary>
        public event SubscriptionStatusChangedEventHandler StatusChanged
        {
            // Handlers are called from UpdateStatus only when the connection status value actually
            // changes; any exception they throw is traced and swallowed.
            add  
            { 
                SubscriptionStatusChangedEventHandler original;
                SubscriptionStatusChangedEventHandler current = m_statusChanged;
                
                do
                {
                    original = current;
                    SubscriptionStatusChangedEventHandler result = (SubscriptionStatusChangedEventHandler)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<SubscriptionStatusChangedEventHandler>(ref m_statusChanged, result, original);
                }
                while (current != original);
            }
            
            remove 
            { 
                SubscriptionStatusChangedEventHandler original;
                SubscriptionStatusChangedEventHandler current = m_statusChanged;
                
                do
                {
                    original = current;
                    SubscriptionStatusChangedEventHandler result = (SubscriptionStatusChangedEventHandler)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<SubscriptionStatusChangedEventHandler>(ref m_statusChanged, result, original);
                }
                while (current != original); 
            }
        }
    
        /// <summary>
        /// Raised after every publish.
        /// </summary>
        public event NotificationMessageReceivedEventHandler NotificationMessageReceived
        {
            // Handlers run for every publish and republish, keep-alives included, before data and
            // event handling. Setting Confirmed on the arguments queues that sequence number for
            // acknowledgement unless the message is a keep-alive.
            add  
            { 
                NotificationMessageReceivedEventHandler original;
                NotificationMessageReceivedEventHandler current = m_notificationMessageReceived;
                
                do
                {
                    original = current;
                    NotificationMessageReceivedEventHandler result = (NotificationMessageReceivedEventHandler)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<NotificationMessageReceivedEventHandler>(ref m_notificationMessageReceived, result, original);
                }
                while (current != original);
            }
            
            remove 
            { 
                NotificationMessageReceivedEventHandler original;
                NotificationMessageReceivedEventHandler current = m_notificationMessageReceived;
                
                do
                {
                    original = current;
                    NotificationMessageReceivedEventHandler result = (NotificationMessageReceivedEventHandler)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<NotificationMessageReceivedEventHandler>(ref m_notificationMessageReceived, result, original);
                }
                while (current != original); 
            }
        }
        
        /// <summary>
        /// Raised when the subscription detects a missing notification message.
        /// </summary>
        /// <remarks>
        /// The subscription can be used to buffer outstanding publish requests
        /// in order to minimize the likelyhood of a missing notification message.
        /// </remarks>
        public event MissingSequenceNumberEventHandler MissingSequenceNumber
        {
            // Handlers run from CheckSequenceNumber when a gap is detected while the state is
            // Created. Setting Reset on the arguments moves the in-sequence counter up to the
            // largest number seen.
            add  
            { 
                MissingSequenceNumberEventHandler original;
                MissingSequenceNumberEventHandler current = m_missingSequenceNumber;
                
                do
                {
                    original = current;
                    MissingSequenceNumberEventHandler result = (MissingSequenceNumberEventHandler)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<MissingSequenceNumberEventHandler>(ref m_missingSequenceNumber, result, original);
                }
                while (current != original);
            }
            
            remove 
            { 
                MissingSequenceNumberEventHandler original;
                MissingSequenceNumberEventHandler current = m_missingSequenceNumber;
                
                do
                {
                    original = current;
                    MissingSequenceNumberEventHandler result = (MissingSequenceNumberEventHandler)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<MissingSequenceNumberEventHandler>(ref m_missingSequenceNumber, result, original);
                }
                while (current != original); 
            }
        }

        /// <summary>
        /// Raised after a subscription was recreated.
        /// </summary>
        public event SubscriptionRecreatedEventHandler Recreated
        {
            // Handlers run from OnRecreateComplete on success and on failure. The arguments report
            // the items and links that could not be brought back and, on failure, the exception.
            add  
            { 
                SubscriptionRecreatedEventHandler original;
                SubscriptionRecreatedEventHandler current = m_recreated;
                
                do
                {
                    original = current;
                    SubscriptionRecreatedEventHandler result = (SubscriptionRecreatedEventHandler)System.Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<SubscriptionRecreatedEventHandler>(ref m_recreated, result, original);
                }
                while (current != original);
            }
            
            remove 
            { 
                SubscriptionRecreatedEventHandler original;
                SubscriptionRecreatedEventHandler current = m_recreated;
                
                do
                {
                    original = current;
                    SubscriptionRecreatedEventHandler result = (SubscriptionRecreatedEventHandler)System.Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<SubscriptionRecreatedEventHandler>(ref m_recreated, result, original);
                }
                while (current != original); 
            }
        }
        #endregion
        
        #region Public Methods
        #region Subscription Management     

        /// <summary>
        /// Creates the subscription on the server using the default request settings.
        /// </summary>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public void Create()
        {
            // Blocks the calling thread until the whole create chain has finished, including
            // re-creation of any monitored items the subscription held.
            IAsyncResult result = BeginCreate(null, null, null);
            EndCreate(result);
        }
        
        /// <summary>
        /// Creates the subscription on the server using the specified request settings.
        /// </summary>
        /// <param name="settings">The request settings.</param>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public void Create(RequestSettings settings)
        {
            // Null settings still fall back to DefaultRequestSettings inside BeginCreate.
            IAsyncResult result = BeginCreate(settings, null, null);
            EndCreate(result);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the Create service.
        /// </summary>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndCreate.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public IAsyncResult BeginCreate(RequestSettings settings, AsyncCallback callback, object userData)
        {
            // Every trace call is wrapped in its Include flag check, so the format arguments, such
            // as the SessionId lookup, are evaluated only when that trace level is enabled.
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.BeginCreate(SessionId={0})", (m_session != null) ? m_session.SessionId : null);
            }
            // The state check inside requires Deleted, so calling Create on a subscription that
            // already exists on the server throws InvalidOperationException before anything is
            // sent.
            try
            {
                // check state.
                CheckInState(State.Deleted);

                // output data.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    // Data traces are grouped into one block that is opened here and closed by
                    // EndDataBlock; each line repeats the IncludeData check.
                    TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "Subscription {", new object[0]);
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   PublishingInterval={0}", new object[] {PublishingInterval});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Lifetime={0}", new object[] {Lifetime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   MaxKeepAliveTime={0}", new object[] {MaxKeepAliveTime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   MaxNotificationsPerPublish={0}", new object[] {MaxNotificationsPerPublish});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Priority={0}", new object[] {Priority});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   PublishingEnabled={0}", new object[] {PublishingEnabled});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   UserData={0}", new object[] {UserData});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} Subscription", new object[0]);
                    TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                }

                // update list of monitored items.
                List<MonitoredItem> monitoredItems = new List<MonitoredItem>();

                // Existing items are taken out of the dictionary and the array and handed to the
                // context. They are re-created, with new client handles, only after the server
                // subscription exists; until then publish notifications find no item for their
                // handles.
                lock (m_lock)
                {
                    // Taken from the dictionary rather than the array, so items dropped only from
                    // the dictionary, as MapNamespacesForMonitoredItems does, are not re-created.
                    monitoredItems.AddRange(m_monitoredItemsByClientHandle.Values);
                    m_monitoredItemsByClientHandle.Clear();
                    m_monitoredItems = new MonitoredItem[0];
                }

                // create operation context.
                CreateMonitoredItemsAsyncResult result = new CreateMonitoredItemsAsyncResult(callback, userData, 0);
                
                result.Session           = m_session;
                // Null settings fall back to DefaultRequestSettings, and the chosen settings are
                // reused for the follow-up item creation in OnCreateComplete.
                result.RequestSettings   = (settings != null)?settings:DefaultRequestSettings;
                result.MonitoredItems    = monitoredItems;
                // AsyncState carries the caller's userData; OnRecreateComplete reads its
                // SubscriptionRecreatedEventArgs back from here.
                result.AsyncState        = userData;
                // Timestamps are fixed at Begin time, so changing DefaultTimestampsToReturn
                // afterwards does not affect this create.
                result.TimestampsToReturn = DefaultTimestampsToReturn;
    
                // send request.
                try
                {
                    // The context travels as the session call's state, which is how
                    // OnCreateComplete recovers it from AsyncState.
                    m_session.BeginCreateSubscription(
                        this,
                        result.RequestSettings,
                        OnCreateComplete,
                        result);
                }
                catch (Exception)
                {
                    // A synchronous failure puts the held items back into the dictionary and array
                    // before rethrowing, so the subscription still owns them and a later Create
                    // can try again.
                    RestoreMonitoredItems(monitoredItems);
                    throw;
                }

                // Returned before the server replies; EndCreate waits on it.
                return result;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.BeginCreate");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the Create service.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public void EndCreate(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.EndCreate(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            try
            {
                // The result completes only after OnCreateComplete and, when items were held,
                // OnCreateMonitoredItemsAfterCreateComplete have run.
                AsyncResultBase.WaitForComplete(result);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.EndCreate");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the Create.
        /// </summary>
        private void OnCreateComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnCreateComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            // The session's result carries the context built in BeginCreate as its AsyncState.
            CreateMonitoredItemsAsyncResult createMonitoredItemsResult = (CreateMonitoredItemsAsyncResult)result.AsyncState;

            try
            {
                // After this succeeds the status becomes Created, which sets m_state to Created
                // and starts the watchdog. That has to happen before BeginCreateMonitoredItems
                // further down, because in Deleted that method only defers items instead of
                // sending them. Publishing is started between the two steps.
                m_session.EndCreateSubscription(result);

                // output data.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "Subscription {", new object[0]);
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   SubscriptionId={0}", new object[] {SubscriptionId});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentPublishingInterval={0}", new object[] {CurrentPublishingInterval});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentLifetime={0}", new object[] {CurrentLifetime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentMaxKeepAliveTime={0}", new object[] {CurrentMaxKeepAliveTime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentMaxNotificationsPerPublish={0}", new object[] {MaxNotificationsPerPublish});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentPriority={0}", new object[] {Priority});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentPublishingEnabled={0}", new object[] {PublishingEnabled});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} Subscription", new object[0]);
                    TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                }

                // check the connection status.
                UpdateStatus(SubscriptionConnectionStatus.Created, StatusCodes.Good);
                
                // start publishing.
                m_session.StartPublishing();

                // create monitored items.
                if (createMonitoredItemsResult.MonitoredItems.Count > 0)
                {
                    // TimestampsToReturn was set from DefaultTimestampsToReturn when the context
                    // was created.
                    BeginCreateMonitoredItems(
                        createMonitoredItemsResult.MonitoredItems, 
                        createMonitoredItemsResult.TimestampsToReturn, 
                        createMonitoredItemsResult.RequestSettings,
                        OnCreateMonitoredItemsAfterCreateComplete,
                        createMonitoredItemsResult);
                }
                else
                {
                    // With no held items the create finishes here and Results stays null.
                    createMonitoredItemsResult.OperationCompleted();
                }
            }
            catch (Exception e)
            {
                // Items are restored only while the state is still Deleted, that is when the
                // failure came before the status switched to Created. A failure after that point
                // does not put them back here.
                if (m_state == State.Deleted)
                {
                    RestoreMonitoredItems(createMonitoredItemsResult.MonitoredItems);
                }

                // The error is stored on the context so that EndCreate, or OnRecreateComplete
                // through it, receives it.
                createMonitoredItemsResult.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnCreateComplete");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of CreateMonitoredItems.
        /// </summary>
        private void OnCreateMonitoredItemsAfterCreateComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnCreateMonitoredItemsAfterCreateComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            // The item creation was started with the outer create context as its userData, so
            // AsyncState here is that outer context.
            CreateMonitoredItemsAsyncResult createMonitoredItemsResult = (CreateMonitoredItemsAsyncResult)result.AsyncState;

            try
            {
                // EndCreateMonitoredItems takes the inner result itself; on failure it removes the
                // requested items from the dictionary before rethrowing.
                List<StatusCode> results = EndCreateMonitoredItems(result);
                // Per-item codes are copied to the outer context, where OnRecreateComplete reads
                // them.
                createMonitoredItemsResult.Results = results;
                createMonitoredItemsResult.OperationCompleted();
            }
            catch (Exception e)
            {
                createMonitoredItemsResult.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnCreateMonitoredItemsAfterCreateComplete");
            }
            }
        }
        
        /// <summary>
        /// Modifies the subscription using the default request settings.
        /// </summary>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public void Modify()
        {
            // Sends the current requested settings and blocks until the modify and, when needed,
            // the publishing-mode change have both finished.
            IAsyncResult result = BeginModify(null, null, null);
            EndModify(result);
        }        
        /// <summary>
        /// Modifies the subscription using the specified settings.
        /// </summary>
        /// <param name="settings">The request settings.</param>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public void Modify(RequestSettings settings)
        {
            IAsyncResult result = BeginModify(settings, null, null);
            EndModify(result);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the ModifySubscription service.
        /// </summary>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndModify.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public IAsyncResult BeginModify(RequestSettings settings, AsyncCallback callback, object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.BeginModify(SubscriptionId={0}, SessionId={1})", SubscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            // Allowed only in Created; in Deleted or Error the state check throws
            // InvalidOperationException before anything is sent.
            try
            {
                // check state.
                CheckInState(State.Created);

                // output data.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "Subscription {", new object[0]);
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   PublishingInterval={0}", new object[] {PublishingInterval});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Lifetime={0}", new object[] {Lifetime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   MaxKeepAliveTime={0}", new object[] {MaxKeepAliveTime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   MaxNotificationsPerPublish={0}", new object[] {MaxNotificationsPerPublish});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Priority={0}", new object[] {Priority});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   PublishingEnabled={0}", new object[] {PublishingEnabled});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   UserData={0}", new object[] {UserData});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} Subscription", new object[0]);
                    TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                }

                // create operation context.
                ModifyAsyncResult result = new ModifyAsyncResult(callback, userData, 0);

                // Null falls back to DefaultRequestSettings, and the same settings are used for
                // the possible SetPublishingMode call.
                result.RequestSettings = (settings != null)?settings:DefaultRequestSettings;
                // The requested publishing flag is captured now for the second request.
                result.PublishingEnabled = PublishingEnabled;
                // Example: PublishingEnabled true with CurrentPublishingEnabled false gives true,
                // meaning a SetPublishingMode call is due.
                result.UpdatePublishingEnabled = (PublishingEnabled != CurrentPublishingEnabled);

                // send request.
                m_session.BeginModifySubscription(
                    this,
                    result.RequestSettings,
                    OnModifyComplete,
                    result);

                // Completes only when OnModifyComplete or OnSetPublishingModeComplete finishes the
                // context.
                return result;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.BeginModify");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the ModifySubscription service.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public void EndModify(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.EndModify(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            try
            {
                AsyncResultBase.WaitForComplete(result);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.EndModify");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the ModifySubscription service.
        /// </summary>
        private void OnModifyComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnModifyComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            // The context built in BeginModify.
            ModifyAsyncResult callbackData = (ModifyAsyncResult)result.AsyncState;

            try
            {
                // complete operation.
                m_session.EndModifySubscription(result);

                // output data.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "Subscription {", new object[0]);
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentPublishingInterval={0}", new object[] {PublishingInterval});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentLifetime={0}", new object[] {Lifetime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentMaxKeepAliveTime={0}", new object[] {MaxKeepAliveTime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentMaxNotificationsPerPublish={0}", new object[] {MaxNotificationsPerPublish});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentPriority={0}", new object[] {Priority});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} Subscription", new object[0]);
                    TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                }
                
                // modify the publishing setting if necessary.
                if (PublishingEnabled != CurrentPublishingEnabled)
                {
                    // The publishing mode is changed by a separate call chained on the same
                    // context, and OnSetPublishingModeComplete completes it.
                    m_session.BeginSetPublishingMode(
                        this,
                        callbackData.PublishingEnabled, 
                        callbackData.RequestSettings,
                        OnSetPublishingModeComplete,
                        callbackData);
                    
                    // Returning here skips OperationCompleted, so EndModify keeps waiting for the
                    // second call.
                    return;
                }

                // all done.
                callbackData.OperationCompleted();
            }
            catch (Exception e)
            {
                // An error from the modify, or from starting SetPublishingMode, fails the whole
                // operation.
                callbackData.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnModifyComplete");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the SetPublishingMode.
        /// </summary>
        private void OnSetPublishingModeComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnSetPublishingModeComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            // The same ModifyAsyncResult that BeginModify created.
            ModifyAsyncResult callbackData = (ModifyAsyncResult)result.AsyncState;

            try
            {
                // A failure here fails the modify operation even though the subscription settings
                // were already changed by the first call.
                m_session.EndSetPublishingMode(result);

                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data("Subscription {{ CurrentPublishingEnabled={0} }}", new Object[] {PublishingEnabled});
                }

                // all done.
                callbackData.OperationCompleted();
            }
            catch (Exception e)
            {
                callbackData.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnSetPublishingModeComplete");
            }
            }
        }
        
        /// <summary>
        /// Deletes the subscription using the default request settings.
        /// </summary>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public void Delete()
        {
            // Blocks until the server has deleted the subscription and the local status has become
            // Deleted.
            IAsyncResult result = BeginDelete(null, null, null);
            EndDelete(result);
        }
        
        /// <summary>
        /// Deletes the subscription using the specified request settings.
        /// </summary>
        /// <param name="settings">The request settings.</param>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public void Delete(RequestSettings settings)
        {
            IAsyncResult result = BeginDelete(settings, null, null);
            EndDelete(result);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the Delete service.
        /// </summary>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndDelete.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public IAsyncResult BeginDelete(RequestSettings settings, AsyncCallback callback, object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.BeginDelete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            // Allowed in Created and in Error and rejected only when already Deleted. No extra
            // state is needed, so a plain AsyncResultBase serves as the context.
            try
            {
                // check state.
                CheckNotInState(State.Deleted);
     
                // create operation context.
                AsyncResultBase result = new AsyncResultBase(callback, userData, 0);

                // send request.
                m_session.BeginDeleteSubscription(
                    m_subscriptionId,
                    (settings != null)?settings:DefaultRequestSettings,
                    OnDeleteComplete,
                    result);

                // Completed by OnDeleteComplete.
                return result;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.BeginDelete");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the Delete service.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception> 
        public void EndDelete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.EndDelete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            try
            {
                AsyncResultBase.WaitForComplete(result);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.EndDelete");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the Delete.
        /// </summary>
        private void OnDeleteComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnDeleteComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            AsyncResultBase callbackData = (AsyncResultBase)result.AsyncState;

            try
            {
                // Only after a successful server delete does the status become Deleted; that moves
                // m_state to Deleted, disposes the watchdog when the state changes, and raises
                // StatusChanged. Monitored items stay in the dictionary, so a later Create
                // re-creates them.
                m_session.EndDeleteSubscription(result);
                
                // change the state of the item.
                UpdateStatus(SubscriptionConnectionStatus.Deleted, StatusCodes.Good);

                // all done.
                callbackData.OperationCompleted();
            }
            catch (Exception e)
            {
                // On failure the status and state are left as they were.
                callbackData.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnDeleteComplete");
            }
            }
        }

        /// <summary>
        /// Associates the subscription with a new session.
        /// </summary>
        /// <param name="session">The session.</param>
        internal void ChangeSession(Session session)
        {
            // Only the session reference changes; items, state and the subscription id are kept.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            m_session = session;
        }

        /// <summary>
        /// Transfers an existing subscription to the session.
        /// </summary>
        /// <param name="subscriptionId">The subscription id.</param>
        /// <param name="availableSequenceNumbers">The available sequence numbers.</param>
        /// <param name="settings">The settings.</param>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>
        public void Transfer(uint subscriptionId, List<uint> availableSequenceNumbers, RequestSettings settings)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.Transfer(SubscriptionId={0}, SessionId={1})", subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            // No state check is made, so the subscription is adopted under the given id whatever
            // its current state.
            try
            {
                // output data.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "Subscription {", new object[0]);
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   SubscriptionId={0}", new object[] {subscriptionId});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   PublishingInterval={0}", new object[] {PublishingInterval});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Lifetime={0}", new object[] {Lifetime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   MaxKeepAliveTime={0}", new object[] {MaxKeepAliveTime});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   MaxNotificationsPerPublish={0}", new object[] {MaxNotificationsPerPublish});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   PublishingEnabled={0}", new object[] {PublishingEnabled});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Priority={0}", new object[] {Priority});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   UserData={0}", new object[] {UserData});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} Subscription", new object[0]);
                    TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                }

                // The id is replaced before the status changes, so StatusChanged handlers already
                // see the new id.
                m_subscriptionId = subscriptionId;
                // Transferred maps to State.Created in UpdateStatus, which starts the watchdog if
                // the state was not Created before.
                UpdateStatus(SubscriptionConnectionStatus.Transferred, StatusCodes.Good);

                // With a null or empty list nothing is republished, and this method does not start
                // publishing.
                if (availableSequenceNumbers != null && availableSequenceNumbers.Count > 0)
                {
                    // No callback or user data is given, so nothing waits on this result; the
                    // chain advances only through OnRepublishAfterTransferComplete.
                    TransferCallbackData callbackData = new TransferCallbackData(null, null, 0);

                    // send republish request.
                    callbackData.RequestSettings       = (settings!=null)?settings:DefaultRequestSettings;
                    // The caller's list is kept by reference and read by index as the chain
                    // proceeds.
                    callbackData.AvailableSequenceNumbers = availableSequenceNumbers;

                    // Only the first number is requested here, and each completion requests the
                    // next. Example: {5, 6, 7} sends 5 now, then 6 and 7 from the callback.
                    BeginRepublish(
                        callbackData.AvailableSequenceNumbers[0], 
                        callbackData.RequestSettings,
                        OnRepublishAfterTransferComplete,
                        callbackData);
                }
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.Transfer");
            }
            }
        }

        /// <summary>
        /// Recreates the subscription in the case where a transfer is not possible.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>
        public void Recreate(RequestSettings settings)
        {
            // With a null table no namespace remapping happens.
            Recreate((NamespaceTable)null, settings);
        }

        /// <summary>
        /// Recreates the subscription in the case where a transfer is not possible.
        /// </summary>
        /// <param name="oldNamespaceUris">The previous NamespaceUris.</param>
        /// <param name="settings">The settings.</param>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>
        public void Recreate(NamespaceTable oldNamespaceUris, RequestSettings settings)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.Recreate(SessionId={0})", (m_session!=null)?m_session.SessionId:null);
            }
            try
            {               
                // create the callback data.
                SubscriptionRecreatedEventArgs callbackData = new SubscriptionRecreatedEventArgs();
                // The args object travels through BeginCreate as user data and is filled in by
                // MapNamespacesForMonitoredItems and OnRecreateComplete.
                callbackData.OldNamespaceUris = oldNamespaceUris;
                
                // remap the namespaces of the nodeids.
                if (oldNamespaceUris != null && !oldNamespaceUris.Equals(this.Session.NamespaceUris))
                {
                    // Runs only when an old table is given and it differs from the session's
                    // current one.
                    MapNamespacesForMonitoredItems(oldNamespaceUris, callbackData);
                }

                // The session's RemoveSubscription is called with the old id before the status
                // drops to Deleted.
                m_session.RemoveSubscription(SubscriptionId);
                // Deleted is required by the state check in BeginCreate; when the state actually
                // changes, this also disposes the watchdog.
                UpdateStatus(SubscriptionConnectionStatus.Deleted, StatusCodes.Good);

                // The returned result is not kept, so completion is handled entirely by
                // OnRecreateComplete. A synchronous failure inside BeginCreate propagates to the
                // caller of Recreate instead.
                BeginCreate(
                    settings,
                    OnRecreateComplete,
                    callbackData);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.Recreate");
            }
            }
        }          
         
        /// <summary>
        /// Maps the namespace indexes of the monitored items to the current namespace table.
        /// </summary>
        private void MapNamespacesForMonitoredItems(NamespaceTable namespaceUris, SubscriptionRecreatedEventArgs args)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.MapNamespacesForMonitoredItems(SubscriptionId={0})", SubscriptionId);
            }
            try
            {
                // The loop below reads mapping[i] as the current index for old index i, and the
                // item loop treats ushort.MaxValue as a namespace that no longer exists.
                ushort[] mapping = this.Session.NamespaceUris.CreateMapping(namespaceUris, false);
                
                // check if the mapping is required.
                List<ushort> indexesToMap = new List<ushort>();

                // Collects the old indexes whose position changed. Example: mapping {0, 1, 3, 2}
                // gives indexesToMap {2, 3}.
                for (int ii = 0; ii < mapping.Length; ii++)
                {
                    if ((ushort)ii != mapping[ii])
                    {
                        indexesToMap.Add((ushort)ii);
                    }
                }

                // Every index maps to itself, so no node id needs changing.
                if (indexesToMap.Count == 0)
                {
                    return;
                }

                // output the mapping.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "Mapping of Namespaces of MonitoredItems required:", new object[0]);
                    
                    foreach (ushort ii in indexesToMap)
                    {
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "--  {0} -> {1}", ii, mapping[ii]);
                    }

                    TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                }

                // apply mapping to monitored items.
                foreach (MonitoredItem monitoredItem in MonitoredItems)
                {
                    // Items in namespaces that kept their index are left as they are.
                    if (indexesToMap.Contains(monitoredItem.NodeId.NamespaceIndex))
                    {
                        // get the new namespace index.
                        ushort namespaceIndex =  mapping[monitoredItem.NodeId.NamespaceIndex];
                        
                        // check if namespace was removed.
                        if (namespaceIndex == ushort.MaxValue)
                        {
                            // can't change the NodeId, so the item has to be removed.
                            args.NotMappedMonitoredItems.Add(monitoredItem);
                            // The item is dropped from the dictionary only, so BeginCreate, which
                            // reads the dictionary, does not re-create it. The array is not
                            // rebuilt here, and the item is reported to the caller through
                            // NotMappedMonitoredItems.
                            m_monitoredItemsByClientHandle.Remove(monitoredItem.ClientHandle);
                            // Skips the rewrite below; for kept items the NodeId is rebuilt with
                            // the same id type and identifier and only the index changed.
                            continue;
                        }

                        // change the namespace.
                        monitoredItem.NodeId = new NodeId(monitoredItem.NodeId.IdType, monitoredItem.NodeId.Identifier, namespaceIndex);
                    }
                }
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.MapNamespacesForMonitoredItems(SubscriptionId={0})", SubscriptionId);
            }
            }
        }

        /// <summary>
        /// Called to reactivate a subscription.
        /// </summary>
        /// <param name="settings">The settings.</param>
        internal void Reactivate(RequestSettings settings)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.Reactivate(SessionId={0})", (m_session!=null)?m_session.SessionId:null);
            }
            // Asks for the message after the last in-sequence one. The settings object doubles as
            // user data so the callback can reuse it, and null settings fall back to
            // DefaultRequestSettings in BeginRepublish.
            try
            {
                // send republish request.
                BeginRepublish(
                    m_lastNumberInSequence+1,
                    settings,
                    OnRepublishAfterReactivateComplete,
                    settings);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.Reactivate");
            }
            }
        }
        
        /// <summary>
        /// Handles completion of a Republish after reactivating a Subscription.
        /// </summary>
        private void OnRepublishAfterReactivateComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnRepublishAfterReactivateComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            try
            {
                // Stays true while republishes keep succeeding, meaning the next number should be
                // requested.
                bool repeat = true;
                
                try
                {
                    // On success, OnRepublishComplete has already passed the message to
                    // CheckSequenceNumber, which moves m_lastNumberInSequence up by one when the
                    // message had the expected number. Example: last 7, republish of 8 succeeds,
                    // last becomes 8, and 9 is requested next.
                    EndRepublish(result);
                }
                catch (StatusException e1)
                {
                    // unknown subscription.
                    if (e1.StatusCode == StatusCodes.BadSubscriptionIdInvalid)
                    {
                        // The server no longer knows the id, so the subscription is recreated;
                        // publishing then restarts from OnCreateComplete rather than here.
                        TraceBase<TraceClientModuleInfo>.Error(e1, "Recreating subscription on republish error.");                        
                        Recreate((RequestSettings)null);
                        return;
                    }
                    
                    // ignore invalid message if there is at least one good delivery.
                    if (e1.StatusCode != StatusCodes.BadMessageNotAvailable && e1.StatusCode != StatusCodes.BadSequenceNumberInvalid)
                    {  
                        // Only unexpected codes are traced; BadMessageNotAvailable and
                        // BadSequenceNumberInvalid end the loop quietly, and any StatusException
                        // ends it.
                        TraceBase<TraceClientModuleInfo>.Error(e1, "Unexpected error during republish.");  
                    }
                  
                    // give up after no valid error is returned.
                    repeat = false;
                }

                if (repeat)
                {
                    // AsyncState is the RequestSettings passed in by Reactivate.
                    BeginRepublish(m_lastNumberInSequence+1, (RequestSettings)result.AsyncState, OnRepublishAfterReactivateComplete, result.AsyncState);
                }
                else
                {
                    // Normal publishing resumes once the republish loop has stopped.
                    m_session.StartPublishing();
                }
            }
            catch (Exception e)
            {
                // Exceptions other than StatusException from EndRepublish, or a failure starting
                // the next request, land here; they are traced, and publishing is not restarted by
                // this method.
                TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error sending next request to republish.");   
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnRepublishAfterTransferComplete");
            }
            }
        }
        
        /// <summary>
        /// Handles completion of a Republish after transfering a Subscription.
        /// </summary>
        private void OnRepublishAfterTransferComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnRepublishAfterTransferComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            // The context created by Transfer.
            TransferCallbackData callbackData = (TransferCallbackData)result.AsyncState;

            try
            {
                try
                {
                    EndRepublish(result);
                }
                
                // ignore missing sequence numbers.
                catch (StatusException e1)
                {
                    // BadMessageNotAvailable only skips that number. Any other status code is
                    // wrapped as BadUnexpectedError and ends the chain through the outer catch.
                    if (e1.StatusCode != StatusCodes.BadMessageNotAvailable)
                    {  
                        throw new StatusException(e1, StatusCodes.BadUnexpectedError);
                    }
                }
                
                // fetch the next sequence number.
                callbackData.Index++;
                
                // Example: with {5, 6, 7}, Index values 1 and 2 request 6 and 7, and Index 3
                // starts publishing.
                if (callbackData.Index < callbackData.AvailableSequenceNumbers.Count)
                {
                    BeginRepublish(
                        callbackData.AvailableSequenceNumbers[callbackData.Index], 
                        callbackData.RequestSettings, 
                        OnRepublishAfterTransferComplete, 
                        callbackData);
                }
                else
                {
                    m_session.StartPublishing();
                }
            }
            catch (Exception e)
            {
                // A failure ends the chain, so the remaining numbers are not requested and
                // publishing is not started here.
                TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error sending next request to republish.");   
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnRepublishAfterTransferComplete");
            }
            }
        }  

        /// <summary>
        /// Recreates a subscription after a transfer fails.
        /// </summary>
        private void OnRecreateComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnRecreateComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session!=null)?m_session.SessionId:null);
            }
            // The args object passed by Recreate as user data.
            SubscriptionRecreatedEventArgs callbackData = result.AsyncState as SubscriptionRecreatedEventArgs;

            // The completed object is the CreateMonitoredItemsAsyncResult that BeginCreate
            // returned, holding the re-created items and their Results.
            CreateMonitoredItemsAsyncResult createMonitoredItemsResult = result as CreateMonitoredItemsAsyncResult;

            try
            {
                // Rethrows a create failure, which the catch below reports through the Recreated
                // event.
                EndCreate(result);

                // Results lines up with MonitoredItems, and each bad entry is reported with its
                // status code. These items were already dropped from the dictionary by
                // OnCreateMonitoredItemsComplete.
                for (int ii = 0; ii < createMonitoredItemsResult.MonitoredItems.Count; ii++)
                {
                    if (createMonitoredItemsResult.Results[ii].IsBad())
                    {
                        callbackData.RemovedMonitoredItems.Add(createMonitoredItemsResult.MonitoredItems[ii]);
                        
                        callbackData.StatusCodes.Add(
                            createMonitoredItemsResult.Results[ii]);
                    }
                }

                // Links are replayed only if some existed before the recreate.
                if (m_links != null)
                {
                    RecreateLinks(callbackData);
                }

                // raise event.
                RaiseRecreatedEvent(callbackData);
            }
            catch (Exception e)
            {
                TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error re-creating a subscription.");

                // On failure every held item is reported as removed.
                callbackData.RemovedMonitoredItems.AddRange(createMonitoredItemsResult.MonitoredItems);
                // Handlers receive the exception in the args.
                callbackData.Exception = e;

                // resume publish timer.
                m_session.AddSubscription(this);

                // raise event.
                RaiseRecreatedEvent(callbackData);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnRecreateComplete");
            }
            }
        }

        /// <summary>
        /// Re-creates the links.
        /// </summary>
        private void RecreateLinks(SubscriptionRecreatedEventArgs args)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.RecreateLinks(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            try
            {
                // save the old links.
                Dictionary<MonitoredItem, List<MonitoredItem>> oldLinks = null;

                // The old table is detached under the lock, so the replay rebuilds m_links from
                // fresh SetTriggering results in OnSetTriggeringComplete.
                lock (m_lock)
                {
                    oldLinks = m_links;
                    m_links = null;
                }

                if (oldLinks != null)
                {
                    Dictionary<MonitoredItem, List<MonitoredItem>> removedLinks = new Dictionary<MonitoredItem,List<MonitoredItem>>();

                    foreach (KeyValuePair<MonitoredItem,List<MonitoredItem>> triggeringItem in oldLinks)
                    {
                        try
                        {                            
                            // Synchronous call: each triggering item's full link list is re-added
                            // and nothing is removed, and this callback waits for each answer in
                            // turn.
                            SetTriggeringResult result = SetTriggering(triggeringItem.Key, triggeringItem.Value, null, null);

                            // update links and report any that were removed.
                            List<MonitoredItem> removedItems = new List<MonitoredItem>();

                            // AddResults lines up with the list passed as linksToAdd; bad entries
                            // are links the server refused.
                            for (int ii = 0; ii < result.AddResults.Count; ii++)
                            {
                                if (result.AddResults[ii].IsBad())
                                {
                                    removedItems.Add(triggeringItem.Value[ii]);
                                }
                            }

                            // remember the links that could not be re-applied.
                            if (removedItems.Count > 0)
                            {
                                removedLinks.Add(triggeringItem.Key, removedItems);
                            }
                        }
                        catch (Exception)
                        {
                            // A thrown call counts every link of that triggering item as lost.
                            removedLinks.Add(triggeringItem.Key, triggeringItem.Value);
                        }
                    }

                    // report any links that were not re-applied.
                    if (removedLinks.Count > 0)
                    {
                        // Left untouched when every link was re-applied.
                        args.RemovedLinks = removedLinks;
                    }
                }
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.RecreateLinks(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            }
        }
        
        /// <summary>
        /// Handles completion of any outstanding SetTriggers after recreating a Subscription.
        /// </summary>
        private void OnSetTriggeringAfterRecreateComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnSetTriggeringAfterRecreateComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            try
            {
                // Ends a SetTriggering call and only traces a failure, never rethrowing it.
                EndSetTriggering(result);
            }
            catch (Exception e1)
            {
                TraceBase<TraceClientModuleInfo>.Error(e1, "Unexpected error when calling SetTriggering after Recreate");
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnSetTriggeringAfterRecreateComplete");
            }
            }
        }
        #endregion
        
        #region MonitoredItem Management        
        /// <summary>
        /// Creates the monitored items on the server using the default request settings and timestamp filter.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <returns>A list of item by item results.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>     
        public List<StatusCode> CreateMonitoredItems(IList<MonitoredItem> monitoredItems)
        {
            // DefaultTimestampsToReturn is read at call time. The call blocks until the items are
            // created on the server or deferred.
            IAsyncResult result = BeginCreateMonitoredItems(monitoredItems, DefaultTimestampsToReturn, null, null, null);
            return EndCreateMonitoredItems(result);
        }
        
        /// <summary>
        /// Creates the monitored items on the server using the specified timestamp filter.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="settings">The request settings.</param>
        /// <returns>A list of item by item results.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>       
        public List<StatusCode> CreateMonitoredItems(IList<MonitoredItem> monitoredItems, RequestSettings settings)
        {
            IAsyncResult result = BeginCreateMonitoredItems(monitoredItems, DefaultTimestampsToReturn, settings, null, null);
            return EndCreateMonitoredItems(result);
        }
        
        /// <summary>
        /// Creates the monitored items on the server using the specified timestamp filter.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="timestampsToReturn">The timestamps to return.</param>
        /// <param name="settings">The request settings.</param>
        /// <returns>A list of item by item results.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>       
        public List<StatusCode> CreateMonitoredItems(IList<MonitoredItem> monitoredItems, TimestampsToReturn timestampsToReturn, RequestSettings settings)
        {
            IAsyncResult result = BeginCreateMonitoredItems(monitoredItems, timestampsToReturn, settings, null, null);
            return EndCreateMonitoredItems(result);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the CreateMonitoredItems service.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndCreateMonitoredItems.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>    
        public IAsyncResult BeginCreateMonitoredItems(IList<MonitoredItem> monitoredItems, RequestSettings settings, AsyncCallback callback, object userData)
        {
            // Fills in DefaultTimestampsToReturn as it is at this moment.
            return BeginCreateMonitoredItems(monitoredItems, DefaultTimestampsToReturn, settings, callback, userData);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the CreateMonitoredItems service.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="timestampsToReturn">The timestamps to return.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndCreateMonitoredItems.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>    
        public IAsyncResult BeginCreateMonitoredItems(IList<MonitoredItem> monitoredItems, TimestampsToReturn timestampsToReturn, RequestSettings settings, AsyncCallback callback, object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.BeginCreateMonitoredItems(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            try
            {
                // validate parameters.
                if (monitoredItems == null || monitoredItems.Count == 0) 
                { 
                    // Null and empty lists are rejected before any handle is assigned.
                    throw new ArgumentException("At least one monitored item must be specified.",  "monitoredItems"); 
                }

                // create a unique client handle for each.
                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                    // Every item gets a fresh handle, even one that had a handle before; any entry
                    // under the old handle is not removed here.
                    monitoredItem.ClientHandle = (uint)Utils.IncrementIdentifier(ref m_itemCounter);
                    
                    // add to lookup table.
                    lock (m_lock)
                    {
                        // Registered before the request is sent; if anything below throws, the
                        // catch removes these entries again.
                        m_monitoredItemsByClientHandle[monitoredItem.ClientHandle] = monitoredItem;
                    }

                    // output data.
                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        DataMonitoredItem  dataMonitoredItem  = monitoredItem as DataMonitoredItem;
                        EventMonitoredItem eventMonitoredItem = monitoredItem as EventMonitoredItem;
                        TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "MonitoredItem {", new object[0]);
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   NodeId={0}", new object[] {monitoredItem.NodeId});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   AttributeId={0}", new object[] {monitoredItem.AttributeId});
                        if (dataMonitoredItem != null)
                        {
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   IndexRange={0}", new object[] {dataMonitoredItem.IndexRange});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   DataEncoding={0}", new object[] {dataMonitoredItem.DataEncoding});
                        }
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   SamplingInterval={0}", new object[] {monitoredItem.SamplingInterval});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   QueueSize={0}", new object[] {monitoredItem.QueueSize});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   DiscardOldest={0}", new object[] {monitoredItem.DiscardOldest});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   MonitoringMode={0}", new object[] {monitoredItem.MonitoringMode});
                        if (dataMonitoredItem != null)
                        {
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   DeadbandType={0}", new object[] {dataMonitoredItem.DeadbandType});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Deadband={0}", new object[] {dataMonitoredItem.Deadband});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   DataChangeTrigger={0}", new object[] {dataMonitoredItem.DataChangeTrigger});
                        }
                        if (eventMonitoredItem != null)
                        {
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   EventFilter={0}", new object[] {eventMonitoredItem.Filter});
                        }
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   UserData={0}", new object[] {monitoredItem.UserData});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} MonitoredItem", new object[0]);
                        TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                    }
                }

                // create operation context.
                CreateMonitoredItemsAsyncResult result = new CreateMonitoredItemsAsyncResult(callback, userData, 0);
                
                // The session, timestamps, settings and items are recorded for
                // OnCreateMonitoredItemsComplete.
                result.Session = m_session;
                result.TimestampsToReturn = timestampsToReturn;
                result.RequestSettings   = (settings != null)?settings:DefaultRequestSettings;
                result.MonitoredItems    = monitoredItems;
                
                // if the subscription has not been created yet then the create needs to be deferred 
                // until the subscription is created.
                if (m_state == State.Deleted)
                {
                    // Nothing goes to the server on this path. Items are registered, and each gets
                    // GoodCallAgain; BeginCreate later collects them from the dictionary and
                    // creates them once the subscription exists.
                    lock (m_lock)
                    {
                        result.Results = new List<StatusCode>();

                        foreach (MonitoredItem monitoredItem in monitoredItems)
                        {                        
                            // The back-reference is set here because
                            // OnCreateMonitoredItemsComplete does not run on this path.
                            monitoredItem.Subscription = this;
                            m_monitoredItemsByClientHandle[monitoredItem.ClientHandle] = monitoredItem;

                            result.Results.Add(StatusCodes.GoodCallAgain);
                        }

                        // The snapshot array is rebuilt so MonitoredItems already lists the
                        // deferred items.
                        m_monitoredItems = new List<MonitoredItem>(m_monitoredItemsByClientHandle.Values).ToArray();
                    }

                    // Completed synchronously, so EndCreateMonitoredItems returns the
                    // GoodCallAgain list at once.
                    result.OperationCompleted();
                    return result;
                }

                // subscription already created - just call the service.
                CheckInState(State.Created);

                // Reached only in Created; in Error the state check just before throws, and the
                // catch removes the new entries.
                result.Session.BeginCreateMonitoredItems(
                    this,
                    monitoredItems,
                    timestampsToReturn,
                    result.RequestSettings,
                    OnCreateMonitoredItemsComplete,
                    result);

                return result;
            }
            catch (Exception)
            {
                // remove from lookup table on any error.
                lock (m_lock)
                {
                    // Keyed by the new handles assigned above; the array is not rebuilt here.
                    foreach (MonitoredItem monitoredItem in monitoredItems)
                    {
                        m_monitoredItemsByClientHandle.Remove(monitoredItem.ClientHandle);
                    }
                }
                
                // The original exception reaches the caller.
                throw;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.BeginCreateMonitoredItems");
            }
            }
        }
        
        /// <summary>
        /// Finishes the asynchronous invocation of the CreateMonitoredItems service.
        /// </summary>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>  
        public List<StatusCode> EndCreateMonitoredItems(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.EndCreateMonitoredItems(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            // The result must be the object returned by BeginCreateMonitoredItems; anything else
            // fails this cast.
            CreateMonitoredItemsAsyncResult callbackData = (CreateMonitoredItemsAsyncResult)result;

            try
            {
                AsyncResultBase.WaitForComplete(result);
                // Results lines up with the requested items.
                return callbackData.Results;
            }
            catch (Exception)
            {
                // remove from lookup table on any error.
                lock (m_lock)
                {
                    // A failed create drops all requested items from the dictionary, while the
                    // array is left as it was.
                    foreach (MonitoredItem monitoredItem in callbackData.MonitoredItems)
                    {
                        m_monitoredItemsByClientHandle.Remove(monitoredItem.ClientHandle);
                    }
                }
                
                throw;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.EndCreateMonitoredItems");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the CreateMonitoredItems service.
        /// </summary>
        private void OnCreateMonitoredItemsComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnCreateMonitoredItemsComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            // The context from BeginCreateMonitoredItems.
            CreateMonitoredItemsAsyncResult callbackData = (CreateMonitoredItemsAsyncResult)result.AsyncState;

            try
            {
                // complete operation.
                List<StatusCode> results = callbackData.Session.EndCreateMonitoredItems(result);

                // update the items and drop those that could not be created.
                lock (m_lock)
                {
                    // Results lines up with MonitoredItems.
                    for (int ii = 0; ii < callbackData.MonitoredItems.Count; ii++)
                    {
                        MonitoredItem monitoredItem = callbackData.MonitoredItems[ii];
                        // The back-reference is set for every requested item, failed ones
                        // included.
                        monitoredItem.Subscription = this;
                        
                        // output data.
                        if (TraceBase<TraceClientModuleInfo>.IncludeData)
                        {
                            TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "MonitoredItem {", new object[0]);
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {monitoredItem.ServerHandle});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentSamplingInterval={0}", new object[] {monitoredItem.CurrentSamplingInterval});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentQueueSize={0}", new object[] {monitoredItem.CurrentQueueSize});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentDiscardOldest={0}", new object[] {monitoredItem.CurrentDiscardOldest});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentMonitoringMode={0}", new object[] {monitoredItem.CurrentMonitoringMode});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Result={0}", new object[] {results[ii]});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} MonitoredItem", new object[0]);
                            TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                        }

                        if (results[ii].IsBad())
                        {
                            // Failed items leave the dictionary, so they drop out of the rebuilt
                            // array and their notifications are ignored. Example: results [Good,
                            // Bad, Good] keep two of the three items, while Results still has
                            // three entries.
                            m_monitoredItemsByClientHandle.Remove(monitoredItem.ClientHandle);
                            continue;
                        }
                    }
                    
                    // update the item list.
                    m_monitoredItems = new List<MonitoredItem>(m_monitoredItemsByClientHandle.Values).ToArray();
                }

                // all done.
                callbackData.Results = results;
                // Completes the result that EndCreateMonitoredItems waits on.
                callbackData.OperationCompleted();
            }
            catch (Exception e)
            {
                // remove from lookup table on any error.
                lock (m_lock)
                {
                    // On any error, including one thrown by the session's End call, all requested
                    // items are removed, and the error is stored on the context.
                    foreach (MonitoredItem monitoredItem in callbackData.MonitoredItems)
                    {
                        m_monitoredItemsByClientHandle.Remove(monitoredItem.ClientHandle);
                    }
                }
                
                callbackData.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnCreateMonitoredItemsComplete");
            }
            }
        }

        /// <summary>
        /// Modifies the monitored items on the server using the default request settings and timestamp filter.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <returns>A list of item by item results.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>      
        public List<StatusCode> ModifyMonitoredItems(IList<MonitoredItem> monitoredItems)
        {
            // Sends the items' current requested settings and blocks until the server answers.
            IAsyncResult result = BeginModifyMonitoredItems(monitoredItems, DefaultTimestampsToReturn, null, null, null);
            return EndModifyMonitoredItems(result);
        }
        
        /// <summary>
        /// Modifies the monitored items on the server using the specified request settings.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="settings">The settings.</param>
        /// <returns>A list of item by item results.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>
        public List<StatusCode> ModifyMonitoredItems(IList<MonitoredItem> monitoredItems, RequestSettings settings)
        {
            IAsyncResult result = BeginModifyMonitoredItems(monitoredItems, DefaultTimestampsToReturn, settings, null, null);
            return EndModifyMonitoredItems(result);
        }
        
        /// <summary>
        /// Modifies the monitored items on the server using the specified timestamp filter.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="timestampsToReturn">The timestamps to return.</param>
        /// <param name="settings">The request settings.</param>
        /// <returns>A list of item by item results.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>      
       public List<StatusCode> ModifyMonitoredItems(IList<MonitoredItem> monitoredItems, TimestampsToReturn timestampsToReturn, RequestSettings settings)
        {
            IAsyncResult result = BeginModifyMonitoredItems(monitoredItems, timestampsToReturn, settings, null, null);
            return EndModifyMonitoredItems(result);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the ModifyMonitoredItems service.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndModifyMonitoredItems.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>     
        public IAsyncResult BeginModifyMonitoredItems(IList<MonitoredItem> monitoredItems, RequestSettings settings, AsyncCallback callback, object userData)
        {
            return BeginModifyMonitoredItems(monitoredItems, DefaultTimestampsToReturn, settings, callback, userData);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the ModifyMonitoredItems service.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="timestampsToReturn">The timestamps to return.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndModifyMonitoredItems.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>    
        public IAsyncResult BeginModifyMonitoredItems(IList<MonitoredItem> monitoredItems, TimestampsToReturn timestampsToReturn, RequestSettings settings, AsyncCallback callback, object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.BeginModifyMonitoredItems(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            try
            {
                // validate parameters.
                if (monitoredItems == null || monitoredItems.Count == 0) 
                { 
                    throw new ArgumentException("At least one monitored item must be specified.",  "monitoredItems"); 
                }

                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                    // Ownership is checked by reference against each item's Subscription, so items
                    // whose Subscription is another instance or unset are rejected.
                    if (!Object.ReferenceEquals(this, monitoredItem.Subscription))
                    {
                        throw new ArgumentException("One or more of the monitored items does not belong to this subscription.", "monitoredItems");
                    }

                    // output data.
                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        DataMonitoredItem  dataMonitoredItem  = monitoredItem as DataMonitoredItem;
                        TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "MonitoredItem {", new object[0]);
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {monitoredItem.ServerHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   SamplingInterval={0}", new object[] {monitoredItem.SamplingInterval});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   QueueSize={0}", new object[] {monitoredItem.QueueSize});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   DiscardOldest={0}", new object[] {monitoredItem.DiscardOldest});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   MonitoringMode={0}", new object[] {monitoredItem.MonitoringMode});
                        if (dataMonitoredItem != null)
                        {
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   DeadbandType={0}", new object[] {dataMonitoredItem.DeadbandType});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Deadband={0}", new object[] {dataMonitoredItem.Deadband});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   DataChangeTrigger={0}", new object[] {dataMonitoredItem.DataChangeTrigger});
                        }
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   UserData={0}", new object[] {monitoredItem.UserData});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} MonitoredItem", new object[0]);
                        TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                    }
                }

                // The state is checked after the argument checks, so invalid arguments are
                // reported first.
                CheckInState(State.Created);

                // create operation context.
                CreateMonitoredItemsAsyncResult result = new CreateMonitoredItemsAsyncResult(callback, userData, 0);
                
                // Reuses the item context type; Results receives one status per item.
                result.Session = m_session;
                result.TimestampsToReturn = timestampsToReturn;
                result.RequestSettings   = (settings != null)?settings:DefaultRequestSettings;
                result.MonitoredItems    = monitoredItems;

                result.Session.BeginModifyMonitoredItems(
                    this,
                    monitoredItems,
                    timestampsToReturn,
                    result.RequestSettings,
                    OnModifyMonitoredItemsComplete,
                    result);

                return result;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.BeginModifyMonitoredItems");
            }
            }
        }
        
        /// <summary>
        /// Finishes the asynchronous invocation of the ModifyMonitoredItems service.
        /// </summary>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>  
        public List<StatusCode> EndModifyMonitoredItems(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.EndModifyMonitoredItems(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            CreateMonitoredItemsAsyncResult callbackData = (CreateMonitoredItemsAsyncResult)result;

            try
            {
                AsyncResultBase.WaitForComplete(result);
                return callbackData.Results;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.EndModifyMonitoredItems");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the ModifyMonitoredItems service.
        /// </summary>
        private void OnModifyMonitoredItemsComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnModifyMonitoredItemsComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            // Results are stored without touching the dictionary, so a failed modify leaves the
            // item registered.
            CreateMonitoredItemsAsyncResult callbackData = (CreateMonitoredItemsAsyncResult)result.AsyncState;

            try
            {
                // complete operation.
                List<StatusCode> results = callbackData.Session.EndModifyMonitoredItems(result);

                // output data.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    for (int ii = 0; ii < callbackData.MonitoredItems.Count; ii++)
                    {
                        MonitoredItem monitoredItem = callbackData.MonitoredItems[ii];
                        TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "MonitoredItem {", new object[0]);
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {monitoredItem.ServerHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentSamplingInterval={0}", new object[] {monitoredItem.CurrentSamplingInterval});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentQueueSize={0}", new object[] {monitoredItem.CurrentQueueSize});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentDiscardOldest={0}", new object[] {monitoredItem.CurrentDiscardOldest});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentMonitoringMode={0}", new object[] {monitoredItem.CurrentMonitoringMode});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Result={0}", new object[] {results[ii]});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} MonitoredItem", new object[0]);
                        TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                    }
                }

                // all done.
                callbackData.Results = results;
                // Completes the result that EndModifyMonitoredItems waits on.
                callbackData.OperationCompleted();
            }
            catch (Exception e)
            {
                callbackData.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnModifyMonitoredItemsComplete");
            }
            }
        }

        /// <summary>
        /// Deletes the monitored items on the server using the default request settings.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <returns>A list of item by item results.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>     
        public List<StatusCode> DeleteMonitoredItems(IList<MonitoredItem> monitoredItems)
        {
            IAsyncResult result = BeginDeleteMonitoredItems(monitoredItems, null, null, null);
            return EndModifyMonitoredItems(result);
        }
        
        /// <summary>
        /// Deletes the monitored items on the server using the specified request settings.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="settings">The settings.</param>
        /// <returns>A list of item by item results.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>     
        public List<StatusCode> DeleteMonitoredItems(IList<MonitoredItem> monitoredItems, RequestSettings settings)
        {
            IAsyncResult result = BeginDeleteMonitoredItems(monitoredItems, settings, null, null);
            return EndDeleteMonitoredItems(result);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the DeleteMonitoredItems service.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndDeleteMonitoredItems.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>   
        public IAsyncResult BeginDeleteMonitoredItems(IList<MonitoredItem> monitoredItems, RequestSettings settings, AsyncCallback callback, object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.BeginDeleteMonitoredItems(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            try
            {
                // validate parameters.
                if (monitoredItems == null || monitoredItems.Count == 0) 
                { 
                    throw new ArgumentException("At least one monitored item must be specified.",  "monitoredItems"); 
                }

                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                    // Same ownership rule as modify, checked before the state.
                    if (!Object.ReferenceEquals(this, monitoredItem.Subscription))
                    {
                        throw new ArgumentException("One or more of the monitored items does not belong to this subscription.", "monitoredItems");
                    }
                }

                // Allowed only in Created.
                CheckInState(State.Created);

                // create operation context.
                CreateMonitoredItemsAsyncResult result = new CreateMonitoredItemsAsyncResult(callback, userData, 0);
                
                result.Session = m_session;
                result.RequestSettings   = (settings != null)?settings:DefaultRequestSettings;
                result.MonitoredItems    = monitoredItems;
                
                lock (m_lock)
                {
                    foreach (MonitoredItem monitoredItem in monitoredItems)
                    {
                        // Items leave the dictionary before the server answers and are not put
                        // back on failure, so their notifications stop at once.
                        m_monitoredItemsByClientHandle.Remove(monitoredItem.ClientHandle);

                        // output data.
                        if (TraceBase<TraceClientModuleInfo>.IncludeData)
                        {
                            TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "MonitoredItem {", new object[0]);
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {monitoredItem.ServerHandle});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   UserData={0}", new object[] {monitoredItem.UserData});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} MonitoredItem", new object[0]);
                            TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                        }
                    }

                    // The array is rebuilt under the same lock.
                    m_monitoredItems = new List<MonitoredItem>(m_monitoredItemsByClientHandle.Values).ToArray();
                }

                // OnDeleteMonitoredItemsComplete records the per-item results.
                result.Session.BeginDeleteMonitoredItems(
                    this,
                    monitoredItems,
                    result.RequestSettings,
                    OnDeleteMonitoredItemsComplete,
                    result);

                return result;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.BeginDeleteMonitoredItems");
            }
            }
        }
        
        /// <summary>
        /// Finishes the asynchronous invocation of the DeleteMonitoredItems service.
        /// </summary>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>  
        public List<StatusCode> EndDeleteMonitoredItems(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.EndDeleteMonitoredItems(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            CreateMonitoredItemsAsyncResult callbackData = (CreateMonitoredItemsAsyncResult)result;

            try
            {
                AsyncResultBase.WaitForComplete(result);
                return callbackData.Results;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.EndDeleteMonitoredItems");
            }
            }
        }

        /// <summary>
        /// Handles the completion of the DeleteMonitoredItems service.
        /// </summary>
        private void OnDeleteMonitoredItemsComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnDeleteMonitoredItemsComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            CreateMonitoredItemsAsyncResult callbackData = (CreateMonitoredItemsAsyncResult)result.AsyncState;

            try
            {
                // complete operation.
                List<StatusCode> results = callbackData.Session.EndDeleteMonitoredItems(result);

                // store the result for each deleted monitored item.
                for (int ii = 0; ii < callbackData.MonitoredItems.Count; ii++)
                {
                    MonitoredItem monitoredItem = callbackData.MonitoredItems[ii];
                    // Each item's LastError gets its own result; the Subscription back-reference
                    // stays set.
                    monitoredItem.LastError = results[ii];

                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "MonitoredItem {", new object[0]);
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {monitoredItem.ServerHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Result={0}", new object[] {results[ii]});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} MonitoredItem", new object[0]);
                        TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                    }
                }
                
                // all done.
                callbackData.Results = results;
                callbackData.OperationCompleted();
            }
            catch (Exception e)
            {
                callbackData.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnDeleteMonitoredItemsComplete");
            }
            }
        }
        
        /// <summary>
        /// Changes the client handle for a monitored item.
        /// </summary>
        /// <param name="monitoredItem">The monitored item.</param>
        /// <param name="clientHandle">The client handle.</param>
        /// <exception cref="ArgumentNullException">If monitoredItem is null.</exception>
        /// <exception cref="ArgumentException">Thrown if the monitored item is not managed by the subscription or the new client handle is already used.</exception>
        private void SetClientHandle(MonitoredItem monitoredItem, uint clientHandle)
        {
            // Handles can be changed only in Deleted, while the subscription does not exist on the
            // server; otherwise this throws InvalidOperationException.
            CheckInState(State.Deleted);

            if (monitoredItem == null)
            {
                throw new ArgumentNullException("monitoredItem");
            }

            lock (m_lock)
            {
                MonitoredItem currentItem = null;
                
                // The item must be the exact object registered under its current handle.
                if (!m_monitoredItemsByClientHandle.TryGetValue(monitoredItem.ClientHandle, out currentItem) || !Object.ReferenceEquals(currentItem, monitoredItem))
                {
                    throw new ArgumentException("monitoredItem has not been added to the Subscription.");
                }
                
                // Passing the item's own current handle also counts as taken and throws.
                if (m_monitoredItemsByClientHandle.ContainsKey(clientHandle))
                {
                    throw new ArgumentException("clientHandle is already used by another MonitoredItem of the Subscription.");
                }
                
                // Removal and re-insertion happen under the lock, so lookups never see the item
                // under both handles.
                m_monitoredItemsByClientHandle.Remove(monitoredItem.ClientHandle);
                monitoredItem.ClientHandle = clientHandle;
                m_monitoredItemsByClientHandle.Add(clientHandle, monitoredItem);     
                
                // Keeps the counter at or above handles set by hand. Example: counter 5 and handle
                // 20 set it to 20. A handle above int.MaxValue casts, unchecked, to a negative int
                // and leaves the counter unchanged.
                if (m_itemCounter < (int)clientHandle)
                {
                    m_itemCounter = (int)clientHandle;
                }
            }
        }
        
        /// <summary>
        /// Changes the client handle for a set of monitored items.
        /// </summary>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="clientHandles">The new client handles.</param>
        /// <exception cref="ArgumentNullException">If monitoredItem is null.</exception>
        /// <exception cref="ArgumentException">Thrown if the monitored item is not managed by the subscription or the clientHandles is 
        /// null or does not have the same number of entries as monitored items.</exception>
        private void SetClientHandles(IList<MonitoredItem> monitoredItems, IList<uint> clientHandles)
        {
            CheckInState(State.Deleted);

            if (monitoredItems == null)
            {
                throw new ArgumentNullException("monitoredItems");
            }

            if (clientHandles == null)
            {
                throw new ArgumentNullException("clientHandles");
            }

            // The lists must line up one to one: clientHandles[i] goes to monitoredItems[i].
            if (monitoredItems.Count != clientHandles.Count)
            {
                throw new ArgumentException("monitoredItems and clientHandles do not have an eqaul count");
            }

            List<uint> uniqueClientHandles = new List<uint>();
            // Duplicate new handles are rejected before the lock is taken, with a linear search
            // for each entry.
            foreach (uint clientHandle in clientHandles)
            {
                if (uniqueClientHandles.Contains(clientHandle))
                {
                    throw new ArgumentException("Entry " + clientHandle + " in clientHandles is used multiple times");
                }

                uniqueClientHandles.Add(clientHandle);
            }

            lock (m_lock)
            {
                // verify that all items are managed.
                List<uint> oldClientHandles = new List<uint>();
                
                // All items are validated before any is changed, so an unregistered item leaves
                // the dictionary untouched.
                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                    uint oldClientHandle = monitoredItem.ClientHandle;

                    MonitoredItem currentItem = null;
                    if (!m_monitoredItemsByClientHandle.TryGetValue(oldClientHandle, out currentItem) || !Object.ReferenceEquals(currentItem, monitoredItem))
                    {
                        throw new ArgumentException("monitoredItem has not been added to the Subscription.");
                    }
                    
                    oldClientHandles.Add(oldClientHandle);
                }
                
                // update client handles.
                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                   // Every old handle is removed first, so handles can be exchanged within the
                   // list; A moving from 1 to 2 while B moves from 2 to 1 succeeds.
                   m_monitoredItemsByClientHandle.Remove(monitoredItem.ClientHandle);                  
                }

                for (int ii = 0; ii < clientHandles.Count; ii++)
                {
                    MonitoredItem monitoredItem = monitoredItems[ii];
                    monitoredItem.ClientHandle = clientHandles[ii];
                    // Add throws if a new handle still belongs to an item outside the list; items
                    // re-keyed earlier in this loop keep their new handles.
                    m_monitoredItemsByClientHandle.Add(monitoredItem.ClientHandle, monitoredItem);  
                    
                    // Same counter rule as SetClientHandle.
                    if (m_itemCounter < (int)clientHandles[ii])
                    {
                        m_itemCounter = (int)clientHandles[ii];
                    }
                }
            }
        }
        
        /// <summary>
        /// Changes the server handle for a monitored item.
        /// </summary>
        /// <param name="monitoredItem">The monitored item.</param>
        /// <param name="serverHandle">The server handle.</param>
        /// <exception cref="ArgumentException">Thrown if the monitored item is not managed by the subscription.</exception>
        private void SetServerHandle(MonitoredItem monitoredItem, uint serverHandle)
        {
            // Allowed only in Deleted; the item must be the registered object for its handle.
            CheckInState(State.Deleted);

            lock (m_lock)
            {
                MonitoredItem currentItem = null;
                
                if (!m_monitoredItemsByClientHandle.TryGetValue(monitoredItem.ClientHandle, out currentItem) || !Object.ReferenceEquals(currentItem, monitoredItem))
                {
                    throw new ArgumentException("monitoredItem has not been added to the Subscription.");
                }
                
                currentItem.ServerHandle = serverHandle;
            }
        }
        
        /// <summary>
        /// Changes the monitoring mode for a set of related monitored items.
        /// </summary>
        /// <param name="monitoringMode">The monitoring mode.</param>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <returns>A list of results for the items that were modified.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>    
        public List<StatusCode> SetMonitoringMode(
            MonitoringMode monitoringMode, 
            IList<MonitoredItem> monitoredItems)
        {
            IAsyncResult result = BeginSetMonitoringMode(monitoringMode, monitoredItems, null, null, null);
            return EndSetMonitoringMode(result);
        }
        
        /// <summary>
        /// Changes the monitoring mode for a set of related monitored items.
        /// </summary>
        /// <param name="monitoringMode">The monitoring mode.</param>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="settings">The settings to use for sending the request.</param>
        /// <returns>A list of results for the items that were modified.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>   
        public List<StatusCode> SetMonitoringMode(
            MonitoringMode monitoringMode, 
            IList<MonitoredItem> monitoredItems, 
            RequestSettings settings)
        {
            IAsyncResult result = BeginSetMonitoringMode(monitoringMode, monitoredItems, settings, null, null);
            return EndSetMonitoringMode(result);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the SetMonitoringMode service.
        /// </summary>
        /// <param name="monitoringMode">The monitoring mode.</param>
        /// <param name="monitoredItems">The monitored items.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndSetMonitoringMode.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>   
        public IAsyncResult BeginSetMonitoringMode(
            MonitoringMode monitoringMode, 
            IList<MonitoredItem> monitoredItems, 
            RequestSettings settings, 
            AsyncCallback callback, 
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.BeginSetMonitoringMode(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            try
            {
                // validate parameters.
                if (monitoredItems == null || monitoredItems.Count == 0) 
                { 
                    throw new ArgumentException("At least one monitored item must be specified.",  "monitoredItems"); 
                }

                // The state is checked before the loop, so in Deleted or Error no item's mode is
                // touched.
                CheckInState(State.Created);

                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                    if (!Object.ReferenceEquals(this, monitoredItem.Subscription))
                    {
                        throw new ArgumentException("One or more of the monitored items does not belong to this subscription.", "monitoredItems");
                    }

                    // The requested mode is written to each item before the request is sent; a
                    // failed call does not restore the previous mode, and items before a failing
                    // ownership check have already been changed.
                    monitoredItem.MonitoringMode = monitoringMode;

                    // output data.
                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "MonitoredItem {", new object[0]);
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {monitoredItem.ServerHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   MonitoringMode={0}", new object[] {monitoredItem.MonitoringMode});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   UserData={0}", new object[] {monitoredItem.UserData});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} MonitoredItem", new object[0]);
                        TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                    }
                }
            
                // create operation context.
                CreateMonitoredItemsAsyncResult result = new CreateMonitoredItemsAsyncResult(callback, userData, 0);
                
                result.Session = m_session;
                result.RequestSettings   = (settings != null)?settings:DefaultRequestSettings;
                result.MonitoredItems    = monitoredItems;

                result.Session.BeginSetMonitoringMode(
                    this,
                    monitoringMode,
                    monitoredItems,
                    result.RequestSettings,
                    OnSetMonitoringModeComplete,
                    result);

                return result;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.BeginSetMonitoringMode");
            }
            }
        }
        
        /// <summary>
        /// Finishes the asynchronous invocation of the SetMonitoringMode service.
        /// </summary>
        /// <param name="result">The result returned by a previous call to BeginSetMonitoringMode.</param> 
        /// <returns>A list of results for the items that were modified.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>    
        public List<StatusCode> EndSetMonitoringMode(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.EndSetMonitoringMode(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            CreateMonitoredItemsAsyncResult callbackData = (CreateMonitoredItemsAsyncResult)result;

            try
            {
                AsyncResultBase.WaitForComplete(result);
                return callbackData.Results;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.EndSetMonitoringMode");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the SetMonitoringMode service.
        /// </summary>
        private void OnSetMonitoringModeComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnSetMonitoringModeComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            // The context from BeginSetMonitoringMode.
            CreateMonitoredItemsAsyncResult callbackData = (CreateMonitoredItemsAsyncResult)result.AsyncState;

            try
            {
                // complete operation.
                List<StatusCode> results = callbackData.Session.EndSetMonitoringMode(result);

                for (int ii = 0; ii < callbackData.MonitoredItems.Count; ii++)
                {
                    MonitoredItem monitoredItem = callbackData.MonitoredItems[ii];
                    // Each item's LastError holds its own result.
                    monitoredItem.LastError = results[ii];

                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "MonitoredItem {", new object[0]);
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {monitoredItem.ServerHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentMonitoringMode={0}", new object[] {monitoredItem.CurrentMonitoringMode});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Result={0}", new object[] {results[ii]});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} MonitoredItem", new object[0]);
                        TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                    }
                }

                // all done.
                callbackData.Results = results;
                callbackData.OperationCompleted();
            }
            catch (Exception e)
            {
                callbackData.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnSetMonitoringModeComplete");
            }
            }
        }
        
        /// <summary>
        /// Adds or removes triggering links for a monitored item.
        /// </summary>
        /// <param name="triggeringItem">The triggering item.</param>
        /// <param name="linksToAdd">The links to add.</param>
        /// <param name="linksToRemove">The links to remove.</param>
        /// <param name="settings">The settings to use for sending the request.</param>
        /// <returns>The results for the set triggering request.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>    
        public SetTriggeringResult SetTriggering(
            MonitoredItem triggeringItem, 
            IList<MonitoredItem> linksToAdd, 
            IList<MonitoredItem> linksToRemove, 
            RequestSettings settings)
        {
            IAsyncResult result = BeginSetTriggering(triggeringItem, linksToAdd, linksToRemove, settings, null, null);
            return EndSetTriggering(result);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the SetTriggering service.
        /// </summary>
        /// <param name="triggeringItem">The triggering item.</param>
        /// <param name="linksToAdd">The links to add.</param>
        /// <param name="linksToRemove">The links to remove.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndSetTriggering.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>  
        public IAsyncResult BeginSetTriggering(
            MonitoredItem triggeringItem, 
            IList<MonitoredItem> linksToAdd, 
            IList<MonitoredItem> linksToRemove, 
            RequestSettings settings, 
            AsyncCallback callback, 
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.BeginSetTriggering(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            try
            {
                // validate parameters.
                if (triggeringItem == null) 
                { 
                    throw new ArgumentNullException("A triggering monitored item must be specified.",  "triggeringItem"); 
                }

                if ((linksToAdd == null || linksToAdd.Count == 0) && (linksToRemove == null || linksToRemove.Count == 0))
                {
                    // At least one of the two lists must be non-empty; either may be null.
                    throw new ArgumentException("At least one link monitored item must be added or removed.",  "linksToAdd"); 
                }

                // Allowed only in Created.
                CheckInState(State.Created);

                // create operation context.
                SetTriggeringAsyncResult result = new SetTriggeringAsyncResult(callback, userData, 0);
                
                result.Session = m_session;
                result.RequestSettings   = (settings != null)?settings:DefaultRequestSettings;
                result.TriggeringItem    = triggeringItem;
                result.LinksToAdd        = linksToAdd;
                result.LinksToRemove     = linksToRemove;

                // OnSetTriggeringComplete pairs the results with these lists and updates m_links.
                result.Session.BeginSetTriggering(
                    this,
                    triggeringItem,
                    linksToAdd,
                    linksToRemove,
                    result.RequestSettings,
                    OnSetTriggeringComplete,
                    result);

                return result;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.BeginSetTriggering");
            }
            }
        }
        
        /// <summary>
        /// Finishes the asynchronous invocation of the SetTriggering service.
        /// </summary>
        /// <param name="result">The result returned by a previous call to BeginSetTriggering.</param>
        /// <returns>The result for the set triggering operation.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>    
        public SetTriggeringResult EndSetTriggering(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.EndSetTriggering(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            SetTriggeringAsyncResult callbackData = (SetTriggeringAsyncResult)result;

            try
            {
                AsyncResultBase.WaitForComplete(result);
                // The SetTriggeringResult stored by OnSetTriggeringComplete.
                return callbackData.Result;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.EndSetTriggering");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the SetTriggering service.
        /// </summary>
        private void OnSetTriggeringComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnSetTriggeringComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            SetTriggeringAsyncResult callbackData = (SetTriggeringAsyncResult)result.AsyncState;

            try
            {
                // complete operation.
                SetTriggeringResult serviceResult = callbackData.Session.EndSetTriggering(result);

                // output data.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "TriggeringItem {", new object[0]);
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {callbackData.TriggeringItem.ServerHandle});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {callbackData.TriggeringItem.ClientHandle});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} TriggeringItem", new object[0]);

                    if (callbackData.LinksToAdd != null)
                    {
                        for (int ii = 0; ii < callbackData.LinksToAdd.Count; ii++)
                        {
                            MonitoredItem monitoredItem = callbackData.LinksToAdd[ii];
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "LinkToAdd {", new object[0]);
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {monitoredItem.ServerHandle});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Result={0}", new object[] {serviceResult.AddResults[ii]});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} LinkToAdd", new object[0]);
                        }
                    }

                    if (callbackData.LinksToRemove != null)
                    {
                        for (int ii = 0; ii < callbackData.LinksToRemove.Count; ii++)
                        {
                            MonitoredItem monitoredItem = callbackData.LinksToRemove[ii];
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "LinkToRemove {", new object[0]);
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ServerHandle={0}", new object[] {monitoredItem.ServerHandle});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   ClientHandle={0}", new object[] {monitoredItem.ClientHandle});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Result={0}", new object[] {serviceResult.RemoveResults[ii]});
                            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} LinkToRemove", new object[0]);
                        }
                    }

                    TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                }

                // update the locally managed links.
                lock (m_lock)
                {
                    // AddResults lines up with LinksToAdd. Each good add is appended under the
                    // triggering item, creating the table and the list on first use, and adding
                    // the same link twice stores it twice.
                    for (int ii = 0; ii < serviceResult.AddResults.Count; ii++)
                    {
                        if (serviceResult.AddResults[ii].IsGood())
                        {
                            if (m_links == null)
                            {
                                m_links = new Dictionary<MonitoredItem,List<MonitoredItem>>();
                            }

                            List<MonitoredItem> currentLinks;

                            if (!m_links.TryGetValue(callbackData.TriggeringItem, out  currentLinks))
                            {
                                currentLinks = new List<MonitoredItem>();
                                m_links.Add(callbackData.TriggeringItem, currentLinks);
                            }

                            currentLinks.Add(callbackData.LinksToAdd[ii]);
                        }
                    }

                    // RemoveResults lines up with LinksToRemove.
                    for (int ii = 0; ii < serviceResult.RemoveResults.Count; ii++)
                    {
                        if (serviceResult.RemoveResults[ii].IsGood())
                        {
                            List<MonitoredItem> currentLinks;

                            if (!m_links.TryGetValue(callbackData.TriggeringItem, out  currentLinks))
                            {
                                // A good remove for a triggering item with no local entry is
                                // traced and skipped.
                                TraceBase<TraceClientModuleInfo>.Error("Internal error when removing link. TriggeringItem {0} not found.", callbackData.TriggeringItem);
                                continue;
                            }

                            MonitoredItem link = callbackData.LinksToRemove[ii];

                            if (!currentLinks.Remove(link))
                            {
                                // A link missing from the local list is traced, and processing
                                // continues.
                                TraceBase<TraceClientModuleInfo>.Error("Internal error when removing link. Linked item {0} not found.", link.NodeId);
                            }

                            // Emptied lists are dropped, so RecreateLinks does not replay
                            // triggering items with no links. Example: removing the only link of
                            // item T removes T's entry.
                            if (currentLinks.Count == 0)
                            {
                                m_links.Remove(callbackData.TriggeringItem);
                            }
                        }
                    }
                }
                
                // all done.
                callbackData.Result = serviceResult;
                // Completes the result that EndSetTriggering waits on.
                callbackData.OperationCompleted();
            }
            catch (Exception e)
            {
                callbackData.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnSetTriggeringComplete");
            }
            }
        }
        #endregion

        #region Event Management
        /// <summary>
        /// Sends a request to re-transmit a specific notification message.
        /// </summary>
        /// <param name="retransmitSequenceNumber">The retransmit sequence number.</param>
        /// <returns>The message that was re-transmitted.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>    
        public NotificationMessage Republish(uint retransmitSequenceNumber)
        {
            // Blocks until the server returns the message or the call fails.
            IAsyncResult result = BeginRepublish(retransmitSequenceNumber, null, null, null);
            return EndRepublish(result);
        }
        
        /// <summary>
        /// Sends a request to re-transmit a specific notification message using the specified request settings.
        /// </summary>
        /// <param name="retransmitSequenceNumber">The retransmit sequence number.</param>
        /// <param name="settings">The request settings.</param>
        /// <returns>The message that was re-transmitted.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>    
        public NotificationMessage Republish(uint retransmitSequenceNumber, RequestSettings settings)
        {
            IAsyncResult result = BeginRepublish(retransmitSequenceNumber, settings, null, null);
            return EndRepublish(result);
        }
        
        /// <summary>
        /// Begins an asynchronous invocation of the Republish service.
        /// </summary>
        /// <param name="retransmitSequenceNumber">The retransmit sequence number.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The result which must passed to the corresponding call to EndRepublish.</returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>  
        public IAsyncResult BeginRepublish(uint retransmitSequenceNumber, RequestSettings settings, AsyncCallback callback, object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.BeginRepublish(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            try
            {
                // output data.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data("Subscription.Republish {{ RetransmitSequenceNumber={0} }}", new Object[] {retransmitSequenceNumber});
                }

                // create operation context.
                RepublishAsyncResult result = new RepublishAsyncResult(callback, userData, 0);            
                
                // No state check is made, so the request is sent in any state.
                result.Session              = m_session;
                result.RequestSettings     = (settings != null)?settings:DefaultRequestSettings;
                // Kept on the context together with the settings.
                result.RetransmitSequenceNumber = retransmitSequenceNumber;
               
                // send request.
                result.Session.BeginRepublish(
                    this,
                    retransmitSequenceNumber,
                    result.RequestSettings,
                    OnRepublishComplete,
                    result);      
           
                return result;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.BeginRepublish");
            }
            }
        }
        
        /// <summary>
        /// Finishes a request to retransmit a specific notification message.
        /// </summary>
        /// <param name="result">The result returned by a previous call to BeginRepublish</param>
        /// <returns>
        /// The message that was re-transmitted.
        /// </returns>
        /// <exception cref="NormeTra.UaBase.ServiceResultException">
        /// Thrown if the service fails or the server reports an error.
        /// </exception>   
        public NotificationMessage EndRepublish(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
            TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Subscription.EndRepublish(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            RepublishAsyncResult callbackData = (RepublishAsyncResult)result;

            try
            {
                AsyncResultBase.WaitForComplete(result);
                return callbackData.Message;
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Subscription.EndRepublish");
            }
            }
        }
        
        /// <summary>
        /// Handles the completion of the Republish service.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnRepublishComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnRepublishComplete(SubscriptionId={0}, SessionId={1})", m_subscriptionId, (m_session != null)?m_session.SessionId:null);
            }
            RepublishAsyncResult callbackData = (RepublishAsyncResult)result.AsyncState;
            
            try
            {
                NotificationMessage message;
                // The message then goes to CheckSequenceNumber with no available list, so only the
                // in-sequence and largest counters and the last-publish tick change, and gap
                // detection and acknowledgement of older numbers are skipped.
                callbackData.Session.EndRepublish(result, out message);

                // output data.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "Subscription.Republish {", new object[0]);
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   SequenceNumber={0}", new object[] {message.SequenceNumber});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   PublishTime={0:HH:mm:ss.fff}", new object[] {message.PublishTime.ToLocalTime()});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   SequenceNumber={0}", new object[] {message.NotificationData});
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} Subscription.Republish", new object[0]);
                    TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                }

                // update sequence numbers.
                CheckSequenceNumber(message.SequenceNumber, null);

                // process the notification.
                RaiseNotificationMessageReceivedEvent(message, true);
                // Handlers receive republish set to true, so they can tell retransmitted data from
                // live data.
                RaiseDataChangedEvent(message, true);
                RaiseNewEventsEvent(message, true);

                // all done.
                callbackData.OperationCompleted();
            }
            catch (Exception e)
            {
                // Any failure, including a server error from the session's EndRepublish, is stored
                // on the context.
                callbackData.Fault(e);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnRepublishComplete");
            }
            }
        }
        
        /// <summary>
        /// Processes a notification message received from by the session.
        /// </summary>
        /// <param name="availableSequenceNumbers">The next message that is available.</param>
        /// <param name="moreNotifications">Indicates that there are more messages that can be immediately retrieved.</param>
        /// <param name="notificationMessage">The notification message.</param>
        internal void PublishReceived(
            List<uint> availableSequenceNumbers,
            bool moreNotifications, 
            NotificationMessage notificationMessage)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.PublishReceived");
            }
            // Counters and the last-publish tick are updated first, so keep-alives also satisfy
            // the watchdog.
            try
            {
                // update sequence numbers.
                CheckSequenceNumber(notificationMessage.SequenceNumber, availableSequenceNumbers);

                // process the notification.
                if (!RaiseNotificationMessageReceivedEvent(notificationMessage, false))
                {
                    // Keep-alive messages carry no notification data and stop here after the
                    // NotificationMessageReceived handlers have run.
                    return;
                }

                RaiseDataChangedEvent(notificationMessage, false);
                RaiseNewEventsEvent(notificationMessage, false);
                // Status changes are handled last, after the data and events from the same message
                // were delivered.
                CheckStatusChangeNotification(notificationMessage);
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.PublishReceived");
            }	
            }
        }

        /// <summary>
        /// Get the acknowledgements for the subscription.
        /// </summary>
        /// <param name="acknowledgements">The acknowledgements.</param>
        internal void GetAcknowledgements(SubscriptionAcknowledgementCollection acknowledgements)
        {
            lock (m_lock)
            {
                // Each queued number is handed out once; clearing after the copy means a second
                // call adds nothing until new numbers are confirmed.
                if (m_confirmedSequenceNumbers != null)
                {
                    foreach (uint sequenceNumber in m_confirmedSequenceNumbers)
                    {
                        acknowledgements.Add(
                            new SubscriptionAcknowledgement()
                            {
                                SubscriptionId = this.SubscriptionId,
                                SequenceNumber = sequenceNumber
                            });
                    }

                    m_confirmedSequenceNumbers.Clear();
                }
            }
        }

        /// <summary>
        /// Updates the connection status for the subscription.
        /// </summary>
        /// <param name="newStatus">The new status.</param>
        /// <param name="error">The error that caused the status change.</param>
        internal void UpdateStatus(SubscriptionConnectionStatus newStatus, StatusCode error)
        {
            // Built inside the lock and raised after the lock is released.
            SubscriptionStatusChangedEventArgs callbackData = null;

            lock (m_lock)
            {
                // Status and state change together under the lock.
                SubscriptionConnectionStatus oldStatus = this.ConnectionStatus;
                this.ConnectionStatus = newStatus;

                // update the state.
                State oldState = m_state;

                // Created, Transferred and WarningKeepAliveLate all map to Created, Error maps to
                // Error and Deleted to Deleted; statuses without a case leave m_state as it was.
                switch (newStatus)
                {
                    case SubscriptionConnectionStatus.Created:
                    {
                        m_state = State.Created;
                        break;
                    }

                    case SubscriptionConnectionStatus.Transferred:
                    {
                        m_state = State.Created;
                        break;
                    }

                    case SubscriptionConnectionStatus.WarningKeepAliveLate:
                    {
                        m_state = State.Created;
                        break;
                    }

                    case SubscriptionConnectionStatus.Error:
                    {
                        m_state = State.Error;
                        break;
                    }

                    case SubscriptionConnectionStatus.Deleted:
                    {
                        m_state = State.Deleted;
                        break;
                    }
                }

                // check if the state changed and start/stop the watchdog timer.
                if (oldState != m_state)
                {
                    // Entering Error keeps the running timer; any other state change disposes it.
                    if (m_state != State.Error && m_watchdogTimer != null)
                    {
                        m_watchdogTimer.Dispose();
                        m_watchdogTimer = null;
                    }

                    if (m_state == State.Created)
                    {
                        // The watchdog measures from now, so a subscription that has just been
                        // created is not reported late on the first cycle.
                        m_lastPublishReceived = Utils.GetTickCount();
                        // Due time and period are CurrentMaxKeepAliveTime truncated to int. Moving
                        // between Created, Transferred and WarningKeepAliveLate keeps the same
                        // state, so the timer is not restarted.
                        m_watchdogTimer = new Timer(OnWatchdogCycle, null, (int)CurrentMaxKeepAliveTime, (int)CurrentMaxKeepAliveTime);
                    }
                }

                // check if the connection status changed.
                if (oldStatus != newStatus)
                {
                    // The trace and the event happen only when the status value differs:
                    // WarningKeepAliveLate to Created raises StatusChanged, while Created to
                    // Created does not.
                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "Subscription.StatusChanged {", new object[0]);
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   OldStatus={0}", new object[] {oldStatus});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   NewStatus={0}", new object[] {newStatus});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   Error={0}", new object[] {error});
                        if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} Subscription.StatusChanged", new object[0]);
                        TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
                    }

                    // queue event for callback.
                    callbackData = new SubscriptionStatusChangedEventArgs(newStatus, oldStatus, error);
                }
            }

            // notify application of status change.
            if (callbackData != null && m_statusChanged != null)
            {
                try
                {
                    // Runs after this method has released the lock; any exception from a handler
                    // is traced and swallowed.
                    m_statusChanged(this, callbackData);
                }
                catch (Exception e)
                {
                    TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error reporting subscription status change.");
                }
            }
        }
        
        /// <summary>
        /// Called when the watchdog timer expires.
        /// </summary>
        private void OnWatchdogCycle(object state)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
            TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Subscription.OnWatchdogCycle");
            }
            try
            {
                // Placeholder value; it is overwritten with the saved tick inside the lock.
                long lastPublishReceived = Utils.GetTickCount();
                SubscriptionConnectionStatus status = SubscriptionConnectionStatus.Created;

                lock (m_lock)
                {
                    lastPublishReceived = m_lastPublishReceived;
                    status = this.ConnectionStatus;
                }

                // no need to check while recovering.
                if (status == SubscriptionConnectionStatus.Error)
                {
                    // The watchdog does not check while the status is Error.
                    return;
                }

                // check if the session has exceeded the keep alive interval.
                bool watchdogError = lastPublishReceived + (CurrentMaxKeepAliveTime * 1.5) < Utils.GetTickCount();
                
                // Example: CurrentMaxKeepAliveTime 5000 and a last publish at tick 100000 make the
                // check late once the tick count passes 107500.
                if (TraceBase<TraceClientModuleInfo>.IncludeData && TraceBase<TraceStackModuleInfo>.IncludeData)
                {
                    TraceBase<TraceStackModuleInfo>.Data("Subscription.Watchdog {{ LastPublishReceived={0:HH:mm:ss.fff} CurrentMaxKeepAliveTime={1} WatchdogError={2} }}", new object[] {lastPublishReceived, CurrentMaxKeepAliveTime, watchdogError});
                }

                // flag the subscription as unhealthy.
                if (watchdogError)
                {
                    // WarningKeepAliveLate keeps the state at Created, so the timer keeps running
                    // and can report recovery on a later cycle.
                    UpdateStatus(SubscriptionConnectionStatus.WarningKeepAliveLate, new StatusCode(StatusCodes.BadCommunicationError, "Subscription is not receiving publishes."));
                    // When publishes are on time, reporting Created raises StatusChanged only if
                    // the status was something else, such as WarningKeepAliveLate.
                    return;
                }

                // check if the subscription has recovered after an error.
                UpdateStatus(SubscriptionConnectionStatus.Created, StatusCodes.Good);
            }
            catch (Exception e)
            {
                // Errors inside the timer callback are traced and never thrown.
                TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected handling subscription watchdog timer.");                  
            }
            finally
            {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Subscription.OnWatchdogCycle");
            }
            }
        }
        
        /// <summary>
        /// Raises the notification message received event.
        /// </summary>
        private bool RaiseNotificationMessageReceivedEvent(NotificationMessage message, bool republish)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeData)
            {
            TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "NotificationMessage {", new object[0]);
            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   SequenceNumber={0}", new object[] {message.SequenceNumber});
            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   PublishTime={0:HH:mm:ss.fff}", new object[] {message.PublishTime.ToLocalTime()});

            if (message.NotificationData != null)
            {
                foreach (ExtensionObject extension in message.NotificationData)
                {
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   NotificationData={0}", new object[] {extension});
                }
            }

            if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} NotificationMessage", new object[0]);
            TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
            }
            
            // Handlers may set Confirmed on these arguments to have the sequence number
            // acknowledged.
            NotificationMessageReceivedEventArgs callbackData = new NotificationMessageReceivedEventArgs(message, republish);
            
            // Copied to a local so that a concurrent remove cannot null the field between the
            // check and the call.
            NotificationMessageReceivedEventHandler callback = m_notificationMessageReceived;
            
            if (callback != null)
            {
                try
                {
                    callback(this, callbackData);
                }
                catch (Exception e)
                {
                    TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error raising NotificationMessageReceived event.");
                }
            }

            // skip keep alive messages.
            if (message.NotificationData == null || message.NotificationData.Count == 0)
            {
                // Keep-alives report false and are never queued for acknowledgement, even when a
                // handler confirmed them.
                return false;
            }
            
            lock (m_lock)
            {
                // Only confirmed messages are queued, each sequence number once.
                if (callbackData.Confirmed)
                {
                    if (m_confirmedSequenceNumbers == null)
                    {
                        m_confirmedSequenceNumbers = new List<uint>();
                    }

                    if (!m_confirmedSequenceNumbers.Contains(message.SequenceNumber))
                    {
                        m_confirmedSequenceNumbers.Add(message.SequenceNumber);
                    }
                }

                // True tells PublishReceived to go on with data, events and status.
                return true;
            }
        }

        /// <summary>
        /// Raises the data change notifications.
        /// </summary>
        private void RaiseDataChangedEvent(NotificationMessage message, bool republish)
        {
            // parse the notifications.
            List<DataChange> changes = new List<DataChange>();

            lock (m_lock)
            {
                // Each extension is checked for a DataChangeNotification; other bodies are skipped
                // here and handled by the event and status passes.
                foreach (ExtensionObject extension in message.NotificationData)
                {
                    DataChangeNotification change = extension.Body as DataChangeNotification;
                    
                    if (change != null)
                    {
                        foreach (MonitoredItemNotification notification in change.MonitoredItems)
                        {
                            MonitoredItem monitoredItem = null;
    
                            // Notifications for handles not in the dictionary, such as deleted
                            // items, are dropped.
                            if (!m_monitoredItemsByClientHandle.TryGetValue(notification.ClientHandle, out monitoredItem))
                            {
                                continue;
                            }
    
                            DataMonitoredItem dataMonitoredItem = monitoredItem as DataMonitoredItem;

                            // A non-data item under the handle gets no cached value, and the
                            // DataChange built below holds null as its item.
                            if (dataMonitoredItem != null)
                            {
                                // update the cached value for the monitored item.
                                if (dataMonitoredItem.LastValue == null || notification.Value.SourceTimestamp == DateTime.MinValue || dataMonitoredItem.LastValue.SourceTimestamp < notification.Value.SourceTimestamp)
                                {
                                    // The cached value advances when none is cached, when the new
                                    // value has no source timestamp, or when it is newer. Example:
                                    // cached 10:00:05 and incoming 10:00:03 keep the cache, but
                                    // the older value is still reported in the event.
                                    dataMonitoredItem.LastValue = notification.Value;
                                }
                            }

                            // queue the change.
                            changes.Add(new DataChange() 
                            {
                                MonitoredItem = monitoredItem as DataMonitoredItem,
                                Value = notification.Value,
                                Republish = republish
                            });
                        }
                    }
                }
            }
            
            // The handler runs outside the lock, once per message, with all changes together.
            if (changes.Count > 0)
            {
                DataChangedEventHandler callback = m_dataChanged;
                
                if (callback != null)
                {
                    try
                    {
                        callback(this, new DataChangedEventArgs(changes));
                    }
                    catch (Exception e)
                    {
                        TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error raising data change event.");
                    }
                }
            }
        }

        /// <summary>
        /// Raises the new events notifications.
        /// </summary>
        private void RaiseNewEventsEvent(NotificationMessage message, bool republish)
        {
            // parse the notifications.
            List<NewEvent> events = new List<NewEvent>();

            lock (m_lock)
            {
                foreach (ExtensionObject extension in message.NotificationData)
                {
                    // Only EventNotificationList bodies are used here.
                    EventNotificationList eventNotification = extension.Body as EventNotificationList;

                    if (eventNotification != null)
                    {
                        foreach (EventFieldList fields in eventNotification.Events)
                        {
                            MonitoredItem monitoredItem = null;

                            // Unknown handles are skipped.
                            if (!m_monitoredItemsByClientHandle.TryGetValue(fields.ClientHandle, out monitoredItem))
                            {
                                continue;
                            }

                            // A data item under the handle yields a NewEvent whose item is null.
                            events.Add(new NewEvent()
                            {
                                MonitoredItem = monitoredItem as EventMonitoredItem,
                                Event = fields,
                                Republish = republish
                            });
                        }
                    }
                }
            }

            if (events.Count > 0)
            {
                NewEventsEventHandler callback = m_newEvents;

                if (callback != null)
                {
                    try
                    {
                        callback(this, new NewEventsEventArgs(events));
                    }
                    catch (Exception e)
                    {
                        TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error raising events event.");
                    }
                }
            }
        }

        /// <summary>
        /// Raised the Recreated event.
        /// </summary>
        private void RaiseRecreatedEvent(SubscriptionRecreatedEventArgs args)
        {
            // Copied to a local before the null check; handler exceptions are traced when error
            // tracing is on.
            SubscriptionRecreatedEventHandler callback = m_recreated;

            if (callback != null)
            {
                try
                {
                    callback(this, args);
                }
                catch (Exception e)
                {
                    if (TraceBase<TraceClientModuleInfo>.IncludeError)
                    {
                    TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error raising Recreated event");
                    }
                }
            }
        }

        /// <summary>
        /// Checks for a sequence number gap that would indicate missed messages.
        /// </summary>
        private void CheckSequenceNumber(uint sequenceNumber, List<uint> availableSequenceNumbers)
        {
            MissingSequenceNumberEventArgs args = null;
            uint lastSequenceNumber = 0;

            // The counters, the last-publish tick and the acknowledgement queue are updated
            // together under the lock.
            lock (m_lock)
            {
                // update status.
                m_lastPublishReceived = Utils.GetTickCount();
                
                // update last sequence number.
                if (m_lastNumberInSequence + 1 == sequenceNumber)
                {
                    // Advances only by exactly one. Example: with last at 10, message 11 makes it
                    // 11; if 13 arrives next, last stays 11 while largest becomes 13.
                    m_lastNumberInSequence = sequenceNumber;
                }

                // update max sequence number.
                if (m_largestSequenceNumber < sequenceNumber)
                {
                    // Tracks the largest number seen.
                    m_largestSequenceNumber = sequenceNumber; 
                }

                // save the available sequence numbers.
                if (availableSequenceNumbers != null)
                {
                    // Only live publishes pass a list; republishes pass null and skip the rest of
                    // this block.
                    m_availableSequenceNumbers = availableSequenceNumbers;

                    // look for missed messages that can be acknowledged.
                    for (int ii = 0; ii < m_availableSequenceNumbers.Count; ii++)
                    {
                        // Numbers strictly below the in-sequence counter are queued. Example: last
                        // 11 with {9, 10, 11, 12} queues 9 and 10.
                        if (m_lastNumberInSequence > m_availableSequenceNumbers[ii])
                        {
                            if (m_confirmedSequenceNumbers == null)
                            {
                                m_confirmedSequenceNumbers = new List<uint>();
                            }

                            if (!m_confirmedSequenceNumbers.Contains(m_availableSequenceNumbers[ii]))
                            {
                                m_confirmedSequenceNumbers.Add(m_availableSequenceNumbers[ii]);
                            }
                        }
                    }

                    // check for a gap.
                    if (m_largestSequenceNumber > m_lastNumberInSequence + 2)
                    {
                        // A gap counts only when largest exceeds last + 2: last 11 with largest 14
                        // qualifies, while largest 13 does not. The event is raised only in
                        // Created, but the largest number is remembered in either case.
                        if (m_state == State.Created)
                        {
                            args = new MissingSequenceNumberEventArgs(
                                sequenceNumber,
                                m_lastNumberInSequence,
                                m_largestSequenceNumber,
                                availableSequenceNumbers);
                        }

                        // remember what to align with after the recovery is complete.
                        lastSequenceNumber = m_largestSequenceNumber;
                    }
                }
            }

            // Tracing happens outside the lock.
            if (TraceBase<TraceClientModuleInfo>.IncludeData)
            {
                TraceBlock s = TraceBase<TraceClientModuleInfo>.StartDataBlock();
                if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "SequenceNumbers {", new object[0]);
                if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   SubscriptionId={0}", new object[] {m_subscriptionId});
                if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   CurrentSequenceNumber={0}", new object[] {sequenceNumber});
                if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   LastNumberInSequence={0}", new object[] {m_lastNumberInSequence});
                if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   LargestSequenceNumber={0}", new object[] {m_largestSequenceNumber});
                if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "   AvailableSequenceNumbers={0}", new object[] {new Variant(availableSequenceNumbers)});
                if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(s, "} SequenceNumbers", new object[0]);
                TraceBase<TraceClientModuleInfo>.EndDataBlock(s);
            }

            // raise notification event.
            if (args != null)
            {
                // A local copy of the handler, run outside the lock.
                MissingSequenceNumberEventHandler callback = m_missingSequenceNumber;

                if (callback != null)
                {
                    try
                    {
                        callback(this, args);

                        // Reset moves the in-sequence counter up to the largest number seen at
                        // detection and never back. Example: last 11 and largest 14 give 14, so
                        // later acknowledgements and Reactivate start from there.
                        if (args.Reset)
                        {
                            lock (m_lock)
                            {
                                if (m_lastNumberInSequence < lastSequenceNumber)
                                {
                                    m_lastNumberInSequence = lastSequenceNumber;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Handler errors are traced, and the counters are left as they were.
                        TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error raising RepublishError event.");
                    }
                }
            }
        }

        /// <summary>
        /// Checks a status change notification.
        /// </summary>
        private void CheckStatusChangeNotification(NotificationMessage message)
        {
            lock (m_lock)
            {
                foreach (ExtensionObject extension in message.NotificationData)
                {
                    StatusChangeNotification statusChangeNotification = extension.Body as StatusChangeNotification;

                    if (statusChangeNotification != null)
                    {
                        // Either code sets the status to Deleted; all other codes change nothing.
                        switch (statusChangeNotification.Status.Code)
                        {
                            // the subscription has timed out or was transferred to another session.
                            case StatusCodes.GoodSubscriptionTransferred:
                            case StatusCodes.BadTimeout:
                            {
                                // UpdateStatus takes m_lock again. Monitor locks are reentrant, so
                                // this works, but on this path StatusChanged handlers run while
                                // the lock is still held.
                                UpdateStatus(SubscriptionConnectionStatus.Deleted, statusChangeNotification.Status);
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Helper Methods
        /// <summary>
        /// Checks if the instance is in the specifed state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <exception cref="System.InvalidOperationException">If the instance is not in the state.</exception>
        private void CheckInState(State state)
        { 
            // The message names the current state, not the expected one.
            if (m_state != state)
            {
                throw new System.InvalidOperationException("The operation is not available because the subscription is in the '" + m_state + "' state.");
            }
        }
        
        /// <summary>
        /// Checks if the instance is not in the specifed state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <exception cref="System.InvalidOperationException">If the instance is in the state.</exception>
        private void CheckNotInState(State state)
        { 
            // Throws when the states match.
            if (m_state == state)
            {
                throw new System.InvalidOperationException("The operation is not available because the subscription is in the '" + m_state + "' state.");
            }
        }

        /// <summary>
        /// Puts the items back into the lookup table and rebuilds the item array.
        /// </summary>
        private void RestoreMonitoredItems(IList<MonitoredItem> monitoredItems)
        {
            lock (m_lock)
            {
                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                    // Indexer assignment overwrites any entry with the same handle.
                    m_monitoredItemsByClientHandle[monitoredItem.ClientHandle] = monitoredItem;
                }

                // The array is rebuilt from the dictionary so it lists the restored items.
                m_monitoredItems = new List<MonitoredItem>(m_monitoredItemsByClientHandle.Values).ToArray();
            }
        }
        #endregion
    }
}
