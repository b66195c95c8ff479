using System;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
    /// <summary>
    /// Stores configurable settings that control how services are invoked on the server.
    /// </summary>
    public class RequestSettings
    {
        public RequestSettings()
        {
        	// A 30 second timeout applies unless the caller changes it; CacheManager lowers it to
        	// 5000 ms.
        	OperationTimeout = 30000;
        	DiagnosticsMasks = DiagnosticsMasks.SymbolicIdAndText;
        	RequestId = 0;
        	// UInt16.MaxValue means 65535 operations; this is stored in a UInt32 property.
        	MaxOperationsPerRequest = UInt16.MaxValue;
        }

        /// <summary>
        /// The number of milliseconds to wait for a request to complete.
        /// </summary>
        /// <returns>The timeout in milliseconds.</returns>
        public int OperationTimeout { get; set; }

        /// <summary>
        /// The mask which indicates what diagnostics to return for each operation.
        /// </summary>
        /// <returns>The diagnostics masks.</returns>
        public DiagnosticsMasks DiagnosticsMasks { get; set; }

        /// <summary>
        /// The ID of the current request.
        /// </summary>
        /// <returns>The ID of the current request.</returns>
        public UInt32 RequestId { get; set; }

        /// <summary>
        /// The maximum number of operations to include per request.
        /// </summary>
        /// <returns>The maximum number of operations per request.</returns>
        public UInt32 MaxOperationsPerRequest { get; set; }
    }
}
