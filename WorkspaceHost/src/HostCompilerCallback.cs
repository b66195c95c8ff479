// Stands in for the native main window's compiler callback (IJvsCallback, handed to Solnolia.JVERCompilerDotNet's JverCompilerDotNet
// through SetComSink; that program is not in this repository): it answers the compiler's queries from the
// installation's platform templates, converts and copies images with System.Drawing, writes the build text to
// the build message window, the error count to the output and message windows, and starts the post-build step
// when a build has finished. The compiler's own errors and warnings reach the output window through JetControls's
// OutputListController.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.OutputWindow;
using Solnolia.JetComponentFactory.Native;
using Solnolia.JVERCompilerDotNet;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVWorkspaceModel;

namespace WorkspaceHost
{
    public unsafe class HostCompilerCallback : IJvsCallback
    {
        private readonly HostModelSink _modelSink;
        private readonly Model _model;
        private readonly JverCompilerDotNet _compiler = new JverCompilerDotNet();
        private readonly AutoResetEvent _finished = new AutoResetEvent(false);
        private int _platformId;

        public HostCompilerCallback(HostModelSink modelSink, Model model)
        {
            _modelSink = modelSink;
            _model = model;
            _compiler.Initialize();
            _compiler.SetComSink(Marshal.GetIUnknownForObject(this));
        }

        /// <summary>
        /// Saves the projects and builds them one after the other on a worker task, as the host's Build and
        /// Build all do; the task ends when the last build has finished.
        /// </summary>
        public Task Build(IEnumerable<Guid> projects)
        {
            List<Guid> guids = new List<Guid>(projects);
            foreach (Guid guidProject in guids)
                _model.SaveProject(guidProject, true, true, false);
            return Task.Run(() =>
            {
                foreach (Guid guidProject in guids)
                {
                    ProjectGuid = guidProject;
                    _finished.Reset();
                    _compiler.DoExecute(_model.GetProjectPath(guidProject));
                    while (_compiler.IsRunning())
                        Thread.Sleep(100);
                    // The finish message follows the end of the build's task; a faulted build sends none.
                    _finished.WaitOne(1000);
                }
            });
        }

        /// <summary>The project of the running build.</summary>
        public Guid ProjectGuid { get; set; }

        public void SetPlatform(int platformId)
        {
            _platformId = platformId;
        }

        /// <summary>"WholePlatformXMLStream": the platform template of the project's platform.</summary>
        public string QueryInfo(string query)
        {
            JVPlatformTemplate template = query == "WholePlatformXMLStream" ? JVPlatformMgr.GetPlatformTemplate((PlatformType)_platformId) : null;
            return template == null ? string.Empty : template.XmlRoot.OwnerDocument.OuterXml;
        }

        /// <summary>The text goes to the build message window; a finished build starts the post-build step.</summary>
        public void LogInfo(LogInfoType type, string text, int objectId)
        {
            if (!string.IsNullOrEmpty(text))
                _modelSink.WriteToBuildMessageWindow(text);
            if (type == LogInfoType.InfoFinished)
                _model.StartPostBuild(ProjectGuid);
            if (type == LogInfoType.InfoFinished || type == LogInfoType.InfoAbortion)
                _finished.Set();
        }

        public string Base64Decode(string sText)
        {
            return string.IsNullOrWhiteSpace(sText) ? null : System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(sText)).TrimEnd('\0');
        }

        public void SetErrorCount(int errorCount)
        {
            string text = "Build of " + _model.GetProjectFromGuid(ProjectGuid)?.Name + " finished: " + errorCount + " error(s)";
            OutputListController.AddItem(ProjectGuid, -1, (int)(errorCount > 0 ? LogInfoType.Error : LogInfoType.Information), text, 0);
            TraceLoggerListener.Instance.WriteToMessageWindow(errorCount > 0 ? TraceEventType.Error : TraceEventType.Information, 0, text);
        }

        /// <summary>The colour of the image's top left pixel as a COLORREF; -1 when the image cannot be read.</summary>
        public int FindTransparentColor(string imageFilePath)
        {
            try
            {
                using (Bitmap bitmap = new Bitmap(imageFilePath))
                    return ColorTranslator.ToWin32(bitmap.GetPixel(0, 0));
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public string GetCompilerSettings()
        {
            return string.Empty;
        }

        public void WriteBuildInfo(string text)
        {
            _modelSink.WriteToBuildMessageWindow(text);
        }

        /// <summary>Draws the image in the given size and saves it to the target file.</summary>
        public bool ConvertImage(string sourceFilePath, string targetFilePath, double width, double height, bool transparent, int transparentColor)
        {
            using (Image source = Image.FromFile(sourceFilePath))
            using (Bitmap target = new Bitmap(source, Math.Max(1, (int)width), Math.Max(1, (int)height)))
            {
                if (transparent)
                    target.MakeTransparent(ColorTranslator.FromWin32(transparentColor));
                target.Save(targetFilePath);
            }
            return true;
        }

        /// <summary>Copies an image that System.Drawing can read.</summary>
        public bool CopyImage(string sourceFilePath, string targetFilePath, bool checkValidForQt)
        {
            using (Image.FromFile(sourceFilePath))
                File.Copy(sourceFilePath, targetFilePath, true);
            return true;
        }

        /// <summary>The id of a pool object (the pointer is the host's own native object).</summary>
        public int GetObjectIDFromObjectPointer(Guid guidProject, int nObjectPointer)
        {
            return nObjectPointer == 0 ? 0 : (int)((INativeBaseObject*)new IntPtr(nObjectPointer).ToPointer())->GetObjectId();
        }
    }
}
