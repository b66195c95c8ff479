using System;
using System.Runtime.InteropServices;
using Solnolia.Common.COM;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVWorkspaceModel;

namespace Solnolia.JVERCompilerDotNet
{
    /// <summary>
    /// The host's entry point of the compiler: SetComSink takes the IUnknown of the host's
    /// IJvsCallback, DoExecute builds the open project of the path through JverCompiler.Instance.
    /// </summary>
    [ComVisible(true), Guid("CDFE1745-D9EA-4DED-A48C-CE1341448FD7")]
    [ClassInterface(ClassInterfaceType.None)]
    public class JverCompilerDotNet : ComObjectLoader, IJverCompilerDotNet
    {
        public override void SetComSink(IntPtr iUnknownSinkPtr)
        {
            base.SetComSink(iUnknownSinkPtr);
            JverCompiler.Instance.JvsCallback.WrappedCallback = _comSink as IJvsCallback;
        }

        public void DoExecute(string projectFilePath)
        {
            JverCompiler.Instance.DoExecute(Model.Instance.GetGuidFromProjectPath(projectFilePath));
        }

        public bool IsRunning()
        {
            return JverCompiler.Instance.IsRunning();
        }

        public void AbortCompiling()
        {
            JverCompiler.Instance.AbortCompiling();
        }
    }
}
