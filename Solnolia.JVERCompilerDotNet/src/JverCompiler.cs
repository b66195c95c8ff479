/*
 * Holds the single process-wide entry point that starts a full build on a background task, reports
 * its outcome to the workspace callback, and answers extern-variable queries for macros. DoExecute
 * creates a new Compiler for each build and shares one CancellationTokenSource with it, so
 * AbortCompiling stops the running build at its next step. CompilerTask and CancelToken are
 * guarded by _gate, and HandleCompileResult clears them only if they still belong to the task that
 * finished.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;

using Solnolia.Common.Contracts.Enum;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.JVERCompilerDotNet
{
    public class JverCompiler
    {
        private static JverCompiler _instance;
        private readonly object _gate = new object();
        private static readonly object StaticGate = new object();

        /// <summary>
        /// Double-checked creation: the unlocked read returns an existing instance, and the lock
        /// ensures only one is created when several threads see null at once.
        /// </summary>
        public static JverCompiler Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                lock (StaticGate)
                {
                    return _instance ?? (_instance = new JverCompiler());
                }
            }
        }

        private JverCompiler()
        {
            this.JvsCallback = new JvsCallback();
        }

        public JvsCallback JvsCallback { get; set; }

        private Task CompilerTask { get; set; }

        private CancellationTokenSource CancelToken { get; set; }

        private Compiler _externVarsCompiler = null;

        public int ObjectPoolVersion { get; set; }

        /// <summary>
        /// Detaches this object as the singleton only if it is still the current one, so a later
        /// instance is not dropped, and cancels any running build.
        /// </summary>
        public void Dispose()
        {
            lock (StaticGate)
            {
                if (ReferenceEquals(this, _instance))
                {
                    _instance = null;
                }
            }
            AbortCompiling();
            JvsCallback = null;
        }

        public void AbortCompiling()
        {
            if (CancelToken != null)
            {
                CancelToken.Cancel();
            }
        }

        /// <summary>
        /// True only while a build task exists and has not ended in any way; read under _gate
        /// because HandleCompileResult clears the task on another thread.
        /// </summary>
        public bool IsRunning()
        {
            lock (_gate)
            {
                if (CompilerTask == null)
                {
                    return false;
                }
                if (CompilerTask.IsCanceled || CompilerTask.IsFaulted || CompilerTask.IsCompleted)
                { 
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Starts nothing, and logs nothing, when no wrapped callback is set or the project path
        /// for the guid is empty or missing on disk.
        /// </summary>
        public void DoExecute(Guid guidProject)
        {
            if (JvsCallback.WrappedCallback == null)
            {
                return;
            }
            string sProjectPath = Model.Instance.GetPathFromGuid( guidProject );
            if (string.IsNullOrWhiteSpace(sProjectPath))
            {
                return;
            }
            if (!File.Exists(sProjectPath))
            {
                return;
            }
            lock (_gate)
            {
                // A fresh token source for each build. The same token goes to StartNew and to the
                // Compiler, so a cancel before the task starts skips it and a cancel during the
                // build ends it through StopOnAbortionRequest.
                CancelToken = new CancellationTokenSource();
                CompilerTask = Task.Factory.StartNew(new Compiler(guidProject)
                {
                    JverCompiler = this, ProjectFilePath = sProjectPath, CancelToken = CancelToken
                }.StartCompiling, CancelToken.Token);
            }
            // The continuation does not share the token, so it runs after a cancel as well and
            // clears the task fields.
            this.CompilerTask.ContinueWith(this.HandleCompileResult);
        }

        /// <summary>
        /// Reuses a cached Compiler for repeated calls on the same project and replaces it when the
        /// guid differs. Logger output is suppressed for the duration and turned back on
        /// afterwards, also after an exception, which goes only to the trace event.
        /// </summary>
        public string GetMacroExternVars(Guid guidProject, string sXmlMacroDocContent)
        {
            WarningLogger.SuppressOutput = true;
            ErrorLogger.SuppressOutput = true;
            string result = "";
            try
            {
                if( _externVarsCompiler == null  
                    || !_externVarsCompiler.ProjectMgr.GuidProject.Equals( guidProject ) )
                {
                    _externVarsCompiler = new Compiler(guidProject)
                    {
                        JverCompiler = this,
                        ProjectFilePath = Model.Instance.GetProjectPath( guidProject )
                    };
                }                
                ResourceMgr.Initialize( guidProject );
                result = _externVarsCompiler.GetMacroExternVars(sXmlMacroDocContent);
            }
            catch(Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Cannot get extern variables: " + ex.Message );
            }
            WarningLogger.SuppressOutput = false;
            ErrorLogger.SuppressOutput = false;

            return result;
        }

        /// <summary>
        /// The ReferenceEquals check leaves the fields alone if a newer build has replaced them. A
        /// cancelled task reports BuildFinishedWithState, a completed one
        /// BuildFinishedSuccessfully, and a faulted one neither. Wait(0) rethrows the task's
        /// exceptions as an AggregateException whose inner exceptions are traced, and the task is
        /// disposed in every case.
        /// </summary>
        private void HandleCompileResult(Task compilerTask)
        {
            lock (_gate)
            {
                if (ReferenceEquals(compilerTask, this.CompilerTask))
                {
                    this.CompilerTask = null;
                    this.CancelToken = null;
                }
            }
            if (compilerTask.IsCanceled)
            {
                this.JvsCallback.LogInfo(LogInfoType.LogInfoType_BuildFinishedWithState, "", 0);
            }
            else if ((!compilerTask.IsFaulted) && compilerTask.IsCompleted)
            {
                this.JvsCallback.LogInfo(LogInfoType.LogInfoType_BuildFinishedSuccessfully, "", 0);
            }
            try
            {
                compilerTask.Wait(0);
            }
            catch (AggregateException ae)
            {
                foreach (Exception e in ae.InnerExceptions)
                {
                    Trace.WriteLine(e);
                }
            }
            finally
            {
                compilerTask.Dispose();
            }
        }
    }
}
