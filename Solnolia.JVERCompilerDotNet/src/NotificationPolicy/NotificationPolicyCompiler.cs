/*
 * Connects a notification-policy compiler built by NPCompilerFactory to the surrounding object
 * compiler. Compile passes this object for three of the factory's parameters and then runs the
 * result. While it runs, that compiler calls back here to log messages and to check that styles,
 * fonts, images, user levels and resource ids exist. It also calls back to turn trigger source
 * values into runtime strings and to shrink images. The constructor's object compiler and paths
 * are the only shared state, and Validate and ValidateJetLevel return an empty result when the
 * object compiler is null.
 */
using System;
using System.Drawing;
using System.Globalization;
using Solnolia.Common.Contracts.Compiler;
using Solnolia.JVERCompilerDotNet.Items;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using NotificationPolicyCompiler_Impl;
using NotificationPolicyCompiler_Contracts;
using Solnolia.JVERCompilerDotNet.Items.Dynamics;

namespace Solnolia.JVERCompilerDotNet.NotificationPolicy
{
    class NotificationPolicyCompiler : IMessageHandler, IObjectValidator, IImageHandler
    {
        /// <summary>
        /// May be null; Validate and ValidateJetLevel check it before any lookup.
        /// </summary>
        private ObjectCompiler TheObjectCompiler { get; set; }
        private string ProjectFilePath { get; set; }
        private string OutputPath { get; set; }
        public NotificationPolicyCompiler(ObjectCompiler objectCompiler, string projectFilePath, string outputPath)
        {
            TheObjectCompiler = objectCompiler;
            ProjectFilePath = projectFilePath;
            OutputPath = outputPath;
        }

        /// <summary>
        /// Builds a new compiler on each call and returns Execute's success flag unchanged.
        /// </summary>
        public bool Compile()
        {
            INPCompiler npCompiler = new NPCompilerFactory().Create(
                ProjectFilePath,
                OutputPath,
                this,
                this,
                this,
                null,
                null);
            return npCompiler.Execute();
        }

        public void ShowInfo(string message)
        {
            // Informational text goes only to the host callback's log and has no message code,
            // unlike warnings and errors, which go through the code-based loggers below.
            JverCompiler.Instance.JvsCallback.LogInfo(LogInfoType.LogOnly, message, -1);
        }

        public void ShowWarning(int messageCode, params object[] paramList)
        {
            WarningLogger.Log(messageCode, paramList);
        }

        public void ShowError(int messageCode, params object[] paramList)
        {
            ErrorLogger.Log(messageCode, paramList);
        }

        /// <summary>
        /// Each validator type maps to one lookup in the object compiler, and an error code is set
        /// only when that lookup returns null. Types not listed leave the result unchanged.
        /// </summary>
        public IValidatorResult Validate(ValidatorType type, uint objectId)
        {
            IValidatorResult result = new ValidatorResult();

            if (TheObjectCompiler == null)
                return result;

            switch (type)
            {
                case ValidatorType.LINE_STYLE:
                    var line = TheObjectCompiler.FindLineStyle(objectId);
                    if (line == null)
                        result.ErrorCode = 5003;
                    break;

                case ValidatorType.BRUSH_STYLE:
                    var fill = TheObjectCompiler.FindFillStyle(objectId);
                    if (fill == null)
                        result.ErrorCode = 5004;
                    break;

                case ValidatorType.FONT:
                    var font = TheObjectCompiler.FindFont(objectId);
                    if (font == null)
                        result.ErrorCode = 5005;
                    break;

                case ValidatorType.IMAGE:
                    var bmp = TheObjectCompiler.FindImage(objectId);
                    if (bmp == null)
                        result.ErrorCode = 5014;
                    break;
            }

            return result;
        }

        public IRuntimeTriggerValue ValidateSourceValue(string sourceValue)
        {
            IRuntimeTriggerValue result = new RuntimeTriggerValue();

            // Parses the source text into a typed value; the switch then renders that value as the
            // string the runtime expects.
            DynValue value = new DynValue(sourceValue, null, false);

            switch (value.Type)
            {
                case CompilerValueType.Bool:
                    // Any nonzero value is normalised, so a parsed 5 becomes "1".
                    result.Value = value.GetIntValue == 0 ? "0" : "1";
                    break;

                case CompilerValueType.Int:
                case CompilerValueType.Short:
                case CompilerValueType.Long:
                case CompilerValueType.DWord:
                case CompilerValueType.Word:
                case CompilerValueType.Byte:
                case CompilerValueType.character:
                    result.Value = value.GetIntValue.ToString();
                    break;

                case CompilerValueType.Float:
                case CompilerValueType.Double:
                    // Invariant culture keeps the decimal point as ".", so 1.5 is written as "1.5"
                    // whatever the machine locale.
                    result.Value = value.FloatValue.ToString(CultureInfo.InvariantCulture);
                    break;

                case CompilerValueType.String:
                    result.Value = value.StringValue;
                    break;

                case CompilerValueType.OPVariable:
                case CompilerValueType.ObjectID:
                    // Variable and object-id values also carry their access path and bit mask, so
                    // the runtime can address part of a structure.
                    result.IsOPVariable = true;
                    result.Value = value.GetIntValue.ToString();
                    result.StructureItemAccessPathRID = value.LinuxStructureItemAccessPathRID;
                    result.BitMask = value.BitMask;
                    break;

                default:
                    // An unrecognised type gets error 5017 and no value.
                    result.ErrorCode = 5017;
                    break;
            }
            return result;
        }

        public IValidatorResult ValidateJetLevel(uint level)
        {
            IValidatorResult result = new ValidatorResult();
            if (TheObjectCompiler == null)
                return result;

            JetLevel levelObj;
            // Only checks that the level exists; the returned level object is not used.
            if (!TheObjectCompiler.Compiler.JetUserManagement.GetLevel(level, out levelObj))
            {
                result.ErrorCode = 5023;
            }

            return result;
        }

        public IValidatorResult ValidateResourceId(string resourceId, out int JVRId)
        {
            IValidatorResult result = new ValidatorResult();

            // An empty or null id counts as valid and yields a runtime id of 0.
            if (ResourceMgr.IsEmptyOrNullId(resourceId))
            {
                JVRId = 0;
                return result;
            }

            int jvrIDValue = ResourceMgr.GetRuntimeId(resourceId);

            if (jvrIDValue == ResourceHandlingConstants.InvalidJverId)
            {
                result.ErrorCode = 5024;
            }

            System.Collections.Generic.List<string> resourceVals;
            if (!ResourceMgr.GetResourceValuesForAllLanguages(jvrIDValue, out resourceVals))
            {
                result.ErrorCode = 5024;
            }

            JVRId = jvrIDValue;
            return result;
        }

        public bool CreateResizedCopyOfImage(uint objectId, System.Drawing.Size size)
        {
            var bmp = TheObjectCompiler.FindImage(objectId);
            if (bmp == null)
                return false;

            // Only shrinks: an image that already fits is left as it is and still returns true.
            if (bmp.Height > size.Height || bmp.Width > size.Width)
            {
                double ratioX = (double)size.Width / bmp.Width;
                double ratioY = (double)size.Height / bmp.Height;
                // The smaller ratio keeps the aspect ratio and fits both bounds. For example,
                // fitting 200x100 into 100x100 gives ratioX 0.5 and ratioY 1.0, so the ratio is
                // 0.5 and the result is 100x50.
                double ratio = Math.Min(ratioX, ratioY);

                // The int casts truncate, so the new size never exceeds the bounds.
                bmp.ChangeSize(new Size((int)(bmp.Width * ratio), (int)(bmp.Height * ratio)));
            }

            return true;
        }
    }
}
