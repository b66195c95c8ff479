/*
 * Carries a validator's outcome as an error code and reads success from that code.
 */
using Solnolia.Common.Contracts.Compiler;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects;

namespace Solnolia.JVERCompilerDotNet.NotificationPolicy
{
    public class ValidatorResult : IValidatorResult
    {
        public int ErrorCode { get; set; }
        /// <summary>
        /// This is recomputed on each read, so it follows any later change to ErrorCode.
        /// </summary>
        public bool Succeeded { get { return ErrorCode == (int) Singletons.ErrorCodes.OK; } }

        public ValidatorResult()
        {
            ErrorCode = (int) Singletons.ErrorCodes.OK;
        }
    }
}
