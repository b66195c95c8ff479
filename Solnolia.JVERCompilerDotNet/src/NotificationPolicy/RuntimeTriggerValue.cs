/*
 * Carries a procedure's error code alongside the runtime trigger value it produced, and reads
 * success from the error code alone.
 */
using Solnolia.Common.Contracts.Compiler;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Items.Objects.Macros;

namespace Solnolia.JVERCompilerDotNet.NotificationPolicy
{
    public class RuntimeTriggerValue : IRuntimeTriggerValue
    {
        // procedure execution result
        public int ErrorCode { get; set; }
        /// <summary>
        /// This is computed rather than stored, and is true only while ErrorCode equals the OK
        /// code, so setting any other code makes it false.
        /// </summary>
        public bool Succeeded { get { return ErrorCode == (int) Singletons.ErrorCodes.OK; } }

        // runtime trigger value
        public bool IsOPVariable { get; set; }
        public string Value { get; set; }
        public uint BitMask { get; set; }
        public int StructureItemAccessPathRID { get; set; }

        /// <summary>
        /// A new instance reports success until a caller sets ErrorCode.
        /// </summary>
        public RuntimeTriggerValue()
        {
            // be optimistic..
            ErrorCode = (int) Singletons.ErrorCodes.OK;

            // initially non-relevant members
            IsOPVariable = false;
            Value = "";
            BitMask = 0;
            StructureItemAccessPathRID = 0;
        }
    }
}
