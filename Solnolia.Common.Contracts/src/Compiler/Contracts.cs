/*
 * Declares interfaces for validating objects, source values, levels and resource ids, and for
 * resizing images. Results carry a settable error code and a read-only success flag.
 */
using System.Drawing;

namespace Solnolia.Common.Contracts.Compiler
{
    public interface IObjectValidator
    {
        IValidatorResult Validate(ValidatorType type, uint objectId);
        IRuntimeTriggerValue ValidateSourceValue(string sourceValue);
        IValidatorResult ValidateJetLevel(uint level);
        /// <summary>
        /// Besides the result, this returns an integer id through the out parameter.
        /// </summary>
        IValidatorResult ValidateResourceId(string resourceId, out int JVRId);
    }

    public interface IImageHandler
    {
        // resizes the image if it is necessary
        bool CreateResizedCopyOfImage(uint objectId, Size size);
    }

    public interface IRuntimeTriggerValue
    {
        int ErrorCode { get; set; }
        bool Succeeded { get; }
        bool IsOPVariable { get; set; }
        string Value { get; set; }
        uint BitMask { get; set; }
        int StructureItemAccessPathRID { get; set; }
    }

    public interface IValidatorResult
    {
        int ErrorCode { get; set; }
        bool Succeeded { get; }
    }
}
