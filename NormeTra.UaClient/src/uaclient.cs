namespace NormeTra.UaClient
{
    using NormeTra.UaBase;
    using System.Collections.Generic;
        
    /// <summary>
    /// Stores the result of a history read operation.
    /// </summary>
    public class HistoryDataReadResult
    {
        
        /// <summary>
        /// Overall outcome of the read request; auto-properties add no checks, so this is whatever
        /// the caller assigned.
        /// </summary>
        public NormeTra.UaBase.StatusCode StatusCode
        {
            get;
            set;
        }
        
        /// <summary>
        /// Opaque resume token; the type holds no rule on empty or null, so callers set and test
        /// that meaning themselves.
        /// </summary>
        public byte[] ContinuationPoint
        {
            get;
            set;
        }
        
        /// <summary>
        /// Value and modification lists are set independently; nothing ties their lengths or order
        /// together.
        /// </summary>
        public System.Collections.Generic.List<NormeTra.UaBase.DataValue> DataValues
        {
            get;
            set;
        }
        
        public System.Collections.Generic.List<NormeTra.UaBase.ModificationInfo> ModificationInfo
        {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Stores the result of a history update operation.
    /// </summary>
    public class HistoryDataUpdateResult
    {
        
        public NormeTra.UaBase.StatusCode StatusCode
        {
            get;
            set;
        }
        
        /// <summary>
        /// Holds one status per requested change, in request order, alongside the overall
        /// StatusCode.
        /// </summary>
        public System.Collections.Generic.List<NormeTra.UaBase.StatusCode> OperationResults
        {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Stores the result of a history read operation.
    /// </summary>
    public class HistoryEventReadResult
    {
        
        public NormeTra.UaBase.StatusCode StatusCode
        {
            get;
            set;
        }
        
        public byte[] ContinuationPoint
        {
            get;
            set;
        }
        
        /// <summary>
        /// Read events pair with ContinuationPoint in the same way as DataValues.
        /// </summary>
        public System.Collections.Generic.List<NormeTra.UaBase.HistoryEventFieldList> Events
        {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Stores the result of a historical event update operation.
    /// </summary>
    public class HistoryEventUpdateResult
    {
        
        public NormeTra.UaBase.StatusCode StatusCode
        {
            get;
            set;
        }
        
        public System.Collections.Generic.List<NormeTra.UaBase.StatusCode> OperationResults
        {
            get;
            set;
        }
    }
}
