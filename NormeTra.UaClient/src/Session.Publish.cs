/*
 * Runs the client side of the publish cycle and the batched creation of monitored items, all in
 * one partial class. BeginPublish sends Publish requests and records each one in
 * m_publishRequests. OnPublishComplete takes each reply off that table and queues it. A single
 * thread-pool worker, OnProcessPublishQueue, drains the queue and hands each reply to its
 * subscription. Under m_lock, StartPublishing and SendPublishRequestRequired hold the number of
 * outstanding requests near a set point and a learned maximum. A BadTooManyPublishRequests fault
 * lowers that maximum through m_maxPublishDecrement. Monitored items are created through one async
 * result that sends one batch of requests at a time.
 */
using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaClient {
  public partial class Session : System.IDisposable, NormeTra.UaBase.IMapperContext {
    /// <summary>
    /// Completion callback for SetPublishingMode. It ends the call on the session captured at send
    /// time and fails the operation with BadOperationAbandoned if that session is no longer the
    /// current m_session.
    /// </summary>
    private void OnSetPublishingModeComplete(System.IAsyncResult result)
    {
      if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
      {
        TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnSetPublishingModeComplete(SessionId={0})", new object[] { m_sessionId });
      }

      SetPublishingModeAsyncResult asyncResult = (SetPublishingModeAsyncResult)result.AsyncState;

      try
      {
        StatusCodeCollection results;
        DiagnosticInfoCollection diagnosticInfos;

        ResponseHeader responseHeader = asyncResult.Session.EndSetPublishingMode(result, out results, out diagnosticInfos);

        if (!Object.ReferenceEquals(asyncResult.Session, m_session))
        {
          asyncResult.Fault(StatusCodes.BadOperationAbandoned);
          return;
        }

        // Bad codes are rebuilt with their index, so each one carries its own diagnostic info and
        // string table entry.
        for (int ii = 0; ii < results.Count; ii++)
        {
          if (StatusCode.IsBad(results[ii]))
          {
            results[ii] = new StatusCode(results[ii], ii, diagnosticInfos, responseHeader.StringTable);
          }
        }

        asyncResult.Results = results;
        asyncResult.OperationCompleted();
      }
      catch (Exception e)
      {
        asyncResult.Fault(e);
      }
      finally
      {
        if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
        {
          TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnSetPublishingModeComplete", new object[0]);
        }
      }
    }

    /// <summary>
    /// Brings the number of outstanding Publish requests up to a target and sends the missing ones.
    /// All counters are adjusted under m_lock, and BeginPublish is called only after the lock is
    /// released.
    /// </summary>
    internal void StartPublishing()
    {
      int requiredCount = DefaultPublishCount();
      int currentCount;

      lock (m_lock)
      {
        // Applies any drop queued by BadTooManyPublishRequests. For example, with the maximum at
        // 100, a set point of 8 and a decrement of 2, the maximum becomes 6 and the set point 6.
        if (m_maxPublishDecrement > 0)
        {
          if (m_maxPublishCount == 100)
          {
            m_maxPublishCount = m_setPointPublishCount;
          }

          m_maxPublishCount -= m_maxPublishDecrement;
          m_maxPublishDecrement = 0;
          m_setPointPublishCount = m_maxPublishCount;
        }

        // The maximum rises by one per call, and the target is capped at it. With 3 subscriptions
        // and no pipeline depth the target is 6, so a maximum of 4 becomes 5 and only 5 requests
        // are aimed for.
        if (requiredCount > m_maxPublishCount)
        {
          m_maxPublishCount++;
          requiredCount = m_maxPublishCount;
        }

        // When no request is outstanding, the set point is reset, so every request up to the
        // target is sent again.
        if (PublishRequestCount == 0)
        {
          m_setPointPublishCount = 0;
        }

        currentCount = m_setPointPublishCount;

        if (requiredCount > m_setPointPublishCount)
        {
          m_setPointPublishCount = requiredCount;
        }
      }

      // Sends only the difference between the target and the old set point. For example, a set
      // point of 2 and a target of 5 gives 3 calls.
      for (int ii = currentCount; ii < requiredCount; ii++)
      {
        BeginPublish();
      }
    }

    /// <summary>
    /// Target count of outstanding Publish requests. It is the subscription count plus
    /// PublishPipelineDepth when that is positive, otherwise min(2n, n+10): 3 subscriptions give 6,
    /// 20 give 30, and 0 give 0.
    /// </summary>
    internal int DefaultPublishCount()
    {
      int count = m_subscriptions.Count;

      if (PublishPipelineDepth > 0)
      {
        count += (int)PublishPipelineDepth;
      }
      else
      {
        count = Math.Min(count * 2, count + 10);
      }

      return count;
    }

    /// <summary>
    /// Sends one Publish request carrying the pending acknowledgements and returns its async
    /// result. It throws if the session is not connected or m_session is null.
    /// </summary>
    internal System.IAsyncResult BeginPublish()
    {
      if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
      {
        TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginPublish(SessionId={0})", new object[] { m_sessionId });
      }

      try
      {
        CheckSessionState(State.Connected);

        RequestHeader requestHeader = GetRequestHeader(DefaultRequestSettings);
        // A PublishTimeout of zero or less falls back to the secure channel timeout for both the
        // hint and the async result timeout.
        requestHeader.TimeoutHint = (uint)((PublishTimeout <= 0) ? SecureChannelTimeout : PublishTimeout);

        PublishAsyncResult asyncResult = new PublishAsyncResult(null, null, (int)requestHeader.TimeoutHint)
        {
          Session = m_session,
          RequestId = requestHeader.RequestHandle,
          RequestSettings = DefaultRequestSettings,
          Acknowledgements = GetAcknowledgements()
        };

        if (asyncResult.Session == null)
        {
          throw new StatusException((StatusCode)StatusCodes.BadSessionClosed);
        }

        // The request is registered under its request handle before it is sent. This lets
        // OnPublishComplete remove it, and lets SendPublishRequestRequired count it as
        // outstanding.
        lock (m_lock)
        {
          m_publishRequests[asyncResult.RequestId] = asyncResult;
        }

        asyncResult.Session.BeginPublish(requestHeader, asyncResult.Acknowledgements, new AsyncCallback(OnPublishComplete), asyncResult);

        return asyncResult;
      }
      finally
      {
        if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
        {
          TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginPublish", new object[0]);
        }
      }
    }

    /// <summary>
    /// Collects each subscription's pending acknowledgements into one new collection, holding
    /// m_lock so the subscription set cannot change during the walk.
    /// </summary>
    private NormeTra.UaBase.SubscriptionAcknowledgementCollection GetAcknowledgements()
    {
      SubscriptionAcknowledgementCollection acknowledgements = new SubscriptionAcknowledgementCollection();

      lock (m_lock)
      {
        foreach (Subscription subscription in m_subscriptions.Values)
        {
          subscription.GetAcknowledgements(acknowledgements);
        }
      }

      return acknowledgements;
    }

    /// <summary>
    /// Completion callback for Publish. A reply for a known subscription is queued for the worker,
    /// which later decides about a replacement request. The fault paths decide through sendPublish
    /// whether a replacement is sent directly from the finally block.
    /// </summary>
    private void OnPublishComplete(System.IAsyncResult result)
    {
      if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
      {
        TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnPublishComplete(SessionId={0})", new object[] { m_sessionId });
      }

      PublishAsyncResult asyncResult = (PublishAsyncResult)result.AsyncState;
      bool sendPublish = true;

      try
      {
        lock (m_lock)
        {
          // The request is removed before EndPublish, so it stops counting as outstanding even
          // when EndPublish throws.
          m_publishRequests.Remove(asyncResult.RequestId);
        }

        uint subscriptionId;
        UInt32Collection availableSequenceNumbers;
        bool moreNotifications;
        NotificationMessage notificationMessage;
        StatusCodeCollection results;
        DiagnosticInfoCollection diagnosticInfos;

        ResponseHeader responseHeader = asyncResult.Session.EndPublish(
          result,
          out subscriptionId,
          out availableSequenceNumbers,
          out moreNotifications,
          out notificationMessage,
          out results,
          out diagnosticInfos);

        // A reply from a replaced session is abandoned. Because this return leaves sendPublish
        // true, the finally block may still send a new request on the current session.
        if (!Object.ReferenceEquals(asyncResult.Session, m_session))
        {
          asyncResult.Fault(StatusCodes.BadOperationAbandoned);
          return;
        }

        Subscription subscription = null;

        lock (m_lock)
        {
          for (int ii = 0; ii < results.Count; ii++)
          {
            if (StatusCode.IsBad(results[ii]))
            {
              results[ii] = new StatusCode(results[ii], ii, diagnosticInfos, responseHeader.StringTable);
            }
          }

          // If the subscription id is unknown, the reply is dropped and sendPublish stays true, so
          // a replacement request is still considered.
          if (!m_subscriptions.TryGetValue(subscriptionId, out subscription))
          {
            TraceBase<TraceClientModuleInfo>.Info("SendPublish=True due to missing Subcription ('{0}') - Server out of synch with Client (may be temporary).", new object[] { subscriptionId });
            return;
          }
        }

        // SendPublish is captured as true here, which hands the replacement request to the worker
        // after PublishReceived has run.
        QueuePublishReponse response = new QueuePublishReponse()
        {
          Subscription = subscription,
          AvailableSequenceNumbers = availableSequenceNumbers,
          MoreNotifications = moreNotifications,
          NotificationMessage = notificationMessage,
          SendPublish = sendPublish
        };

        lock (m_lock)
        {
          m_publishQueue.Enqueue(response);

          // Checking and setting m_publishThreadActive under the same lock keeps at most one queue
          // worker scheduled at a time.
          if (!m_publishThreadActive && m_publishQueue.Count > 0)
          {
            m_threadPool.Queue(this, new ThreadPoolEventHandler(OnProcessPublishQueue));
            m_publishThreadActive = true;
          }
        }

        // Only reached after queueing, so the finally block does not send a second replacement for
        // the same reply.
        sendPublish = false;
      }
      catch (ObjectDisposedException)
      {
        sendPublish = false;
        TraceBase<TraceClientModuleInfo>.Info("SendPublish=False due to ObjectDisposedException", new object[0]);
      }
      catch (StatusException e)
      {
        // These session and channel shutdown codes stop the publish loop for this request.
        switch (e.StatusCode.CodeBits)
        {
          case StatusCodes.BadShutdown:
          case StatusCodes.BadSecureChannelIdInvalid:
          case StatusCodes.BadSessionIdInvalid:
          case StatusCodes.BadSessionClosed:
          case StatusCodes.BadSecureChannelClosed:
          {
            sendPublish = false;
            TraceBase<TraceClientModuleInfo>.Info("SendPublish=False due to known error ('{0}')", new object[] { e.StatusCode });
            break;
          }

          // The server refused the extra request. Sending stops here, and the next StartPublishing
          // lowers the maximum by one for each refusal counted.
          case StatusCodes.BadTooManyPublishRequests:
          {
            sendPublish = false;
            TraceBase<TraceClientModuleInfo>.Info("SendPublish=False due to known error ('{0}')", new object[] { e.StatusCode });

            lock (m_lock)
            {
              m_maxPublishDecrement++;
            }

            break;
          }

          // Takes a snapshot of the subscriptions under the lock and then calls Recreate outside
          // it on those whose status is Error. Publishing continues only if at least one was
          // recreated.
          case StatusCodes.BadNoSubscription:
          {
            List<Subscription> subscriptions = new List<Subscription>();

            lock (m_lock)
            {
              if (m_subscriptions.Count > 0)
              {
                subscriptions = new List<Subscription>(m_subscriptions.Values);
              }
            }

            bool recreated = false;

            foreach (Subscription subscription in subscriptions)
            {
              if (subscription.ConnectionStatus == SubscriptionConnectionStatus.Error)
              {
                subscription.Recreate((RequestSettings)null);
                recreated = true;
              }
            }

            if (!recreated)
            {
              sendPublish = false;
              TraceBase<TraceClientModuleInfo>.Info("SendPublish=False due to known error ('{0}')", new object[] { e.StatusCode });
              break;
            }

            TraceBase<TraceClientModuleInfo>.Info("Recreated subscriptions that timed out.", new object[0]);
            break;
          }

          // Any other status code leaves sendPublish true, so publishing continues.
          default:
          {
            TraceBase<TraceClientModuleInfo>.Info("SendPublish=True due to unknown error ('{0}')", new object[] { e.StatusCode });
            break;
          }
        }
      }
      catch (Exception e)
      {
        // An unexpected exception also leaves sendPublish true.
        TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error for EndPublish.", new object[0]);
      }
      finally
      {
        // Even when sending is wanted, a new request goes out only while the outstanding count is
        // below the target. A failure to send is logged and not rethrown.
        if (sendPublish)
        {
          sendPublish = SendPublishRequestRequired();
        }

        if (sendPublish)
        {
          try
          {
            BeginPublish();
          }
          catch (Exception e)
          {
            TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error sending BeginPublish.", new object[0]);
          }
        }

        if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
        {
          TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.OnPublishComplete", new object[0]);
        }
      }
    }

    /// <summary>
    /// Thread-pool worker that delivers queued replies in order until the queue is empty. It holds
    /// m_lock only while dequeuing, so PublishReceived runs outside the lock.
    /// </summary>
    private void OnProcessPublishQueue(object data, NormeTra.UaBase.StatusCode error)
    {
      try
      {
        // A bad error from the thread pool means the worker did not start. The flag is cleared so
        // the next enqueue can schedule it again.
        if (error.IsBad())
        {
          lock (m_lock)
          {
            m_publishThreadActive = false;
          }

          return;
        }

        while (true)
        {
          QueuePublishReponse response = null;

          lock (m_lock)
          {
            // The flag is cleared in the same lock as the empty check. A reply queued right after
            // that sees the flag cleared and schedules a new worker.
            if (m_publishQueue.Count == 0)
            {
              m_publishThreadActive = false;
              break;
            }

            response = m_publishQueue.Dequeue();
          }

          try
          {
            response.Subscription.PublishReceived(response.AvailableSequenceNumbers, response.MoreNotifications, response.NotificationMessage);
          }
          catch (Exception e)
          {
            // A failure in one subscription is only logged, and the loop moves on to the next
            // reply.
            TraceBase<TraceClientModuleInfo>.Warning(e, "Unexpected error calling PublishReceived on Subscription {0}.", new object[] { response.Subscription.SubscriptionId });
          }
          finally
          {
            // Sends the replacement request for a reply that arrived normally, subject to the same
            // outstanding-count limit.
            if (response.SendPublish && SendPublishRequestRequired())
            {
              BeginPublish();
            }
          }
        }
      }
      catch (Exception e)
      {
        // If the loop breaks out with an exception, for example from BeginPublish, the worker
        // reschedules itself. It does so only when replies remain and the session is neither
        // disconnected nor disposed.
        lock (m_lock)
        {
          m_publishThreadActive = m_publishQueue.Count > 0 && m_state != State.Disconnected && m_state != State.Disposed;

          if (m_publishThreadActive)
          {
            m_threadPool.Queue(this, new ThreadPoolEventHandler(OnProcessPublishQueue));
          }
        }

        TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error sending ProcessPublishQueue.", new object[0]);
      }
    }

    /// <summary>
    /// Returns false when the outstanding requests already reach DefaultPublishCount, and lowers
    /// the set point by one so StartPublishing can send again later. For example, 2 subscriptions
    /// with 4 outstanding gives false.
    /// </summary>
    private bool SendPublishRequestRequired()
    {
      lock (m_lock)
      {
        int maxPublishCount = DefaultPublishCount();

        if (m_publishRequests.Count >= maxPublishCount)
        {
          m_setPointPublishCount--;
          TraceBase<TraceClientModuleInfo>.Info("SendPublish=False because there are too many requests outstanding. MaxPublishCount={0}, RequestCount={1}", new object[] { maxPublishCount, m_publishRequests.Count });
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Completion callback for deleting a subscription. Any failure from EndDeleteSubscription is
    /// only logged.
    /// </summary>
    private void OnDeleteExtraSubscription(System.IAsyncResult result)
    {
      if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
      {
        TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnDeleteExtraSubscription", new object[0]);
      }

      try
      {
        EndDeleteSubscription(result);
      }
      catch (Exception e)
      {
        TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error deleting extra subscription.", new object[0]);
      }
      finally
      {
        if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
        {
          TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnDeleteExtraSubscription", new object[0]);
        }
      }
    }

    /// <summary>
    /// Builds one create request per monitored item, in the same order as monitoredItems, then
    /// sends the first batch. EndCreateMonitoredItems matches results back to items by that index.
    /// </summary>
    internal System.IAsyncResult BeginCreateMonitoredItems(NormeTra.UaClient.Subscription subscription, System.Collections.Generic.IList<NormeTra.UaClient.MonitoredItem> monitoredItems, NormeTra.UaBase.TimestampsToReturn timestampsToReturn, NormeTra.UaClient.RequestSettings settings, System.AsyncCallback callback, object userData)
    {
      if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
      {
        TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginCreateMonitoredItems(Count={0}, SessionId={1})", new object[] { monitoredItems.Count, m_sessionId });
      }

      try
      {
        CheckSessionState(State.Connected);

        RequestHeader requestHeader = GetRequestHeader(settings);

        CreateMonitoredItemsAsyncResult asyncResult = new CreateMonitoredItemsAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
        {
          Session = m_session,
          RequestSettings = (settings == null) ? DefaultRequestSettings : settings,
          Subscription = subscription,
          MonitoredItems = monitoredItems,
          TimestampsToReturn = timestampsToReturn,
          CreateRequests = new MonitoredItemCreateRequestCollection(),
          CurrentCreateRequests = new MonitoredItemCreateRequestCollection(),
          Results = new List<MonitoredItemCreateResult>()
        };

        foreach (MonitoredItem monitoredItem in monitoredItems)
        {
          MonitoredItemCreateRequest request = new MonitoredItemCreateRequest()
          {
            MonitoringMode = monitoredItem.MonitoringMode,
            ItemToMonitor = new ReadValueId()
            {
              NodeId = monitoredItem.NodeId,
              AttributeId = monitoredItem.AttributeId
            },
            RequestedParameters = new MonitoringParameters()
            {
              ClientHandle = monitoredItem.ClientHandle,
              DiscardOldest = monitoredItem.DiscardOldest,
              QueueSize = monitoredItem.QueueSize,
              SamplingInterval = monitoredItem.SamplingInterval
            }
          };

          DataMonitoredItem dataItem = monitoredItem as DataMonitoredItem;

          if (dataItem != null)
          {
            request.ItemToMonitor.IndexRange = dataItem.IndexRange;
            request.ItemToMonitor.DataEncoding = dataItem.DataEncoding;

            // A DataChangeFilter is attached only when the deadband or trigger differs from None
            // and StatusValue. Otherwise the request carries no filter.
            if (dataItem.DeadbandType != DeadbandType.None || dataItem.DataChangeTrigger != DataChangeTrigger.StatusValue)
            {
              request.RequestedParameters.Filter = new ExtensionObject(new DataChangeFilter()
              {
                DeadbandType = (uint)dataItem.DeadbandType,
                DeadbandValue = dataItem.Deadband,
                Trigger = dataItem.DataChangeTrigger
              });
            }
          }

          EventMonitoredItem eventItem = monitoredItem as EventMonitoredItem;

          // For event items, the select and where clauses are copied into a new EventFilter.
          if (eventItem != null)
          {
            EventFilter filter = new EventFilter();
            filter.SelectClauses.AddRange(eventItem.Filter.SelectClauses);
            filter.WhereClause.Elements.AddRange(eventItem.Filter.WhereClauses);
            request.RequestedParameters.Filter = new ExtensionObject(filter);
          }

          asyncResult.CreateRequests.Add(request);
        }

        BeginCreateMonitoredItems(asyncResult);

        return asyncResult;
      }
      finally
      {
        if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
        {
          TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginCreateMonitoredItems", new object[0]);
        }
      }
    }

    /// <summary>
    /// Waits for every batch to finish, then applies each result to the item at the same index and
    /// returns the status codes in that order.
    /// </summary>
    internal System.Collections.Generic.List<NormeTra.UaBase.StatusCode> EndCreateMonitoredItems(System.IAsyncResult result)
    {
      if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
      {
        TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndCreateMonitoredItems(SessionId={0})", new object[] { m_sessionId });
      }

      try
      {
        AsyncResultBase.WaitForComplete(result);

        CreateMonitoredItemsAsyncResult asyncResult = (CreateMonitoredItemsAsyncResult)result;
        List<StatusCode> results = new List<StatusCode>();

        for (int ii = 0; ii < asyncResult.Results.Count; ii++)
        {
          MonitoredItem monitoredItem = asyncResult.MonitoredItems[ii];
          MonitoredItemCreateResult createResult = asyncResult.Results[ii];

          // On success, the server handle and the revised sampling interval and queue size come
          // from the server. DiscardOldest, mode, deadband and trigger are copied from the
          // requested values.
          if (StatusCode.IsGood(createResult.StatusCode))
          {
            monitoredItem.ServerHandle = createResult.MonitoredItemId;
            monitoredItem.CurrentSamplingInterval = createResult.RevisedSamplingInterval;
            monitoredItem.CurrentQueueSize = createResult.RevisedQueueSize;
            monitoredItem.CurrentDiscardOldest = monitoredItem.DiscardOldest;
            monitoredItem.CurrentMonitoringMode = monitoredItem.MonitoringMode;

            DataMonitoredItem dataItem = monitoredItem as DataMonitoredItem;

            if (dataItem != null)
            {
              dataItem.CurrentDeadbandType = dataItem.DeadbandType;
              dataItem.CurrentDeadband = dataItem.Deadband;
              dataItem.CurrentDataChangeTrigger = dataItem.DataChangeTrigger;
            }
          }

          // LastError and LastFilterError are set for every item, whether or not its result is
          // good.
          monitoredItem.LastError = createResult.StatusCode;
          monitoredItem.LastFilterError = ExtensionObject.GetObject<MonitoringFilterResult>(createResult.FilterResult);
          results.Add(createResult.StatusCode);
        }

        return results;
      }
      finally
      {
        if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
        {
          TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndCreateMonitoredItems", new object[0]);
        }
      }
    }

    /// <summary>
    /// Sends the next batch, starting at CurrentIndex. The batch collection is cleared and reused
    /// each time.
    /// </summary>
    private void BeginCreateMonitoredItems(Session.CreateMonitoredItemsAsyncResult ar)
    {
      if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
      {
        TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginCreateMonitoredItems(SessionId={0})", new object[] { m_sessionId });
      }

      try
      {
        ar.CurrentCreateRequests.Clear();

        for (int ii = ar.CurrentIndex; ii < ar.CreateRequests.Count; ii++)
        {
          // A MaxOperationsPerRequest of 0 means no limit. With 250 requests and a limit of 100,
          // the batches are 0–99, 100–199 and 200–249.
          if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentCreateRequests.Count)
          {
            break;
          }

          ar.CurrentCreateRequests.Add(ar.CreateRequests[ii]);
          ar.CurrentIndex++;
        }

        RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

        if (TraceBase<TraceClientModuleInfo>.IncludeData)
        {
          TraceBase<TraceClientModuleInfo>.Data(
            "-- Create {0} monitored items [{1} - {2}]",
            new object[] { ar.CurrentCreateRequests.Count, ar.CurrentIndex - ar.CurrentCreateRequests.Count, ar.CurrentIndex - 1 });
        }

        ar.Session.BeginCreateMonitoredItems(
          requestHeader,
          ar.Subscription.SubscriptionId,
          ar.TimestampsToReturn,
          ar.CurrentCreateRequests,
          new AsyncCallback(OnCreateMonitoredItemsComplete),
          ar);
      }
      finally
      {
        if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
        {
          TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginCreateMonitoredItems", new object[0]);
        }
      }
    }

    /// <summary>
    /// Completion callback for one batch. It adds the batch's results to asyncResult.Results and
    /// either completes the operation or sends the next batch.
    /// </summary>
    private void OnCreateMonitoredItemsComplete(System.IAsyncResult result)
    {
      if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
      {
        TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnCreateMonitoredItemsComplete(SessionId={0})", new object[] { m_sessionId });
      }

      CreateMonitoredItemsAsyncResult asyncResult = (CreateMonitoredItemsAsyncResult)result.AsyncState;

      try
      {
        MonitoredItemCreateResultCollection results;
        DiagnosticInfoCollection diagnosticInfos;

        ResponseHeader responseHeader = asyncResult.Session.EndCreateMonitoredItems(result, out results, out diagnosticInfos);

        if (!Object.ReferenceEquals(asyncResult.Session, m_session))
        {
          asyncResult.Fault(StatusCodes.BadOperationAbandoned);
          return;
        }

        for (int ii = 0; ii < results.Count; ii++)
        {
          // Any code other than Good, including uncertain ones, gets diagnostics. Results.Count is
          // read before the append, so it is the absolute index of this item across all batches.
          if (results[ii].StatusCode != StatusCodes.Good)
          {
            results[ii].StatusCode = new StatusCode(results[ii].StatusCode, ii, diagnosticInfos, responseHeader.StringTable);
            UpdateFilterResult(asyncResult.MonitoredItems[asyncResult.Results.Count], results[ii].FilterResult, diagnosticInfos, responseHeader.StringTable);
          }

          asyncResult.Results.Add(results[ii]);
        }

        // The operation completes once the results cover every create request. Otherwise the next
        // batch is sent from this callback.
        if (asyncResult.Results.Count >= asyncResult.CreateRequests.Count)
        {
          asyncResult.OperationCompleted();
          return;
        }

        BeginCreateMonitoredItems(asyncResult);
      }
      catch (Exception e)
      {
        asyncResult.Fault(e);
      }
      finally
      {
        if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
        {
          TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnCreateMonitoredItemsComplete", new object[0]);
        }
      }
    }
  }
}
