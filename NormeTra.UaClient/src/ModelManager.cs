namespace NormeTra.UaClient
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NormeTra.UaBase;
    #endregion

    #region ModelManager Class
    /// <summary>
    /// Provides access to a complex type* in the server's address space. 
    /// </summary>
    public class ModelManager : SessionMethodHelper
    {
        #region Public Methods
        /// <summary>
        /// Creates a new instance using an application configuration for a temporary connection.
        /// </summary>
        /// <param name="application">The application instance that creates a session when the application starts.</param>
        public ModelManager(ApplicationInstance application) : base(application) { }

        /// <summary>
        /// Creates a new instance using an existing connection.
        /// </summary>
        /// <param name="session">The existing session.</param>
        public ModelManager(Session session) : base(session) { }

        /// <summary>
        /// Creates a new instance using an existing subscription.
        /// </summary>
        /// <param name="subscription">The existing subscription.</param>
        public ModelManager(Subscription subscription) : base(subscription?.Session)
        {
            m_subscription = subscription;

            if (subscription != null)
            {
                subscription.DataChanged += Subscription_DataChanged;
            }
        }
        #endregion

        #region Read Support
        /// <summary>
        /// Reads an instance of a complex type* and converts it to a model handle.
        /// </summary>
        /// <param name="rootId">The root NodeId of the type instance.</param>
        /// <param name="instanceOrHandle">The instance of the complex type or a handle for it.</param>
        /// <returns></returns>
        public ModelHandle Read(NodeId rootId, object instanceOrHandle)
        {
            // invoke asynchronous method.
            IAsyncResult result = BeginRead(rootId, instanceOrHandle, null, null);

            // return results.
            return EndRead(result);
        }

        /// <summary>
        /// Begins an asynchronous request to read the values of a complex type instance.
        /// </summary>
        /// <param name="rootId">The root NodeId of the instance.</param>
        /// <param name="instanceOrHandle">The instance of the complex type or a handle for it.</param>
        /// <param name="callback">Callback to invoke when the request completes.</param>
        /// <param name="callbackData">Arbitrary callback data.</param>
        public IAsyncResult BeginRead(
            NodeId rootId,
            object instanceOrHandle,
            AsyncCallback callback,
            object callbackData)
        {
            // check for null root id.
            if (NodeId.IsNull(rootId))
            {
                throw new ArgumentNullException(nameof(rootId));
            }

            // check for null instance.
            if (instanceOrHandle == null)
            {
                throw new ArgumentNullException(nameof(instanceOrHandle));
            }

            // create async result.
            var ar = new ReadAsyncState(callback, callbackData, DefaultTimeout)
            {
                Session = Session,
                RootId = rootId,
                InstanceOrHandle = instanceOrHandle
            };

            if (!IsConnected)
            {
                BeginConnect(OnReadConnectComplete, ar);
                // BeginConnect can replace the session. Capturing Session after the call records
                // the session this request was started on, so the completion callbacks can tell
                // whether a reconnect happened in between.
                ar.Session = Session;
                return ar;
            }

            // handle errors.
            try
            {
                // browse namespace for type information.
                BeginRead(ar);
            }
            catch (Exception exception)
            {
                // An exception thrown while starting the request is stored in the async result and
                // surfaces from EndRead, not from this call.
                ar.Fault(exception);
            }

            // return async result.
            return ar;
        }

        /// <summary>
        /// Completes the asynchronous request.
        /// </summary>
        /// <param name="result">The result of begin invoke.</param>
        public ModelHandle EndRead(IAsyncResult result)
        {
            // check for null result.
            if (!(result is ReadAsyncState ar))
            {
                // Any result not created by BeginRead is rejected with this exception, not only
                // null.
                throw new ArgumentNullException(nameof(result));
            }

            // wait for results.
            AsyncResultBase.WaitForComplete(ar);

            // return results.
            return ar.Handle;
        }

        private void OnReadConnectComplete(IAsyncResult result)
        {
            var ar = (ReadAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                ar.Session.EndConnect(result);
                // If another connect replaced the session while this one was completing, the work
                // is abandoned instead of being sent on a session the state does not belong to.
                if (ReferenceEquals(ar.Session, Session))
                {
                    BeginRead(ar);
                }
                else
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                }
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }

        /// <summary>
        /// Begins an asynchronous request to read the values of a complex type instance.
        /// </summary>
        /// <param name="ar">The asynchronous state.</param>
        private void BeginRead(ReadAsyncState ar)
        {
            // look up the type's namespace.
            if (ar.Handle == null)
            {
                ar.Handle = GetModelHandle(ar.Session, ar.InstanceOrHandle);
                bool unresolvedNodeIds = false;

                // LastResults is rebuilt with one Good entry per mapping, so later failures can be
                // written into it by mapping index.
                ar.Handle.LastResults.Clear();

                for (int ii = 0; ii < ar.Handle.Mappings.Count; ii++)
                {
                    ModelMapping mapping = ar.Handle.Mappings[ii];

                    ar.Handle.LastResults.Add(StatusCodes.Good);

                    // A mapping needs translating only when it is accessible and has no node id
                    // yet. Mappings with AccessLevel 0 are never sent to the server.
                    if (mapping.AccessLevel != 0 && NodeId.IsNull(mapping.NodeId))
                    {
                        unresolvedNodeIds = true;
                    }
                }

                // some of the information corresponds to nodes that need to be looked up.
                if (unresolvedNodeIds)
                {
                    // construct list of paths to translate.
                    ar.PathsToTranslate = GetBrowsePaths(ar.RootId, ar.Handle.Mappings, ar.Handle.LastResults);

                    // no valid paths - all nodes directly specified in mappings.
                    if (ar.PathsToTranslate.Count == 0)
                    {
                        // Every accessible mapping already has a node id, or none needs resolving,
                        // so no server call is made.
                        ar.OperationCompleted();
                        return;
                    }

                    // begin translating browse paths.
                    Session.BeginTranslateBrowsePath(ar.PathsToTranslate, DefaultRequestSettings, OnReadTranslateComplete, ar);
                    return;
                }
            }

            // get list of nodes to read.
            ar.ValuesToRead = GetReadValueIds(ar.RootId, ar.Handle.Mappings, ar.Handle.LastResults);

            // no nodes to read - all nodes associated with bad status codes.
            if (ar.ValuesToRead.Count == 0)
            {
                ar.OperationCompleted();
                return;
            }

            // begin read operation.
            Session.BeginRead(ar.ValuesToRead, 0, TimestampsToReturn.Neither, DefaultRequestSettings, OnReadReadComplete, ar);
        }

        /// <summary>
        /// Completes an asynchronous request to translate browse paths to node ids.
        /// </summary>
        private void OnReadTranslateComplete(IAsyncResult result)
        {
            var ar = (ReadAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                // complete operation.
                var paths = ar.Session.EndTranslateBrowsePath(result);

                // make sure we are still connected to the same session.
                if (!ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // check validity of results.
                if (paths == null || paths.Count < ar.PathsToTranslate.Count)
                {
                    ar.Fault(StatusCodes.BadUnknownResponse);
                    return;
                }

                // update node ids and build list of attributes to read.
                var valuesToRead = new List<ReadValueId>();

                for (int ii = 0; ii < paths.Count; ii++)
                {
                    // UserData holds the mapping's position. Mappings with no access are left out
                    // of the translate request, so the result index and the mapping index can
                    // differ. For example, with mappings [None, Read, Read], paths 0 and 1 map
                    // back to mappings 1 and 2.
                    int index = (int)ar.PathsToTranslate[ii].UserData;

                    ModelMapping mapping = ar.Handle.Mappings[index];

                    if (!SetNodeId(index, mapping, paths[ii], ar))
                    {
                        continue;
                    }

                    // check the access level.
                    if ((mapping.AccessLevel & AccessLevels.CurrentWrite) == 0)
                    {
                        ar.Handle.LastResults[index] = StatusCodes.BadNotWritable;
                        continue;
                    }

                    valuesToRead.Add(new ReadValueId()
                    {
                        NodeId = mapping.NodeId,
                        AttributeId = (mapping.AttributeId == 0) ? Attributes.Value : mapping.AttributeId,
                        UserData = index
                    });
                }

                // set list of values to read.
                ar.ValuesToRead = valuesToRead;

                if (ar.ValuesToRead.Count == 0)
                {
                    ar.OperationCompleted();
                    return;
                }

                // begin read operation.
                Session.BeginRead(ar.ValuesToRead, 0, TimestampsToReturn.Neither, DefaultRequestSettings, OnReadReadComplete, ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }

        /// <summary>
        /// Completes an asynchronous request to read the values of a complex type instance.
        /// </summary>
        private void OnReadReadComplete(IAsyncResult result)
        {
            var ar = (ReadAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                // read results.
                var values = ar.Session.EndRead(result);

                // make sure we are still connected to the same session.
                if (!ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // check validity of results.
                if (values == null || values.Count < ar.ValuesToRead.Count)
                {
                    ar.Fault(StatusCodes.BadUnknownResponse);
                    return;
                }

                for (int ii = 0; ii < values.Count; ii++)
                {
                    // ValuesToRead may skip mappings, so UserData is used to find the mapping each
                    // value belongs to.
                    int index = (int)ar.ValuesToRead[ii].UserData;

                    ModelMapping mapping = ar.Handle.Mappings[index];
                    // The mapper applies the value to the instance and records its status on the
                    // mapping. That status is then copied into the result slot for this mapping.
                    ModelMapper.SetValue(Session, mapping, values[ii]);
                    ar.Handle.LastResults[index] = mapping.StatusCode;
                }

                // operation complete.
                ar.OperationCompleted();
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }
        #endregion

        #region Write Support
        /// <summary>
        /// Writes the values of a complex type instance to the server.
        /// </summary>
        /// <param name="rootId">The root NodeId of the type instance.</param>
        /// <param name="instanceOrHandle">The instance of the complex type or a handle for it.</param>
        /// <returns></returns>
        public ModelHandle Write(NodeId rootId, object instanceOrHandle)
        {
            // invoke asynchronous method.
            IAsyncResult result = BeginWrite(rootId, instanceOrHandle, null, null);

            // return results.
            return EndWrite(result);
        }

        /// <summary>
        /// Begins an asynchronous request to write the values of a complex type instance.
        /// </summary>
        /// <param name="rootId">The root NodeId of the instance.</param>
        /// <param name="instanceOrHandle">The instance of the complex type or a handle for it.</param>
        /// <param name="callback">Callback to invoke when the request completes.</param>
        /// <param name="callbackData">Arbitrary callback data.</param>
        public IAsyncResult BeginWrite(
            NodeId rootId,
            object instanceOrHandle,
            AsyncCallback callback,
            object callbackData)
        {
            // check for null root id.
            if (NodeId.IsNull(rootId))
            {
                throw new ArgumentNullException(nameof(rootId));
            }

            // check for null instance.
            if (instanceOrHandle == null)
            {
                throw new ArgumentNullException(nameof(instanceOrHandle));
            }

            // create async result.
            var ar = new WriteAsyncState(callback, callbackData, DefaultTimeout)
            {
                Session = Session,
                RootId = rootId,
                InstanceOrHandle = instanceOrHandle
            };

            if (!IsConnected)
            {
                BeginConnect(OnWriteConnectComplete, ar);
                ar.Session = Session;
                return ar;
            }

            // handle errors.
            try
            {
                // browse namespace for type information.
                BeginWrite(ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }

            // return async result.
            return ar;
        }

        /// <summary>
        /// Completes the asynchronous request.
        /// </summary>
        /// <param name="result">The result of begin invoke.</param>
        public ModelHandle EndWrite(IAsyncResult result)
        {
            // check for null result.
            if (!(result is WriteAsyncState ar))
            {
                // Any result not created by BeginWrite is rejected with this exception, not only
                // null.
                throw new ArgumentNullException(nameof(result));
            }

            // wait for results.
            AsyncResultBase.WaitForComplete(ar);

            // return results.
            return ar.Handle;
        }

        private void OnWriteConnectComplete(IAsyncResult result)
        {
            var ar = (WriteAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                ar.Session.EndConnect(result);
                if (ReferenceEquals(ar.Session, Session))
                {
                    BeginWrite(ar);
                }
                else
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                }
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }

        /// <summary>
        /// Begins an asynchronous request to write the values of a complex type instance.
        /// </summary>
        /// <param name="ar">The asynchronous state.</param>
        private void BeginWrite(WriteAsyncState ar)
        {
            // look up the type's namespace.
            if (ar.Handle == null)
            {
                ar.Handle = GetModelHandle(ar.Session, ar.InstanceOrHandle);

                ar.Handle.LastResults.Clear();

                bool unresolvedNodeIds = false;

                for (int ii = 0; ii < ar.Handle.Mappings.Count; ii++)
                {
                    ModelMapping mapping = ar.Handle.Mappings[ii];

                    ar.Handle.LastResults.Add(StatusCodes.Good);

                    if (mapping.AccessLevel != 0 && NodeId.IsNull(mapping.NodeId))
                    {
                        unresolvedNodeIds = true;
                    }
                }

                // some of the information corresponds to nodes that need to be looked up.
                if (unresolvedNodeIds)
                {
                    // construct list of paths to translate.
                    ar.PathsToTranslate = GetBrowsePaths(ar.RootId, ar.Handle.Mappings, ar.Handle.LastResults);

                    // no valid paths - all nodes directly specified in mappings.
                    if (ar.PathsToTranslate.Count == 0)
                    {
                        ar.OperationCompleted();
                        return;
                    }

                    // begin translating browse paths.
                    Session.BeginTranslateBrowsePath(ar.PathsToTranslate, DefaultRequestSettings, OnWriteTranslateComplete, ar);
                    return;
                }
            }

            // get list of nodes to write.
            ar.ValuesToWrite = GetWriteValues(ar.RootId, ar.Handle.Mappings, ar.Handle.LastResults);

            // no nodes to read - all nodes associated with bad status codes.
            if (ar.ValuesToWrite.Count == 0)
            {
                ar.OperationCompleted();
                return;
            }

            // begin write operation.
            Session.BeginWrite(ar.ValuesToWrite, DefaultRequestSettings, OnWriteWriteComplete, ar);
        }

        /// <summary>
        /// Completes an asynchronous request to translate browse paths to node ids.
        /// </summary>
        private void OnWriteTranslateComplete(IAsyncResult result)
        {
            var ar = (WriteAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                // complete operation.
                var paths = ar.Session.EndTranslateBrowsePath(result);

                // make sure we are still connected to the same session.
                if (!ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // check validity of results.
                if (paths == null || paths.Count < ar.PathsToTranslate.Count)
                {
                    ar.Fault(StatusCodes.BadUnknownResponse);
                    return;
                }

                // update node ids and build list of attributes to read.
                var valuesToWrite = new WriteValueCollection();

                for (int ii = 0; ii < paths.Count; ii++)
                {
                    int index = (int)ar.PathsToTranslate[ii].UserData;

                    ModelMapping mapping = ar.Handle.Mappings[index];

                    if (!SetNodeId(index, mapping, paths[ii], ar))
                    {
                        continue;
                    }

                    // check the access level.
                    if ((mapping.AccessLevel & AccessLevels.CurrentRead) == 0)
                    {
                        ar.Handle.LastResults[index] = StatusCodes.BadNotReadable;
                        continue;
                    }

                    // The value comes from the local instance. A bad status here means it could
                    // not be produced, and that status is reported for the mapping instead of
                    // writing anything.
                    DataValue value = ModelMapper.GetValue(Session, mapping);

                    if (value.StatusCode.IsBad())
                    {
                        ar.Handle.LastResults[index] = value.StatusCode;
                        continue;
                    }

                    valuesToWrite.Add(new WriteValue()
                    {
                        NodeId = mapping.NodeId,
                        AttributeId = (mapping.AttributeId == 0) ? Attributes.Value : mapping.AttributeId,
                        Value = new DataValue() { WrappedValue = value.WrappedValue },
                        UserData = index
                    });
                }

                // set list of values to read.
                ar.ValuesToWrite = valuesToWrite;

                if (ar.ValuesToWrite.Count == 0)
                {
                    ar.OperationCompleted();
                    return;
                }

                // begin write operation.
                Session.BeginWrite(ar.ValuesToWrite, DefaultRequestSettings, OnWriteWriteComplete, ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }

        /// <summary>
        /// Completes an asynchronous request to write the values of a complex type instance.
        /// </summary>
        private void OnWriteWriteComplete(IAsyncResult result)
        {
            var ar = (WriteAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                // read results.
                var statusCodes = ar.Session.EndWrite(result);

                // make sure we are still connected to the same session.
                if (!ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // check validity of results.
                if (statusCodes == null || statusCodes.Count < ar.ValuesToWrite.Count)
                {
                    ar.Fault(StatusCodes.BadUnknownResponse);
                    return;
                }

                for (int ii = 0; ii < statusCodes.Count; ii++)
                {
                    // Write results follow the order of ValuesToWrite. UserData maps each result
                    // back to its mapping slot in LastResults.
                    int index = (int)ar.ValuesToWrite[ii].UserData;

                    ar.Handle.LastResults[index] = statusCodes[ii];
                }

                // operation complete.
                ar.OperationCompleted();
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }
        #endregion

        #region Subscription Support
        /// <summary>
        /// Creates a subscription for changes to an instance of a complex type.
        /// </summary>
        /// <param name="rootId">The root NodeId of the type instance.</param>
        /// <param name="instanceOrHandle">The instance of the complex type or a handle for it.</param>
        /// <param name="samplingInterval">The sampling interval to use for the monitored items.</param>
        /// <returns></returns>
        public ModelSubscription Subscribe(
            NodeId rootId,
            object instanceOrHandle,
            double samplingInterval)
        {
            // invoke asynchronous method.
            IAsyncResult result = BeginSubscribe(rootId, instanceOrHandle, samplingInterval, null, null);

            // return results.
            return EndSubscribe(result);
        }

        /// <summary>
        /// Begins an asynchronous request to subscribe to changes to a complex type instance.
        /// </summary>
        /// <param name="rootId">The root NodeId of the instance.</param>
        /// <param name="instanceOrHandle">The instance of the complex type.</param>
        /// <param name="samplingInterval">The sampling interval to use for all of the monitored items.</param>
        /// <param name="callback">Callback to invoke when the request completes.</param>
        /// <param name="callbackData">Arbitrary callback data.</param>
        public IAsyncResult BeginSubscribe(
            NodeId rootId,
            object instanceOrHandle,
            double samplingInterval,
            AsyncCallback callback,
            object callbackData)
        {
            // check for null root id.
            if (NodeId.IsNull(rootId))
            {
                throw new ArgumentNullException(nameof(rootId));
            }

            // check for null instance.
            if (instanceOrHandle == null)
            {
                throw new ArgumentNullException(nameof(instanceOrHandle));
            }

            // create async result.
            var ar = new SubscribeAsyncState(callback, callbackData, DefaultTimeout)
            {
                Session = Session,
                RootId = rootId,
                InstanceOrHandle = instanceOrHandle,
                SamplingInterval = samplingInterval,
                Subscription = m_subscription,
                Result = new ModelSubscription()
            };

            if (!IsConnected)
            {
                BeginConnect(OnSubscribeConnectComplete, ar);
                ar.Session = Session;
                return ar;
            }

            // handle errors.
            try
            {
                // create subscription.
                BeginSubscribe(ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }

            // return async result.
            return ar;
        }

        /// <summary>
        /// Completes the asynchronous request.
        /// </summary>
        /// <param name="result">The result of begin invoke.</param>
        public ModelSubscription EndSubscribe(IAsyncResult result)
        {
            // check for null result.
            if (!(result is SubscribeAsyncState ar))
            {
                // Any result not created by BeginSubscribe is rejected with this exception, not
                // only null.
                throw new ArgumentNullException(nameof(result));
            }

            // wait for results.
            AsyncResultBase.WaitForComplete(ar);

            // return results.
            return ar.Result;
        }

        /// <summary>
        /// Used to receive notifications when object changes.
        /// </summary>
        public event EventHandler<ModelObjectChangedEventArgs> ObjectChanged;

        private void OnSubscribeConnectComplete(IAsyncResult result)
        {
            var ar = (SubscribeAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                ar.Session.EndConnect(result);
                if (ReferenceEquals(ar.Session, Session))
                {
                    BeginSubscribe(ar);
                }
                else
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                }
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }

        /// <summary>
        /// Begins an asynchronous request to create a subscription to changes to object instance.
        /// </summary>
        /// <param name="ar">The asynchronous state.</param>
        private void BeginSubscribe(SubscribeAsyncState ar)
        {
            // look up the type's namespace.
            if (ar.Handle == null)
            {
                ar.Handle = GetModelHandle(ar.Session, ar.InstanceOrHandle);
                ar.Result.ModelHandle = ar.Handle;
                ar.Result.MonitoredItems = new List<MonitoredItem>();
                bool unresolvedNodeIds = false;

                ar.Handle.LastResults.Clear();

                for (int ii = 0; ii < ar.Handle.Mappings.Count; ii++)
                {
                    ModelMapping mapping = ar.Handle.Mappings[ii];

                    ar.Handle.LastResults.Add(StatusCodes.Good);

                    if (mapping.AccessLevel != 0 && NodeId.IsNull(mapping.NodeId))
                    {
                        unresolvedNodeIds = true;
                    }
                }

                // some of the information corresponds to nodes that need to be looked up.
                if (unresolvedNodeIds)
                {
                    // construct list of paths to translate.
                    ar.PathsToTranslate = GetBrowsePaths(ar.RootId, ar.Handle.Mappings, ar.Handle.LastResults);

                    // no valid paths - all nodes directly specified in mappings.
                    if (ar.PathsToTranslate.Count == 0)
                    {
                        ar.OperationCompleted();
                        return;
                    }

                    // begin translating browse paths.
                    Session.BeginTranslateBrowsePath(ar.PathsToTranslate, DefaultRequestSettings, OnSubscribeTranslateComplete, ar);
                    return;
                }
            }

            // create monitored items for the subscription.
            if (ar.Subscription == null)
            {
                // A subscription is created only on first use: 500 ms publishing interval, a 10000
                // ms keep-alive and a 60000 ms lifetime. Later Subscribe calls reuse the saved
                // subscription.
                ar.Subscription = new Subscription(Session)
                {
                    PublishingInterval = 500,
                    MaxKeepAliveTime = 10000,
                    Lifetime = 60000,
                    MaxNotificationsPerPublish = 10000,
                };

                // inform the subscription that notifications should be raised for changes.
                ar.Subscription.DataChanged += Subscription_DataChanged;

                // start create operation.
                ar.Subscription.BeginCreate(DefaultRequestSettings, OnCreateSubscriptionComplete, ar);
            }
            else
            {
                // create monitored items to monitor nodes.
                ar.MonitoredItems = GetMonitoredItems(ar.RootId, ar.Handle, ar.SamplingInterval, ar.Handle.LastResults);

                // no valid subscription.
                if (ar.MonitoredItems.Count == 0)
                {
                    ar.OperationCompleted();
                    return;
                }

                // begin create monitor items operation.
                ar.Subscription.BeginCreateMonitoredItems(ar.MonitoredItems, DefaultRequestSettings, OnCreateMonitoredItemsComplete, ar);
            }
        }

        /// <summary>
        /// Completes the asynchronous request to create a the subscription.
        /// </summary>
        private void OnCreateSubscriptionComplete(IAsyncResult result)
        {
            var ar = (SubscribeAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                // read results.
                ar.Subscription.EndCreate(result);

                // check if connected to the right session.
                if (!ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // save subscription.
                m_subscription = ar.Subscription;

                // create monitored items.
                BeginSubscribe(ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }

        /// <summary>
        /// Completes the asynchronous request to create a series of monitored items.
        /// </summary>
        private void OnCreateMonitoredItemsComplete(IAsyncResult result)
        {
            var ar = (SubscribeAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                // read results.
                var statusCodes = ar.Subscription.EndCreateMonitoredItems(result);

                // check if connected to the right session.
                if (!ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // check validity of results.
                if (statusCodes == null || statusCodes.Count < ar.MonitoredItems.Count)
                {
                    ar.Fault(StatusCodes.BadUnknownResponse);
                    return;
                }

                for (int ii = 0; ii < statusCodes.Count; ii++)
                {
                    // UserData holds the handle and mapping index, so each result can be matched
                    // to its mapping. Status codes are assumed to be in the same order as
                    // MonitoredItems.
                    var item = (MonitoredModelMapping)ar.MonitoredItems[ii].UserData;
                    var mapping = ar.Handle.Mappings[item.Index];

                    if (statusCodes[ii].IsBad())
                    {
                        ar.Handle.LastResults[item.Index] = statusCodes[ii];
                        continue;
                    }

                    // Only items the server accepted go into the result. Unsubscribe later deletes
                    // exactly this list.
                    ar.Result.MonitoredItems.Add(ar.MonitoredItems[ii]);
                }

                // operation complete.
                ar.OperationCompleted();
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }

        /// <summary>
        /// Completes an asynchronous request to translate browse paths to node ids.
        /// </summary>
        private void OnSubscribeTranslateComplete(IAsyncResult result)
        {
            var ar = (SubscribeAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                // complete operation.
                var paths = ar.Session.EndTranslateBrowsePath(result);

                // make sure we are still connected to the same session.
                if (!ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // check validity of results.
                if (paths == null || paths.Count < ar.PathsToTranslate.Count)
                {
                    ar.Fault(StatusCodes.BadUnknownResponse);
                    return;
                }

                // update node ids and build list of attributes to read.
                for (int ii = 0; ii < paths.Count; ii++)
                {
                    int index = (int)ar.PathsToTranslate[ii].UserData;

                    ModelMapping mapping = ar.Handle.Mappings[index];

                    SetNodeId(index, mapping, paths[ii], ar);
                }

                // begin the creation of the subscription.
                BeginSubscribe(ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }

        /// <summary>
        /// Raised when the client receives a data change.
        /// </summary>
        private void Subscription_DataChanged(Subscription subscription, DataChangedEventArgs e)
        {
            // update model and construct event args.
            var events = new Dictionary<ModelHandle, List<MonitoredItem>>();

            // Changes are grouped by handle. Each instance gets one ObjectChanged event per
            // notification, listing all of its changed items.
            for (int ii = 0; ii < e.DataChanges.Count; ii++)
            {
                var item = (MonitoredModelMapping)e.DataChanges[ii].MonitoredItem.UserData;
                var mapping = item.Handle.Mappings[item.Index];

                // update model.
                ModelMapper.SetValue(Session, mapping, e.DataChanges[ii].Value);

                // construct event args.
                List<MonitoredItem> changedItems = null;

                if (!events.TryGetValue(item.Handle, out changedItems))
                {
                    events[item.Handle] = changedItems = new List<MonitoredItem>();
                }

                changedItems.Add(e.DataChanges[ii].MonitoredItem);
            }

            // raise notifications.
            var handler = ObjectChanged;

            if (handler != null)
            {
                foreach (var eventArgs in events)
                {
                    // A failing handler is logged and does not stop events for the other handles.
                    try
                    {
                        handler(this, new ModelObjectChangedEventArgs(eventArgs.Key, eventArgs.Value));
                    }
                    catch (Exception exception)
                    {
                        TraceBase<TraceClientModuleInfo>.Warning(exception, "Unexpected error raising ObjectChanged event.");
                    }
                }
            }
        }
        #endregion

        #region Unsubscribe Support
        /// <summary>
        /// Cancels a subscription for changes to an instance of a complex type.
        /// </summary>
        /// <param name="subscriptionHandle">The subscription handle returned by subscribe.</param> 
        /// <returns>The list of results - one for each item being cancelled.</returns>
        public List<StatusCode> Unsubscribe(
            ModelSubscription subscriptionHandle)
        {
            // invoke asynchronous method.
            IAsyncResult result = BeginUnsubscribe(subscriptionHandle, null, null);

            // return results.
            return EndUnsubscribe(result);
        }

        /// <summary>
        /// Begins an asynchronous request to cancel a subscription for changes to a complex type instance.
        /// </summary>
        /// <param name="subscriptionHandle">The subscription handle returned by subscribe.</param>
        /// <param name="callback">Callback to invoke when the request completes.</param>
        /// <param name="callbackData">Arbitrary callback data.</param>
        /// <returns>The async result.</returns>
        public IAsyncResult BeginUnsubscribe(
            ModelSubscription subscriptionHandle,
            AsyncCallback callback,
            object callbackData)
        {
            // check for null arguments.
            if (subscriptionHandle == null)
            {
                throw new ArgumentNullException(nameof(subscriptionHandle));
            }

            // Unsubscribe needs the subscription saved by Subscribe or given to the constructor.
            // Without one there is nothing to delete items from.
            if (m_subscription == null)
            {
                throw new StatusException(StatusCodes.BadInvalidState, "No subscription is active.");
            }

            // create async item.
            var ar = new UnsubscribeAsyncState(callback, callbackData, DefaultTimeout)
            {
                Session = Session,
                Subscription = m_subscription,
                SubscriptionHandle = subscriptionHandle
            };

            // handle errors.
            try
            {
                // start operation.
                m_subscription.BeginDeleteMonitoredItems(subscriptionHandle.MonitoredItems, DefaultRequestSettings, OnDeleteMonitoredItemsComplete, ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }

            // return async result.
            return ar;
        }

        /// <summary>
        /// Completes the asynchronous request.
        /// </summary>
        /// <param name="result">The result of begin invoke.</param>
        public List<StatusCode> EndUnsubscribe(IAsyncResult result)
        {
            // check for null result.
            if (!(result is UnsubscribeAsyncState ar))
            {
                throw new ArgumentNullException(nameof(result));
            }

            // wait for results.
            AsyncResultBase.WaitForComplete(ar);

            // return results.
            return ar.Results;
        }

        /// <summary>
        /// Completes the asynchronous request to delete a monitored item.
        /// </summary>
        private void OnDeleteMonitoredItemsComplete(IAsyncResult result)
        {
            var ar = (UnsubscribeAsyncState)result.AsyncState;

            // handle errors.
            try
            {
                // read results.
                var results = ar.Subscription.EndDeleteMonitoredItems(result);

                // check if connected to the right session.
                if (!ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // return results.
                ar.Results = results;

                // operation complete.
                ar.OperationCompleted();
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
        }
        #endregion

        #region GetTypeDescription

        /// <summary>
        /// Returns the type description for a type definition..
        /// </summary>
        /// <param name="typeId">The type's node id in the server's instance address space.</param>
        /// <param name="selection">What fields the type should include.</param>
        /// <param name="settings">Settings that control how the request is processed.</param>
        public TypeDescription GetTypeDescription(
            NodeId typeId,
            TypeDescriptionSelection selection,
            RequestSettings settings)
        {
            // invoke asynchronous method.
            var result = BeginGetTypeDescription(typeId, selection, settings, null, null);

            // return results.
            return EndGetTypeDescription(result);
        }

        /// <summary>
        /// A class to hold the state of an async operation.
        /// </summary>
        private class GetTypeDescriptionAsyncResult : AsyncResultBase
        {
            public SessionClient Session { get; set; }
            public bool FullyInherited { get; set; }
            public RequestSettings RequestSettings { get; set; }
            public BrowseDescriptionCollection NodesToBrowse { get; set; }
            public Stack<ReferenceDescription> SuperTypes { get; set; }
            public ReferenceDescription CurrentType { get; set; }
            public List<ReferenceDescription> CurrentReferences { get; set; }
            public List<int> CurrentIndexes { get; set; }
            public List<ReferenceDescription> Instances { get; set; }
            public List<int> InstanceParentIndexes { get; set; }
            public ReadValueIdCollection ValuesToRead { get; set; }
            public List<TypeDescription> Types { get; set; }
            public GetTypeDescriptionAsyncResult(AsyncCallback callback, object userData, int timeout) : base(callback, userData, timeout) { }
        }

        /// <summary>
        /// Begins an asynchronous request to fetch the description for a type.
        /// </summary>
        /// <param name="typeId">The type's node id in the server's instance address space.</param>
        /// <param name="selection">What fields the type should include.</param>
        /// <param name="settings">Settings that control how the request is processed.</param>
        /// <param name="callback">Callback to invoke when the request completes.</param>
        /// <param name="userData">Arbitrary callback data.</param>
        /// <returns>The async result.</returns>
        public IAsyncResult BeginGetTypeDescription(
            NodeId typeId,
            TypeDescriptionSelection selection,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginGetTypeDescription()");
            }

            try
            {
                // check for null argument.
                if (NodeId.IsNull(typeId))
                {
                    throw new ArgumentNullException(nameof(typeId));
                }

                // use request settings provided.
                settings = settings ?? Session.DefaultRequestSettings;

                // create async result.
                var ar = new GetTypeDescriptionAsyncResult(callback, userData, settings.OperationTimeout)
                {
                    RequestSettings = settings,
                    FullyInherited = selection == TypeDescriptionSelection.FullyInherited,
                    SuperTypes = new Stack<ReferenceDescription>(),
                    NodesToBrowse = new BrowseDescriptionCollection(),
                    CurrentReferences = new List<ReferenceDescription>(),
                    CurrentIndexes = new List<int>(),
                    Instances = new List<ReferenceDescription>(),
                    InstanceParentIndexes = new List<int>(),
                    Types = new List<TypeDescription>()
                };

                // fully inherited, browse super types.
                if (selection == TypeDescriptionSelection.FullyInherited)
                {
                    // set current type to the type being looked up.
                    ar.CurrentType = new ReferenceDescription()
                    {
                        NodeId = (ExpandedNodeId)typeId
                    };

                    // begin navigating up the type hierarchy.
                    BeginBrowseSuperTypes(ar);
                }
                // browse down the type hierarchy.
                else
                {
                    // set current type to the type being looked up.
                    ar.CurrentType = new ReferenceDescription()
                    {
                        NodeId = (ExpandedNodeId)typeId
                    };

                    // begin browsing instance declarations.
                    BeginBrowseInstanceDeclarationsForType(ar);
                }

                // return async result.
                return ar;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginGetTypeDescription");
                }
            }
        }

        /// <summary>
        /// Completes the asynchronous request.
        /// </summary>
        /// <param name="result">The result of begin invoke.</param>
        public TypeDescription EndGetTypeDescription(
            IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndGetTypeDescription()");
            }

            try
            {
                // wait for results.
                AsyncResultBase.WaitForComplete(result);

                // extract data from async result.
                var ar = (GetTypeDescriptionAsyncResult)result;

                // check if no types were found.
                if (ar.Types.Count == 0)
                {
                    // Returns null rather than throwing when no type could be constructed.
                    return null;
                }

                // update the paths for all fields in all types.
                for (int ii = 0; ii < ar.Types.Count; ii++)
                {
                    for (int jj = 0; jj < ar.Types[ii].Fields.Count; jj++)
                    {
                        // Paths are rebuilt first because the override matching below is keyed on
                        // BrowsePath.
                        ar.Types[ii].Fields[jj].UpdatePaths();
                    }
                }

                // the fields in the top most type are what get returned.
                var typeDescription = ar.Types[ar.Types.Count - 1];

                // fully inherited, need to override super type fields.
                if (ar.FullyInherited)
                {
                    var definedParents = new Dictionary<string, TypeFieldDescription>();

                    // process them in reverse order, overriding fields in each type.
                    for (int ii = 0; ii < ar.Types.Count; ii++)
                    {
                        for (int jj = 0; jj < ar.Types[ii].Fields.Count; jj++)
                        {
                            if (definedParents.TryGetValue(ar.Types[ii].Fields[jj].BrowsePath, out TypeFieldDescription previouslyDefinedParent))
                            {
                                ar.Types[ii].Fields[jj].OverriddenField = previouslyDefinedParent;
                            }

                            definedParents[ar.Types[ii].Fields[jj].BrowsePath] = ar.Types[ii].Fields[jj];
                        }
                    }

                    // The result holds one field per distinct BrowsePath, drawn from every level
                    // of the hierarchy and sorted by path. Fields of the requested type's own list
                    // that exist only in base types are included here.
                    typeDescription.Fields = [.. definedParents.Values.OrderBy(i => i.BrowsePath)];
                }
                else
                {
                    typeDescription.Fields = [.. typeDescription.Fields.OrderBy(i => i.BrowsePath)];
                }

                // return results.
                return typeDescription;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndGetTypeDescription");
                }
            }
        }

        /// <summary>
        /// Browses the super types of the specified type.
        /// </summary>
        private void BeginBrowseSuperTypes(GetTypeDescriptionAsyncResult ar)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginBrowseSuperTypes()");
            }

            try
            {
                // browse to super type.
                ar.SuperTypes.Push(ar.CurrentType);

                // build list of nodes to browse.
                ar.NodesToBrowse.Clear();

                ar.NodesToBrowse.Add(
                    new BrowseDescription()
                    {
                        NodeId = (NodeId)ar.CurrentType.NodeId,
                        ReferenceTypeId = ReferenceTypeIds.HasSubtype,
                        IncludeSubtypes = true,
                        BrowseDirection = BrowseDirection.Inverse,
                        NodeClassMask = 0,
                        ResultMask = (uint)BrowseResultMask.All
                    });

                // start browse operation.
                Session.BeginBrowseList(null, ar.NodesToBrowse, 0, ar.RequestSettings, OnBrowseSuperTypesComplete, ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginBrowseSuperTypes");
                }
            }
        }

        /// <summary>
        /// Processes the results from the browse super types request.
        /// </summary>
        private void OnBrowseSuperTypesComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnBrowseSuperTypesComplete()");
            }

            var ar = (GetTypeDescriptionAsyncResult)result.AsyncState;

            try
            {
                // fetch the results.
                var results = Session.EndBrowseList(result);

                // look for the super.
                ReferenceDescription superType = null;

                if (results[0] != null)
                {
                    foreach (var reference in results[0])
                    {
                        // Absolute ExpandedNodeIds point into another server and cannot be browsed
                        // on this session. Only the first local super type is followed, which
                        // keeps the walk a single chain.
                        if (reference.NodeId != null && !reference.NodeId.IsAbsolute)
                        {
                            superType = reference;
                            break;
                        }
                    }
                }

                // no super type found.
                if (superType == null)
                {
                    // With FullyInherited this branch only completes without types if nothing was
                    // pushed. Otherwise the top of the stack becomes the first type to construct.
                    if (ar.SuperTypes.Count == 0)
                    {
                        ar.OperationCompleted();
                        return;
                    }

                    // The stack now holds the requested type at the bottom and the most basic
                    // super type on top, so popping starts construction from the base. For
                    // example, if C derives from B and B derives from A, the stack is pushed C, B,
                    // A. A is built first, then B, then C, which gives Types = [A, B, C].
                    ar.CurrentType = ar.SuperTypes.Pop();
                    BeginBrowseInstanceDeclarationsForType(ar);
                    return;
                }

                // continue browse for super types.
                ar.CurrentType = superType;
                BeginBrowseSuperTypes(ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnBrowseSuperTypesComplete");
                }
            }
        }

        /// <summary>
        /// Adds a type definition to the results.
        /// </summary>
        private void ConstructType(GetTypeDescriptionAsyncResult ar)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.ConstructType()");
            }

            try
            {
                // create new description.
                var typeDescription = new TypeDescription();

                // set basic properties from the current values.
                typeDescription.TypeId = (NodeId)ar.CurrentType.NodeId;
                typeDescription.BrowseName = ar.CurrentType.BrowseName;
                typeDescription.DisplayName = ar.CurrentType.DisplayName;
                typeDescription.NodeClass = ar.CurrentType.NodeClass;

                // start building list of attributes to read.
                var attributesToRead = new ReadValueIdCollection
                {
                    new ReadValueId()
                    {
                        NodeId = typeDescription.TypeId,
                        AttributeId = Attributes.BrowseName,
                        UserData = typeDescription
                    },

                    new ReadValueId()
                    {
                        NodeId = typeDescription.TypeId,
                        AttributeId = Attributes.DisplayName,
                        UserData = typeDescription
                    },

                    new ReadValueId()
                    {
                        NodeId = typeDescription.TypeId,
                        AttributeId = Attributes.Description,
                        UserData = typeDescription
                    },

                    new ReadValueId()
                    {
                        NodeId = typeDescription.TypeId,
                        AttributeId = Attributes.NodeClass,
                        UserData = typeDescription
                    }
                };

                // add fields.
                typeDescription.Fields = new List<TypeFieldDescription>();

                for (int ii = 0; ii < ar.Instances.Count; ii++)
                {
                    var fieldDescription = new TypeFieldDescription();

                    fieldDescription.FieldId = (NodeId)ar.Instances[ii].NodeId;

                    // set basic properties from the current values.
                    fieldDescription.BrowseName = ar.Instances[ii].BrowseName;
                    fieldDescription.DisplayName = ar.Instances[ii].DisplayName;
                    fieldDescription.NodeClass = ar.Instances[ii].NodeClass;
                    fieldDescription.TypeDefinitionId = ar.Instances[ii].TypeDefinition;
                    fieldDescription.DeclaringType = typeDescription;

                    if (ar.InstanceParentIndexes[ii] != -1)
                    {
                        // Parents are always added to Instances on an earlier pass than their
                        // children, so Fields already contains the parent at this index.
                        fieldDescription.ParentField = typeDescription.Fields[ar.InstanceParentIndexes[ii]];
                    }

                    typeDescription.Fields.Add(fieldDescription);

                    // fetch additional details.
                    attributesToRead.Add(
                        new ReadValueId()
                        {
                            NodeId = fieldDescription.FieldId,
                            AttributeId = Attributes.BrowseName,
                            UserData = fieldDescription
                        });

                    attributesToRead.Add(
                        new ReadValueId()
                        {
                            NodeId = fieldDescription.FieldId,
                            AttributeId = Attributes.DisplayName,
                            UserData = fieldDescription
                        });

                    attributesToRead.Add(
                        new ReadValueId()
                        {
                            NodeId = fieldDescription.FieldId,
                            AttributeId = Attributes.Description,
                            UserData = fieldDescription
                        });

                    attributesToRead.Add(
                        new ReadValueId()
                        {
                            NodeId = fieldDescription.FieldId,
                            AttributeId = Attributes.DataType,
                            UserData = fieldDescription
                        });

                    attributesToRead.Add(
                        new ReadValueId()
                        {
                            NodeId = fieldDescription.FieldId,
                            AttributeId = Attributes.ValueRank,
                            UserData = fieldDescription
                        });
                }

                // add current type as base class.
                if (ar.Types.Count > 0)
                {
                    // Types is filled base-first, so the type added last is the immediate super
                    // type of the one being built. In the C/B/A example, B gets BaseType A and C
                    // gets BaseType B.
                    typeDescription.BaseType = ar.Types[ar.Types.Count - 1];
                    typeDescription.BaseTypeId = typeDescription.BaseType.TypeId;
                }

                // save construct type.
                ar.Types.Add(typeDescription);

                // now read the extended attributes.
                ar.ValuesToRead = attributesToRead;
                Session.BeginRead(attributesToRead, 0, OnBrowseReadTypeAttributesComplete, ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.ConstructType");
                }
            }
        }

        /// <summary>
        /// Completes the asynchronous request to fetch type declarations.
        /// </summary>
        private void OnBrowseReadTypeAttributesComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnBrowseReadTypeAttributesComplete()");
            }

            var ar = (GetTypeDescriptionAsyncResult)result.AsyncState;

            try
            {
                // read results.
                var values = Session.EndRead(result);

                // update current type.
                for (int ii = 0; ii < ar.ValuesToRead.Count; ii++)
                {
                    // Values are matched by position, so the result list is assumed to be in the
                    // same order as ValuesToRead.
                    var type = ar.ValuesToRead[ii].UserData as TypeDescription;

                    if (type != null)
                    {
                        // UserData tells the type's own entries apart from the field entries. Both
                        // are answered from the same flat result list, in request order.
                        switch (ar.ValuesToRead[ii].AttributeId)
                        {
                            case Attributes.BrowseName:
                                {
                                    type.BrowseName = values[ii].GetValue<QualifiedName>(null);
                                    break;
                                }

                            case Attributes.DisplayName:
                                {
                                    type.DisplayName = values[ii].GetValue<LocalizedText>(null);
                                    break;
                                }

                            case Attributes.Description:
                                {
                                    type.Description = values[ii].GetValue<LocalizedText>(null);
                                    break;
                                }

                            case Attributes.NodeClass:
                                {
                                    // NodeClass comes back as an integer and is cast to the enum.
                                    // A missing value gives 0.
                                    type.NodeClass = (NodeClass)values[ii].GetValue<int>(0);
                                    break;
                                }
                        }

                        continue;
                    }

                    var field = ar.ValuesToRead[ii].UserData as TypeFieldDescription;

                    if (field != null)
                    {
                        switch (ar.ValuesToRead[ii].AttributeId)
                        {
                            case Attributes.BrowseName:
                                {
                                    field.BrowseName = values[ii].GetValue<QualifiedName>(null);
                                    break;
                                }

                            case Attributes.DisplayName:
                                {
                                    field.DisplayName = values[ii].GetValue<LocalizedText>(null);
                                    break;
                                }

                            case Attributes.Description:
                                {
                                    field.Description = values[ii].GetValue<LocalizedText>(null);
                                    break;
                                }

                            case Attributes.DataType:
                                {
                                    field.DataTypeId = values[ii].GetValue<NodeId>(null);
                                    break;
                                }

                            case Attributes.ValueRank:
                                {
                                    // A missing or bad ValueRank defaults to scalar.
                                    field.ValueRank = values[ii].GetValue<int>(ValueRanks.Scalar);
                                    break;
                                }
                        }
                    }
                }

                // browse super types if required.
                if (ar.SuperTypes.Count == 0)
                {
                    ar.OperationCompleted();
                    return;
                }

                // Each finished type pops the next, more derived type. When the stack is empty,
                // the last entry in Types is the requested type.
                ar.CurrentType = ar.SuperTypes.Pop();
                BeginBrowseInstanceDeclarationsForType(ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnBrowseReadTypeAttributesComplete");
                }
            }
        }

        /// <summary>
        /// Fetches the instance declarations for the current type.
        /// </summary>
        private void BeginBrowseInstanceDeclarationsForType(GetTypeDescriptionAsyncResult ar)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginBrowseInstanceDeclarations()");
            }

            try
            {
                // build list of nodes to browse.
                ar.NodesToBrowse.Clear();

                // start with the current type itself.
                ar.CurrentReferences.Clear();
                ar.CurrentIndexes.Clear();
                ar.Instances.Clear();
                ar.InstanceParentIndexes.Clear();

                ar.CurrentReferences.Add(ar.CurrentType);
                // An index of -1 marks the type node itself. Children found under it get no
                // ParentField and become top-level fields.
                ar.CurrentIndexes.Add(-1);

                ar.NodesToBrowse.Add(
                    new BrowseDescription()
                    {
                        NodeId = (NodeId)ar.CurrentType.NodeId,
                        ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                        IncludeSubtypes = true,
                        BrowseDirection = BrowseDirection.Forward,
                        NodeClassMask = (uint)(NodeClass.Object | NodeClass.Variable),
                        ResultMask = (uint)(BrowseResultMask.BrowseName | BrowseResultMask.NodeClass | BrowseResultMask.TypeDefinition)
                    });

                // start browse operation.
                Session.BeginBrowseList(null, ar.NodesToBrowse, 0, ar.RequestSettings, OnBrowseInstanceDeclarationsComplete, ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginBrowseInstanceDeclarations");
                }
            }
        }

        /// <summary>
        /// Fetches the instance declarations for the current type.
        /// </summary>
        private void BeginBrowseInstanceDeclarations(GetTypeDescriptionAsyncResult ar)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginBrowseInstanceDeclarations()");
            }

            try
            {
                // build list of nodes to browse.
                ar.NodesToBrowse.Clear();

                for (int ii = 0; ii < ar.CurrentReferences.Count; ii++)
                {
                    ar.NodesToBrowse.Add(
                        new BrowseDescription()
                        {
                            NodeId = (NodeId)ar.CurrentReferences[ii].NodeId,
                            ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                            IncludeSubtypes = true,
                            BrowseDirection = BrowseDirection.Forward,
                            NodeClassMask = (uint)(NodeClass.Object | NodeClass.Variable),
                            ResultMask = (uint)(BrowseResultMask.BrowseName | BrowseResultMask.NodeClass | BrowseResultMask.TypeDefinition)
                        });
                }

                // nothing to browse - finish operation.
                if (ar.NodesToBrowse.Count == 0)
                {
                    // An empty browse list means no field has children left to explore, so the
                    // type is built from what was collected.
                    ConstructType(ar);
                    return;
                }

                // start browse operation.
                Session.BeginBrowseList(null, ar.NodesToBrowse, 0, ar.RequestSettings, OnBrowseInstanceDeclarationsComplete, ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginBrowseInstanceDeclarations");
                }
            }
        }

        /// <summary>
        /// Processes the results from the browse instance declarations request.
        /// </summary>
        private void OnBrowseInstanceDeclarationsComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnBrowseInstanceDeclarationsComplete()");
            }

            var ar = (GetTypeDescriptionAsyncResult)result.AsyncState;

            try
            {
                // fetch the results.
                var results = Session.EndBrowseList(result);

                // build new lists of current references and tracks the type instance.
                ar.NodesToBrowse.Clear();

                List<ReferenceDescription> currentReferences = [];
                List<int> currentIndexes = [];

                // collect new set of references to browse.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    if (results[ii] == null)
                    {
                        continue;
                    }

                    foreach (var reference in results[ii])
                    {
                        // References into other servers cannot be browsed further and are dropped.
                        if (reference.NodeId == null || reference.NodeId.IsAbsolute)
                        {
                            continue;
                        }

                        currentReferences.Add(reference);
                        // Each child carries the index of the field it was found under. Entries
                        // from the first pass carry -1, the type itself.
                        currentIndexes.Add(ar.CurrentIndexes[ii]);
                    }
                }

                // stash new list of references for next pass.
                ar.CurrentReferences = currentReferences;
                ar.CurrentIndexes = currentIndexes;

                // no more references to browse.
                if (ar.CurrentReferences.Count == 0)
                {
                    // No new references means the hierarchy below the type is exhausted.
                    ConstructType(ar);
                    return;
                }

                // start browsing modelling rules.
                BeginBrowseModellingRules(ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnBrowseInstanceDeclarationsComplete");
                }
            }
        }

        /// <summary>
        /// Fetches the modelling rules instance declarations for the current type.
        /// </summary>
        private void BeginBrowseModellingRules(GetTypeDescriptionAsyncResult ar)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginBrowseModellingRules()");
            }

            try
            {
                // build list of nodes to browse.
                ar.NodesToBrowse.Clear();

                for (int ii = 0; ii < ar.CurrentReferences.Count; ii++)
                {
                    ar.NodesToBrowse.Add(
                        new BrowseDescription()
                        {
                            NodeId = (NodeId)ar.CurrentReferences[ii].NodeId,
                            ReferenceTypeId = ReferenceTypeIds.HasModellingRule,
                            IncludeSubtypes = true,
                            BrowseDirection = BrowseDirection.Forward,
                            NodeClassMask = 0,
                            ResultMask = 0
                        });
                }

                // start browse operation.
                Session.BeginBrowseList(null, ar.NodesToBrowse, 0, ar.RequestSettings, OnBrowseModellingRulesComplete, ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginBrowseModellingRules");
                }
            }
        }

        /// <summary>
        /// Processes the results from the browse modelling rules request.
        /// </summary>
        private void OnBrowseModellingRulesComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnBrowseModellingRulesComplete()");
            }

            var ar = (GetTypeDescriptionAsyncResult)result.AsyncState;

            try
            {
                // fetch the results.
                var results = Session.EndBrowseList(result);

                // build new lists of current references and tracks the type instance.
                List<ReferenceDescription> currentReferences = [];
                List<int> currentIndexes = [];

                // collect new set of references to browse.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    if (results[ii] == null)
                    {
                        continue;
                    }

                    bool mandatoryContentFound = false;

                    // check if modelling rule found - must specify mandatory or optional.
                    if (results[ii] == null || results[ii].Count == 0)
                    {
                        // A reference without any modelling rule is kept only when it sits below
                        // another field (index >= 0). A direct child of the type that has no rule
                        // is left out of the description.
                        if (!mandatoryContentFound && ar.CurrentIndexes[ii] >= 0)
                        {
                            mandatoryContentFound = true;
                        }
                    }
                    else
                    {
                        foreach (var reference in results[ii])
                        {
                            if (reference.NodeId == null || reference.NodeId.IsAbsolute)
                            {
                                continue;
                            }

                            var rule = (NodeId)reference.NodeId;

                            // Only Mandatory and Optional count. Any other modelling rule excludes
                            // the node and, with it, everything below it.
                            if (rule == ObjectIds.ModellingRule_Mandatory || rule == ObjectIds.ModellingRule_Optional)
                            {
                                mandatoryContentFound = true;
                                break;
                            }
                        }
                    }

                    // add to mandatory content and browse list.
                    if (mandatoryContentFound)
                    {
                        // Instances and InstanceParentIndexes grow together, so position ii in one
                        // always matches position ii in the other.
                        ar.Instances.Add(ar.CurrentReferences[ii]);
                        ar.InstanceParentIndexes.Add(ar.CurrentIndexes[ii]);

                        // Properties are recorded as fields but not browsed further, which keeps
                        // their children out of the description.
                        if (ar.CurrentReferences[ii].TypeDefinition != (ExpandedNodeId)VariableTypeIds.PropertyType)
                        {
                            currentReferences.Add(ar.CurrentReferences[ii]);
                            // The new field's own position in Instances becomes the parent index
                            // for its children on the next pass. For example, if a field lands at
                            // index 4, its children record 4 and ConstructType links them to
                            // Fields[4].
                            currentIndexes.Add(ar.InstanceParentIndexes.Count - 1);
                        }
                    }
                }

                // stash new list of references for next pass.
                ar.CurrentReferences = currentReferences;
                ar.CurrentIndexes = currentIndexes;

                // continue browsing references.
                BeginBrowseInstanceDeclarations(ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnBrowseModellingRulesComplete");
                }
            }
        }
        #endregion

        #region GetMethodDescription
        /// <summary>
        /// A class to hold the state of an async operation.
        /// </summary>
        private class GetMethodDescriptionAsyncResult : AsyncResultBase
        {
            public RequestSettings RequestSettings { get; set; }
            public NodeId MethodNodeId { get; set; }
            public NodeId InputArgumentsNodeId { get; set; }
            public NodeId OutputArgumentsNodeId { get; set; }
            public BrowsePathCollection PathsToTranslate { get; set; }
            public ReadValueIdCollection AttributesToRead { get; set; }
            public QualifiedName BrowseName { get; set; }
            public LocalizedText DisplayName { get; set; }
            public LocalizedText Description { get; set; }
            public Argument[] InputArguments { get; set; }
            public Argument[] OutputArguments { get; set; }
            public GetMethodDescriptionAsyncResult(AsyncCallback callback, object userData, int timeout) : base(callback, userData, timeout) { }
        }

        /// <summary>
        /// Returns the structure of a method.
        /// </summary>
        /// <param name="methodId">The NodeId of the method in the server's address space.</param>        
        /// <returns>The method description.</returns>
        public MethodDescription GetMethodDescription(NodeId methodId)
        {
            // invoke asynchronous method.
            var result = BeginGetMethodDescription(methodId, null, null, null, null);

            // return results.
            return EndGetMethodDescription(result);
        }

        /// <summary>
        /// Returns the structure of a method.
        /// </summary>
        /// <param name="methodId">The NodeId of the method in the server's address space.</param>
        /// <param name="settings">Settings that control how the request is processed.</param>
        /// <returns>The method description.</returns>
        public MethodDescription GetMethodDescription(NodeId methodId, RequestSettings settings)
        {
            // invoke asynchronous method.
            IAsyncResult result = BeginGetMethodDescription(methodId, null, settings, null, null);

            // return results.
            return EndGetMethodDescription(result);
        }

        /// <summary>
        /// Returns the structure of a method.
        /// </summary>
        /// <param name="objectId">The id of the node which owns the method being called.</param>
        /// <param name="browsePath">The browse name path from the object to the method to call.</param>
        /// <param name="settings">Settings that control how the request is processed.</param>
        /// <returns>The method description.</returns>
        public MethodDescription GetMethodDescription(NodeId objectId, IList<QualifiedName> browsePath, RequestSettings settings)
        {
            // invoke asynchronous method.
            IAsyncResult result = BeginGetMethodDescription(objectId, browsePath, settings, null, null);

            // return results.
            return EndGetMethodDescription(result);
        }

        /// <summary>
        /// Begins an asynchronous request  to request the structure of a methods.
        /// </summary>
        /// <param name="methodId">The NodeId of the method in the server's address space.</param>
        /// <param name="callback">Callback to invoke when the request completes.</param>
        /// <param name="userData">Arbitrary callback data.</param>
        /// <returns>The async result.</returns>
        public IAsyncResult BeginGetMethodDescription(
            NodeId methodId,
            AsyncCallback callback,
            object userData)
        {
            return BeginGetMethodDescription(methodId, null, null, callback, userData);
        }

        /// <summary>
        /// Begins an asynchronous request  to request the structure of a methods.
        /// </summary>
        /// <param name="methodId">The NodeId of the method in the server's address space.</param>
        /// <param name="settings">Settings that control how the request is processed.</param>       
        /// <param name="callback">Callback to invoke when the request completes.</param>
        /// <param name="userData">Arbitrary callback data.</param>
        /// <returns>The async result.</returns>
        public IAsyncResult BeginGetMethodDescription(
            NodeId methodId,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            return BeginGetMethodDescription(methodId, null, settings, callback, userData);
        }

        /// <summary>
        /// Begins an asynchronous request  to request the structure of a methods.
        /// </summary>
        /// <param name="startingNodeId">The id of the method, or of the node which owns the method if a browse path is given.</param>
        /// <param name="browsePath">The browse name path from the object to the method to call.</param>
        /// <param name="settings">Settings that control how the request is processed.</param>       
        /// <param name="callback">Callback to invoke when the request completes.</param>
        /// <param name="userData">Arbitrary callback data.</param>
        /// <returns>The async result.</returns>
        public IAsyncResult BeginGetMethodDescription(
            NodeId startingNodeId,
            IList<QualifiedName> browsePath,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginGetMethodDescription()");
            }

            try
            {
                // check for null argument.
                if (NodeId.IsNull(startingNodeId))
                {
                    throw new ArgumentNullException(nameof(startingNodeId));
                }

                // build a list of browse names to translate to node ids.
                var pathsToTranslate = new BrowsePathCollection();

                // browse target node specified.
                if (browsePath != null)
                {
                    var objectPath = new BrowsePath()
                    {
                        StartingNode = startingNodeId
                    };

                    foreach (var name in browsePath)
                    {
                        objectPath.RelativePath.Elements.Add(
                            new RelativePathElement()
                            {
                                ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                                IsInverse = false,
                                IncludeSubtypes = true,
                                TargetName = name,
                            });
                    }

                    pathsToTranslate.Add(objectPath);
                }

                // add path for input arguments.
                var inputArgsPath = new BrowsePath()
                {
                    StartingNode = startingNodeId
                };

                // Count is greater than 0 only when a browse path to the method was given. Its
                // elements are then prefixed, so the argument properties are looked up under the
                // method rather than under the starting node.
                if (pathsToTranslate.Count > 0)
                {
                    inputArgsPath.RelativePath.Elements.AddRange(pathsToTranslate[0].RelativePath.Elements);
                }

                inputArgsPath.RelativePath.Elements.Add(
                    new RelativePathElement()
                    {
                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                        IsInverse = false,
                        IncludeSubtypes = true,
                        TargetName = (QualifiedName)"InputArguments",
                    });

                pathsToTranslate.Add(inputArgsPath);

                // add path for output arguments.
                var outputArgsPath = new BrowsePath()
                {
                    StartingNode = startingNodeId
                };

                // After the input path has been added, Count is greater than 1 only when the
                // method path is also present. Without a browse path, Count is 1 here and no
                // prefix is added.
                if (pathsToTranslate.Count > 1)
                {
                    outputArgsPath.RelativePath.Elements.AddRange(pathsToTranslate[0].RelativePath.Elements);
                }

                outputArgsPath.RelativePath.Elements.Add(
                    new RelativePathElement()
                    {
                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                        IsInverse = false,
                        IncludeSubtypes = true,
                        TargetName = (QualifiedName)"OutputArguments",
                    });

                pathsToTranslate.Add(outputArgsPath);

                // use request settings provided.
                settings = settings ?? Session.DefaultRequestSettings;

                // create async result.
                var ar = new GetMethodDescriptionAsyncResult(callback, userData, settings.OperationTimeout)
                {
                    RequestSettings = settings,
                    PathsToTranslate = pathsToTranslate,
                    MethodNodeId = startingNodeId
                };

                // start translate operation.
                Session.BeginTranslateBrowsePath(ar.PathsToTranslate, OnGetMethodDescriptionsTranslateComplete, ar);

                // return async operation.
                return ar;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginGetMethodDescription");
                }
            }
        }

        /// <summary>
        /// Completes the asynchronous request.
        /// </summary>
        /// <param name="result">The result of begin invoke.</param>
        public MethodDescription EndGetMethodDescription(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndGetMethodDescription()");
            }

            try
            {
                // wait for results.
                AsyncResultBase.WaitForComplete(result);

                // extract data from async result.
                var ar = (GetMethodDescriptionAsyncResult)result;

                var methodDescription = new MethodDescription()
                {
                    MethodId = ar.MethodNodeId,
                    BrowseName = ar.BrowseName,
                    DisplayName = ar.DisplayName,
                    Description = ar.Description,
                    InputArguments = ar.InputArguments,
                    OutputArguments = ar.OutputArguments,
                };

                // return results.
                return methodDescription;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndGetMethodDescription");
                }
            }
        }

        /// <summary>
        /// Processes the results from the translate operation.
        /// </summary>
        /// <param name="result">The result of begin read.</param>
        private void OnGetMethodDescriptionsTranslateComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnGetMethodDescriptionsTranslateComplete()");
            }

            // extract state.
            var ar = (GetMethodDescriptionAsyncResult)result.AsyncState;

            try
            {
                // complete operation.
                var targets = Session.EndTranslateBrowsePath(result);

                // check for errors.
                int ii = 0;

                // if reading properties off an object: one result had to be the method nodeId
                if (ar.PathsToTranslate.Count == 3)
                {
                    if (targets[0].StatusCode != StatusCodes.Good)
                    {
                        ar.Fault(targets[0].StatusCode);
                        return;
                    }

                    // UInt32.MaxValue as RemainingPathIndex means the whole path was followed. Any
                    // other value, or a target in another server, is treated as unknown.
                    if (targets[0].Targets.Count == 0 || targets[0].Targets[0].RemainingPathIndex != UInt32.MaxValue || targets[0].Targets[0].TargetId.IsAbsolute)
                    {
                        ar.Fault(StatusCodes.BadNodeIdUnknown);
                        return;
                    }

                    // MethodNodeId starts as the starting node and is replaced here by the
                    // resolved method, so the description reports the method's own id.
                    ar.MethodNodeId = (NodeId)targets[ii].Targets[0].TargetId;
                    // ii now points at the input-arguments result. Without a browse path it stays
                    // 0.
                    ii++;
                }

                // Missing argument properties are not an error. A method without InputArguments or
                // OutputArguments simply leaves that node id null, and nothing is read for it.
                if (targets[ii].StatusCode == StatusCodes.Good &&
                    targets[ii].Targets.Count > 0 &&
                    targets[ii].Targets[0].RemainingPathIndex == UInt32.MaxValue &&
                    !targets[ii].Targets[0].TargetId.IsAbsolute)
                {
                    ar.InputArgumentsNodeId = (NodeId)targets[ii].Targets[0].TargetId;
                }

                ii++;

                if (targets[ii].StatusCode == StatusCodes.Good &&
                    targets[ii].Targets.Count > 0 &&
                    targets[ii].Targets[0].RemainingPathIndex == UInt32.MaxValue &&
                    !targets[ii].Targets[0].TargetId.IsAbsolute)
                {
                    ar.OutputArgumentsNodeId = (NodeId)targets[ii].Targets[0].TargetId;
                }

                // start building list of attributes to read.
                var attributesToRead = new ReadValueIdCollection
                {
                    new ReadValueId()
                    {
                        NodeId = ar.MethodNodeId,
                        AttributeId = Attributes.BrowseName,
                    },

                    new ReadValueId()
                    {
                        NodeId = ar.MethodNodeId,
                        AttributeId = Attributes.DisplayName,
                    },

                    new ReadValueId()
                    {
                        NodeId = ar.MethodNodeId,
                        AttributeId = Attributes.Description,
                    }
                };

                // Argument values are read only for properties that resolved. The read callback
                // relies on this same condition to step through the results.
                if (!NodeId.IsNull(ar.InputArgumentsNodeId))
                {
                    attributesToRead.Add(
                        new ReadValueId()
                        {
                            NodeId = ar.InputArgumentsNodeId,
                            AttributeId = Attributes.Value,
                        });
                }

                if (!NodeId.IsNull(ar.OutputArgumentsNodeId))
                {
                    attributesToRead.Add(
                        new ReadValueId()
                        {
                            NodeId = ar.OutputArgumentsNodeId,
                            AttributeId = Attributes.Value,
                        });
                }

                // read attributes.
                ar.AttributesToRead = attributesToRead;
                Session.BeginRead(ar.AttributesToRead, 0, TimestampsToReturn.Neither, ar.RequestSettings, OnGetMethodDescriptionsReadComplete, ar);
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnGetMethodDescriptionsTranslateComplete");
                }
            }
        }

        /// <summary>
        /// Processes the results from the read operation.
        /// </summary>
        /// <param name="result">The result of begin read.</param>
        private void OnGetMethodDescriptionsReadComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnGetMethodDescriptionsReadComplete(SessionId={0})");
            }

            // extract state.
            var ar = (GetMethodDescriptionAsyncResult)result.AsyncState;

            try
            {
                // read results.
                var values = Session.EndRead(result);

                // Results are consumed in request order: BrowseName, DisplayName and Description
                // come first, then each argument list only if its node id was requested.
                int ii = 0;

                ar.BrowseName = values[ii++].GetValue<QualifiedName>(null);
                ar.DisplayName = values[ii++].GetValue<LocalizedText>(null);
                ar.Description = values[ii++].GetValue<LocalizedText>(null);

                if (!NodeId.IsNull(ar.InputArgumentsNodeId))
                {
                    // A missing or mismatched value leaves the argument array null.
                    ar.InputArguments = (Argument[])values[ii++].GetValue<Argument[]>(null);
                }

                if (!NodeId.IsNull(ar.OutputArgumentsNodeId))
                {
                    ar.OutputArguments = (Argument[])values[ii++].GetValue<Argument[]>(null);
                }

                // operation complete.
                ar.OperationCompleted();
            }
            catch (Exception exception)
            {
                ar.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnGetMethodDescriptionsReadComplete");
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Extracts the model handle from the supplied argument.
        /// </summary>
        private ModelHandle GetModelHandle(Session session, object instanceOrHandle)
        {
            var handle = instanceOrHandle as ModelHandle;

            // A plain object is wrapped by the default mapper, using the session's namespace table
            // to resolve names.
            if (handle == null)
            {
                handle = ModelMapper.GetModelHandle(session.NamespaceUris, instanceOrHandle);
            }

            // A handle without mappings gets them from its own mapper if it has one, or from the
            // default mapper otherwise. An empty Mappings list is filled in place.
            if (handle.Mappings == null || handle.Mappings.Count == 0)
            {
                if (handle.Mapper != null)
                {
                    var underlyingHandle = handle.Mapper.GetModelHandle(session.NamespaceUris, handle.Instance);
                    handle.Mappings.AddRange(underlyingHandle.Mappings);
                }
                else
                {
                    // create default handle.
                    var underlyingHandle = ModelMapper.GetModelHandle(session.NamespaceUris, handle.Instance);
                    handle.Mappings.AddRange(underlyingHandle.Mappings);
                }
            }

            return handle;
        }

        /// <summary>
        /// Creates a list of browse paths for each mapping that needs to be translated.
        /// </summary>
        private List<BrowsePath> GetBrowsePaths(
            NodeId rootId,
            IList<ModelMapping> mappings,
            IList<StatusCode> results)
        {
            var pathsToTranslate = new List<BrowsePath>();

            for (int ii = 0; ii < mappings.Count; ii++)
            {
                var mapping = mappings[ii];

                // One entry is appended per mapping when the list does not already hold it.
                if (results.Count <= ii)
                {
                    results.Add(StatusCodes.Good);
                }

                // check if nothing to do.
                if (mapping.AccessLevel == AccessLevels.None)
                {
                    continue;
                }

                // create path.
                var path = new BrowsePath
                {
                    StartingNode = rootId,
                    UserData = ii
                };

                if (mapping.BrowsePath != null)
                {
                    foreach (var name in mapping.BrowsePath)
                    {
                        path.RelativePath.Elements.Add(
                            new RelativePathElement()
                            {
                                ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                                IncludeSubtypes = true,
                                IsInverse = false,
                                TargetName = name,
                            });
                    }
                }

                // save path for translate operation.
                pathsToTranslate.Add(path);
            }

            return pathsToTranslate;
        }

        /// <summary>
        /// Creates a list of attributes to read for each mappings associated with known node ids.
        /// </summary>
        private List<ReadValueId> GetReadValueIds(
            NodeId rootId,
            IList<ModelMapping> mappings,
            IList<StatusCode> results)
        {
            var attributesToRead = new List<ReadValueId>();

            for (int ii = 0; ii < mappings.Count; ii++)
            {
                var mapping = mappings[ii];

                if (results.Count <= ii)
                {
                    results.Add(StatusCodes.Good);
                }

                // check if nothing to do.
                if (mapping.AccessLevel == AccessLevels.None || NodeId.IsNull(mapping.NodeId))
                {
                    continue;
                }

                // add attribute to read.
                attributesToRead.Add(
                    new ReadValueId()
                    {
                        NodeId = mapping.NodeId,
                        AttributeId = (mapping.AttributeId == 0) ? Attributes.Value : mapping.AttributeId,
                        UserData = ii
                    });
            }

            return attributesToRead;
        }

        /// <summary>
        /// Creates a list of attributes to read for each mappings associated with known node ids.
        /// </summary>
        private List<WriteValue> GetWriteValues(
            NodeId rootId,
            IList<ModelMapping> mappings,
            IList<StatusCode> results)
        {
            var valuesToWrite = new List<WriteValue>();

            for (int ii = 0; ii < mappings.Count; ii++)
            {
                var mapping = mappings[ii];

                if (results.Count <= ii)
                {
                    results.Add(StatusCodes.Good);
                }

                // check if nothing to do.
                if ((mapping.AccessLevel & AccessLevels.CurrentRead) == 0 || NodeId.IsNull(mapping.NodeId))
                {
                    continue;
                }

                // get value to write.
                DataValue value = ModelMapper.GetValue(Session, mapping);

                if (value.StatusCode.IsBad())
                {
                    continue;
                }

                // add attribute to list.
                valuesToWrite.Add(
                    new WriteValue()
                    {
                        NodeId = mapping.NodeId,
                        AttributeId = (mapping.AttributeId == 0) ? Attributes.Value : mapping.AttributeId,
                        Value = new DataValue() { WrappedValue = value.WrappedValue },
                        UserData = ii
                    });
            }

            return valuesToWrite;
        }

        /// <summary>
        /// Creates a monitored item for each the mappings associated with known node ids.
        /// </summary>
        private List<MonitoredItem> GetMonitoredItems(
            NodeId rootId,
            ModelHandle handle,
            double samplingInterval,
            IList<StatusCode> results)
        {
            var monitoredItems = new List<MonitoredItem>();

            for (int ii = 0; ii < handle.Mappings.Count; ii++)
            {
                var mapping = handle.Mappings[ii];

                if (results.Count <= ii)
                {
                    results.Add(StatusCodes.Good);
                }

                if (mapping.AccessLevel == AccessLevels.None || NodeId.IsNull(mapping.NodeId))
                {
                    continue;
                }

                // create monitored item.
                monitoredItems.Add(
                    new DataMonitoredItem(mapping.NodeId, (mapping.AttributeId == 0) ? Attributes.Value : mapping.AttributeId)
                    {
                        SamplingInterval = samplingInterval,
                        QueueSize = 0,
                        DiscardOldest = true,
                        UserData = new MonitoredModelMapping()
                        {
                            Handle = handle,
                            Index = ii
                        }
                    });
            }

            return monitoredItems;
        }

        /// <summary>
        /// Updates the mapping with the node id, after processing the result from a translate operation.
        /// </summary>
        private bool SetNodeId(
            int index,
            ModelMapping mapping,
            BrowsePathResult result,
            ModelManagerAsyncResult ar)
        {
            // An empty browse path comes back from the server as BadNothingToDo. A property marked
            // as an instance declaration with IsValue set then maps to the root node itself, so
            // that case is handled before the general bad-status check would reject it. For
            // example, a mapping with no path names whose property carries IsValue gets NodeId =
            // RootId and Good. Without IsValue, the loop breaks and the mapping falls through to
            // the failure below.
            if (result.StatusCode == StatusCodes.BadNothingToDo &&
                mapping.MappingData is System.ComponentModel.PropertyDescriptor property)
            {
                foreach (Attribute attribute in property.Attributes)
                {
                    if (attribute is UaInstanceDeclarationAttribute ia)
                    {
                        if (!ia.IsValue)
                        {
                            break;
                        }

                        // The mapping now points at the root node and its status is reset to Good.
                        // Callers then treat it like any other resolved mapping.
                        mapping.NodeId = ar.RootId;
                        mapping.StatusCode = StatusCodes.Good;
                        return true;
                    }
                }
            }

            if (StatusCode.IsBad(result.StatusCode))
            {
                ar.Handle.LastResults[index] = result.StatusCode;
                return false;
            }

            if (result.Targets == null || result.Targets.Count == 0)
            {
                ar.Handle.LastResults[index] = StatusCodes.BadNodeIdUnknown;
                return false;
            }

            // verify complete path was translated.
            if (result.Targets[0].RemainingPathIndex < (uint)Int32.MaxValue)
            {
                ar.Handle.LastResults[index] = StatusCodes.BadNodeIdUnknown;
                return false;
            }

            // update mapping.
            mapping.NodeId = (NodeId)result.Targets[0].TargetId;
            mapping.StatusCode = StatusCodes.Good;

            return true;
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Shared by all subscribe and unsubscribe calls on this instance. It is set either by the
        /// constructor or after the first subscription is created.
        /// </summary>
        private Subscription m_subscription;

        /// <summary>
        /// The class that holds async state data.
        /// </summary>
        private class ModelManagerAsyncResult : AsyncResultBase
        {
            #region Public Fields
            public Session Session;
            public NodeId RootId;
            public object InstanceOrHandle;
            public ModelHandle Handle;
            /// <summary>
            /// Set only when browse paths are translated. The translate callbacks use it for index
            /// mapping and count checks.
            /// </summary>
            public List<BrowsePath> PathsToTranslate;
            #endregion

            #region Constructors
            public ModelManagerAsyncResult(AsyncCallback callback, object callbackData, int timeout)
            :
                base(callback, callbackData, timeout) { }
            #endregion
        }

        /// <summary>
        /// The class that holds async state data.
        /// </summary>
        private class ReadAsyncState : ModelManagerAsyncResult
        {
            public List<ReadValueId> ValuesToRead;
            public ReadAsyncState(AsyncCallback callback, object callbackData, int timeout)
            :
                base(callback, callbackData, timeout) { }
        }

        /// <summary>
        /// The class that holds async state data.
        /// </summary>
        private class WriteAsyncState : ModelManagerAsyncResult
        {
            public List<WriteValue> ValuesToWrite;
            public WriteAsyncState(AsyncCallback callback, object userData, int timeout)
            :
                base(callback, userData, timeout) { }
        }

        /// <summary>
        /// The class that holds async state data.
        /// </summary>
        private class SubscribeAsyncState : ModelManagerAsyncResult
        {
            public Subscription Subscription;
            public double SamplingInterval;
            public List<MonitoredItem> MonitoredItems;
            public ModelSubscription Result;
            public SubscribeAsyncState(AsyncCallback callback, object callbackData, int timeout)
            :
                base(callback, callbackData, timeout) { }
        }

        /// <summary>
        /// The class that holds async state data.
        /// </summary>
        private class UnsubscribeAsyncState : AsyncResultBase
        {
            public Session Session;
            public Subscription Subscription;
            public ModelSubscription SubscriptionHandle;
            public List<StatusCode> Results;
            public UnsubscribeAsyncState(AsyncCallback callback, object callbackData, int timeout)
            :
                base(callback, callbackData, timeout) { }
        }

        /// <summary>
        /// The class that holds data about a mapped item.
        /// </summary>
        private class MonitoredModelMapping
        {
            public ModelHandle Handle;
            /// <summary>
            /// The position of the mapping within Handle.Mappings.
            /// </summary>
            public int Index;
        }
        #endregion
    }
    #endregion
}
