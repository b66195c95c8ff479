/*
 * Runs device-update requests on a background service thread. A request either checks whether a
 * device answers at an IP address, or uploads a cab file to the device over FTP and then starts a
 * program there with that file as its argument. ConcreteWorker takes each request, dispatches on
 * its service type and reports state and messages back through the dialog's UpdateViewConnState
 * property and its Invoke_ methods. The FTP helpers list, delete and upload files, while the
 * callback sink answers availability, free-space and remote-execution queries. The dialog and sink
 * references are shared with the thread and cleared when it terminates, so most paths check them
 * before use.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Solnolia.Common.COM;
using Solnolia.Common.Components.AsyncService;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVWorkspaceModel;

namespace Solnolia.Controls.Dialogs.DeviceUpdater
{
    /// <summary>
    /// Drives the DlgDeviceUpdater from the service thread set up by the base class; all
    /// user-facing output goes through the dialog's invoke methods or the trace log.
    /// </summary>
    [ComVisible(false)]
    public sealed class DeviceUpdaterWorker : AsyncServiceBase
    {
        private DlgDeviceUpdater              _view;
        private IJVSCallbackSink              _callbackSink;
        /// <summary>
        /// Together with _lastAdress, this holds the most recently tested address and whether its
        /// last test succeeded; CheckForLastAdress reads both.
        /// </summary>
        private bool                          _lastAdressValid;
        private string                        _lastAdress = string.Empty;

        #region Construction & Destruction ...
        /// <summary>
        /// The base is configured with an STA apartment thread and a 100 wait cycle; exceptions
        /// during setup are only traced, so a failure leaves the worker without a view or sink.
        /// </summary>
        public DeviceUpdaterWorker(DlgDeviceUpdater view, IJVSCallbackSink sink)
            : base(true, WaitCycle.cycle100, "DeviceUpdaterWorker", ApartmentState.STA)
        {
            try
            {
                _view         = view;
                _callbackSink = sink;
                // ConcreteWorker becomes the Worker delegate of the base service, receiving each
                // queued request.
                Worker = ConcreteWorker;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        }
        #endregion

        #region Event-Handler
        /// <summary>
        /// Drops the dialog and sink references before the thread ends, so a request handled
        /// afterwards finds _view null and returns at once in ConcreteWorker.
        /// </summary>
        protected override bool BeforeTerminateThread()
        {
            _view         = null;
            _callbackSink = null;

            return base.BeforeTerminateThread();
        }
        #endregion

        /// <summary>
        /// Dispatches one request and does nothing when the argument is not a
        /// DeviceUpdaterServiceRequest or the view is gone. Args are positional. For
        /// CopyFilesOverIP, index 0 is the FTP upload URI, 1 the address, 2 the cab file and 3 the
        /// destination folder. For TestIPAdressOverTelNet, index 0 is the address string.
        /// </summary>
        private void ConcreteWorker(AsyncServiceRequest args)
        {
            var deviceUpdaterServiceRequest = args as DeviceUpdaterServiceRequest;
            if (deviceUpdaterServiceRequest == null)
                return;
            if (_view == null)
                return;
            switch (deviceUpdaterServiceRequest.GetServiceType)
            {
                case DeviceUpdaterServiceType.CopyFilesOverIP:
                {
                    string             sourceUri      = deviceUpdaterServiceRequest.Args[0] as string;
                    JVIPAdress         actAdress      = deviceUpdaterServiceRequest.Args[1] as JVIPAdress;
                    CabFile            cfItem         = deviceUpdaterServiceRequest.Args[2] as CabFile;
                    string                    destPath       = deviceUpdaterServiceRequest.Args[3] as string;                          
                    // Because of the as casts, a null entry and an entry of the wrong type both
                    // make parmsValid false, and the request is dropped without any status update.
                    bool parmsValid = sourceUri   != null && 
                                      actAdress   != null &&
                                      cfItem      != null &&
                                      destPath    != null;
                    if (!parmsValid)
                        return;
                    // Only a Connected dialog is switched to OnUpdating; any other state is left
                    // as it is.
                    if (_view.UpdateViewConnState == DlgDeviceUpdater.ConnectionState.Connected)
                        _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.OnUpdating;
                    // When the file already exists, the user is offered its deletion; true comes
                    // back only if the file is still there afterwards, which sets FileNotFound,
                    // and the upload is attempted either way.
                    if (!IsFileAvailableOnDeviceOverFtp(sourceUri, actAdress, true))
                        _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.FileNotFound;
                
                    bool retVal = false;
                    // Exceptions from the upload are shown and traced with newlines turned into
                    // spaces; retVal stays false, so the else branch marks the update as failed.
                    try
                    {
                        retVal = CopyFileOverFtp(sourceUri, actAdress, cfItem);
                    }
                    catch (Exception e)
                    {
                        var errorMessage = String.Format("Cannot copy file {0}\n{1}", cfItem.CabFileFullPath, e.Message);
                        _view.Invoke_UpdateConnectionStatus(errorMessage, true);
                        Model.Instance.TraceEvent(JVTraceEventType.Error, 0, errorMessage.Replace('\n', ' '));
                    }
                    if (retVal)
                    {
                        _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.UpdatingSuccessful;
                        _view.Invoke_UpdateConnectionStatus("JVSetup.cab successfully copied to device: " + actAdress.GetIPAdress() + Environment.NewLine + "Updating the device!", true);
                        _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.ExecuteApp;

                        // Builds the argument string for the remote program. With destPath "Apps"
                        // and cab name "JVSetup.cab" it becomes  /noaskdest "\Apps\JVSetup.cab".
                        // With an empty destPath it becomes  /noaskdest "\JVSetup.cab", a path
                        // directly under the root.
                        var parameters = string.Empty;
                        parameters += " /noaskdest";
                        parameters += " \"\\";

                        if (!string.IsNullOrEmpty(destPath)) //if the destpath param is set in the sink the extracted files will be copied here
                            parameters = parameters + destPath + "\\";

                        parameters = parameters + cfItem.CabFileName + "\"";

                        if (!ExecuteFileOverTelnet(@"/Windows/wceload.exe", parameters, actAdress))
                        {
                            _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.FileNotFound;
                            _view.Invoke_UpdateConnectionStatus("Unknown Error" + Environment.NewLine + "Cannot update the device: " + actAdress.GetIPAdress() + @"!", true);
                            break;
                        }
                        _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.UpdatingSuccessful;
                        _view.Invoke_UpdateConnectionStatus("Download done. Please have a look at the device for further instructions.", true);
                        _view.Invoke_Messagebox("Download done. Please have a look at the device for further instructions.", "", MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                    }
                    else
                        _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.UpdatingFailed;
                }
                break;

                case DeviceUpdaterServiceType.TestIPAdressOverTelNet:
                {
                    // A missing or non-string address ends the request without touching the dialog
                    // state.
                    var testAdress = deviceUpdaterServiceRequest.Args[0] as string;
                    if (testAdress == null)
                        return;

                    _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.TryConnecting;
                    // The "Validating" line is posted unless CheckForLastAdress reports this
                    // address as already known and valid, so repeated checks of a connected device
                    // do not reprint it.
                    if (!CheckForLastAdress(testAdress))
                        _view.Invoke_UpdateConnectionStatus("Validating the device with the IP: " + testAdress, false);
                    if (TestIpAdressOverTelnet(testAdress))
                    {
                        _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.Connected;
                        _view.Invoke_UpdateConnectionStatus(testAdress + ": Connected via Ethernet", true);
                        // This outcome is remembered for the next CheckForLastAdress call on the
                        // same address.
                        _lastAdressValid = true;
                    }
                    else
                    {
                        _view.UpdateViewConnState = DlgDeviceUpdater.ConnectionState.NoConnection;
                        // TryConnectionTimes comes from the dialog; a successful test resets it
                        // through ResetConnectionTimes.
                        _view.Invoke_UpdateConnectionStatus(String.Format("{0}: Connection failed, tried {1} times", testAdress, _view.TryConnectionTimes), false);
                        _lastAdressValid = false;

                    }
                }
                break;
            }
        }

        private bool CheckForLastAdress(string newAdress)
        {
            if (string.IsNullOrEmpty(_lastAdress))
            {
                _lastAdress = newAdress;
                return false;
            }
            if (string.IsNullOrEmpty(newAdress))
            {
                _lastAdress = string.Empty;
                _lastAdressValid = false;
                return true;
            }
            if (newAdress.Equals(_lastAdress))
                return _lastAdressValid;

            _lastAdress      = newAdress;
            _lastAdressValid = false;
            return false;
     }

        /// <summary>
        /// Succeeds only when a sink is present, the address is non-empty and the sink's
        /// IsJVERAvailable returns true; success also resets the dialog's retry counter.
        /// </summary>
        private bool TestIpAdressOverTelnet(string testAdress)
        {
            if (_callbackSink    != null &&
                !string.IsNullOrEmpty(testAdress) &&
                _callbackSink.IsJVERAvailable(testAdress))
            {
                _view.ResetConnectionTimes();
                return true;
            }                                               
            return false;
        }

        /// <summary>
        /// Uploads the cab file to uri in three stages: a free-space check through the sink,
        /// streaming the file in 2048-byte blocks with progress updates, then reporting the result.
        /// Returns true only when every block was written and the stream flushed without an
        /// exception.
        /// </summary>
        private bool CopyFileOverFtp(string uri, JVIPAdress actAdress, CabFile cfItem)
        {
            if (string.IsNullOrEmpty(uri) ||
                actAdress == null ||
                cfItem    == null ||
                !cfItem.IsValid ||
                _view     == null ||
                _callbackSink == null)
            {
                Trace.WriteLine("CopyFileOverFtp - Not all params are valid! or other Error");
                return false;
            }
            if(_view != null)
                _view.Invoke_UpdateConnectionStatus("Checking the free space on the device: " + actAdress.GetIPAdress(), false);

            var root = string.Empty;
            var pos = uri.LastIndexOf("/", StringComparison.Ordinal);
            if (pos >= 0)
                root = uri.Substring(0, pos + 1);

            ulong space = 0;
            try
            {
                space = _callbackSink.GetAvailableStorageSpace(actAdress.GetIPAdress(), root);
                var stroageSize = Convert.ToUInt64(cfItem.CabFileInfo.Length);
                // The sink's values 0 and 2 are turned into an exception, so the catch block can
                // tell them apart by space. The catch treats 0 as an unreachable device and 2 as a
                // device that cannot report free space. Any other value must be strictly greater
                // than the file length to continue.
                if (space == 0 || space == 2)
                    throw new InvalidOperationException("Free space not reported by the device");
                if ((space != 2) && (space != 0) && space <= stroageSize )
                {
                    var errorMessage = String.Format("Not enough space available on the device {0}, available: {1}, required: {2}",
                                                     actAdress.GetIPAdress(),
                                                     JetFileUtils.FormatFileSize(space),
                                                     JetFileUtils.FormatFileSize(stroageSize));
                    if (_view != null)
                        _view.Invoke_UpdateConnectionStatus(errorMessage, true);
                    Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Update display - Copy over Ip: " + errorMessage);
                    return false;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                // space is also still 0 when GetAvailableStorageSpace itself threw, so that case
                // is reported as an unavailable device too.
                if (space == 0)
                {
                    Trace.WriteLine("Error while connecting to the device! Device not available");
                    if (_view != null)
                        _view.Invoke_Messagebox("The device is not available" + Environment.NewLine + "Updating aborted!", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    return false;
                }
                // For 2 the user decides: answering Yes falls through to the upload, while No or a
                // missing dialog abandons it.
                if (space == 2)
                {
                    Trace.WriteLine("Error while connecting to the device! Old TelnetServer version! (min. 2.1)");
                    // checking the free space is not supported by the device!
                    if (_view != null)
                    {
                        var result = _view.Invoke_Messagebox("The device contains an old Telnet Server Version" + Environment.NewLine +
                                                "Checking the Device for enough space is not possible!" + Environment.NewLine +
                                                "Are you sure that the device got enough free space in its root path?" + Environment.NewLine +
                                                "Do you want to continue?", "Attention!", MessageBoxButtons.YesNo, MessageBoxIcon.Question, true);
                        if (result == DialogResult.No)
                        {
                            Trace.WriteLine("Old Telnet Server version: User aborted updating");
                            return false;
                        }

                    }
                    else
                        return false;
                }
                else 
                {
                    // Reached when an exception occurs after the sink returned a value other than
                    // 0 or 2.
                    Trace.WriteLine("Unknown Error while Updating the device");
                    if (_view != null)
                        _view.Invoke_Messagebox("Unknown Error while Updating the device" + Environment.NewLine +
                                                "Updating aborted!", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                    return false;
                }
            }
            // Progress starts at 1 percent before any byte is sent.
            if (_view != null)
            {
                _view.Invoke_UpdateConnectionStatus("Copy the file to device: " + actAdress.GetIPAdress() +
                                                    Environment.NewLine + "Percent done: 1 ", false);
                _view.Invoke_SetProgressBarVisible(true);
                _view.Invoke_SetProgressBarProgress(1);
            }
               
            var request = (FtpWebRequest)WebRequest.Create(uri);

            // Without a password, the user name is sent with an empty password.
            request.Credentials = actAdress.IsPasswordSet() ?
                                      new NetworkCredential(actAdress.GetUser(), actAdress.GetPassword()) :
                                      new NetworkCredential(actAdress.GetUser(), string.Empty);
            // A null Proxy makes FtpWebRequest connect to the device directly instead of through a
            // configured proxy.
            request.Proxy                                                = null;
            request.Method                                               = WebRequestMethods.Ftp.UploadFile;
            request.UseBinary                                            = true;
            // ContentLength is taken from the local file length, which is exactly what the loop
            // below streams.
            request.ContentLength                                        = cfItem.CabFileInfo.Length;
            const int buffLength = 2048;
            var buff = new byte[buffLength];

            using(var fs = cfItem.CabFileInfo.OpenRead())
            {
                Stream requestStream = null;
                try
                {

                    requestStream = request.GetRequestStream();

                    int contentLen = fs.Read(buff, 0, buffLength);

                    // percentPerRun equals 2048 * 100 / length, the percentage of the file that
                    // one 2048-byte block represents. A 2,048,000-byte file gives 0.1 percent per
                    // block and an update every 10 blocks, one per percent. Files under 204,800
                    // bytes give showMessagesAfterXRuns 0, which calls never equals after
                    // incrementing, so no intermediate percentages appear.
                    const int bytesPerRun = 2048 * 100; //show a message after X written bytes
                    var percentPerRun = (double)bytesPerRun / cfItem.CabFileInfo.Length;//percent done after 1 Run (2048 * X bytes written)
                    var showMessagesAfterXRuns = (int)Math.Floor(1/percentPerRun); //wait until 1 percent done and then show message,...
                    double percentDone = 0;
                    int calls = 0;

                    // Each pass writes the block read last and reads the next; a read of 0 bytes
                    // at end of file ends the loop.
                    while (contentLen != 0)
                    {
                        requestStream.Write(buff, 0, contentLen);
                        contentLen = fs.Read(buff, 0, buffLength);

                        calls ++;
                        if(calls == showMessagesAfterXRuns)
                        {
                            // percentDone is reported before this block's share is added, so the
                            // value shown lags one block behind.
                            ShowProgressPercents(percentDone, actAdress.GetIPAdress());
                            calls = 0;
                        }
                        percentDone += percentPerRun;
                    }
                    requestStream.Flush();
                    
                    if(_view != null)
                    {
                        _view.Invoke_UpdateConnectionStatus("Copy the file to device: " + actAdress.GetIPAdress() +
                                                                     Environment.NewLine + "Done!", true);
                        _view.Invoke_SetProgressBarVisible(false);
                    }
                    // The request stream is closed before returning; the using block also disposes
                    // fs.
                    requestStream.Close();
                    fs.Close();
                    Trace.WriteLine("Copy the file to device: " + actAdress.GetIPAdress() + "Done!");
                    return true;
                }
                catch (Exception e)
                {
                    string message;
                    // Socket errors include their error code in the message shown and traced.
                    if(e is SocketException)
                    {
                        var se = (SocketException)e;
                        message = String.Format("Socket error {0}: {1}", se.ErrorCode, se.Message);
                    }
                    else
                        message = "Error: " + e.Message;

                    if (_view != null)
                        _view.Invoke_UpdateConnectionStatus(message, true);
                    Model.Instance.TraceEvent(JVTraceEventType.Error, 0, message);
                }
                // Reached only after an exception: the streams are closed, and the progress bar is
                // reset to 0 and hidden.
                if( requestStream != null)
                    requestStream.Close();
                fs.Close();

                if (_view != null)
                {
                    _view.Invoke_UpdateConnectionStatus("Copy the file to device: " + actAdress.GetIPAdress() +
                                                        Environment.NewLine + "failed!", true);
                    _view.Invoke_SetProgressBarProgress(0);
                    _view.Invoke_SetProgressBarVisible(false);
                }
            }
            return false;
        }

        /// <summary>
        /// Values above 100 are clamped and the rest rounded up, so 0.3 shows as 1 and 99.1 as 100;
        /// negative values are ignored.
        /// </summary>
        private void ShowProgressPercents(double percentDone, string ipAress)
        {
            if(percentDone < 0)
                return;
            if (percentDone > 100)
                percentDone = 100;
            var roundedPercentsDone = (int)Math.Ceiling(percentDone);
            if (_view != null)
            {
                    _view.Invoke_UpdateConnectionStatus("Copy the file to device: " + ipAress +
                                                        Environment.NewLine + "Percent done: " + roundedPercentsDone.ToString(CultureInfo.InvariantCulture), false);
                _view.Invoke_SetProgressBarProgress(roundedPercentsDone);
            }
        }

       
        /// <summary>
        /// Deletes the file at uri with the address's credentials and traces the server's reply
        /// text. Any exception counts as failure, and false is returned after closing a response if
        /// one was obtained.
        /// </summary>
        private bool DeleteFileOverFtp(string uri, JVIPAdress actAdress)
        {
            if (string.IsNullOrEmpty(uri) ||
                actAdress == null)
            {
                Trace.WriteLine("DeleteFileOverFtp - Not all params are valid!");
                return false;
            }
            var request = (FtpWebRequest)WebRequest.Create(uri);
            request.Credentials = actAdress.IsPasswordSet() ?
                                  new NetworkCredential(actAdress.GetUser(), actAdress.GetPassword()) :
                                  new NetworkCredential(actAdress.GetUser(), string.Empty);
            request.Proxy                              = null;
            request.Method                             = WebRequestMethods.Ftp.DeleteFile;

            WebResponse response = null;
            try
            {
                response = request.GetResponse();
            
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    Trace.WriteLine(reader.ReadToEnd());
                    Trace.WriteLine("Delete the File: " + uri + " on Device: " + actAdress + " was successful");
                }               
                response.Close();
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());        
       
            }
            if(response != null)
                response.Close();
            Trace.WriteLine("Delete the File: " + uri + " on Device: " + actAdress + " failed");
            return false;
         }
        
        /// <summary>
        /// Lists the directory part of the URI with the FTP NLST command and treats the file as
        /// present when its name occurs anywhere in the listing text. This is an ordinal substring
        /// match, so a longer name containing it also counts. Returns true when the file is on the
        /// device and stays there. Returns false when it is absent, was deleted or the listing
        /// failed.
        /// </summary>
        private bool IsFileAvailableOnDeviceOverFtp(string uriAndFileName, JVIPAdress actAdress, bool askForDelete)
        {
            if (string.IsNullOrEmpty(uriAndFileName) ||
                actAdress == null)
            {
                Trace.WriteLine("IsFileAvailableOnDeviceOverFtp - Not all params are valid!");
                return false;
            }
            var fileName = string.Empty;
            var path = string.Empty;
            var pos = uriAndFileName.LastIndexOf("/", StringComparison.Ordinal);
            if(pos == -1)
                pos = uriAndFileName.LastIndexOf("\\", StringComparison.Ordinal);
            if (pos >= 0)
            {
                path = uriAndFileName.Substring(0, pos + 1);
                fileName = uriAndFileName.Substring(pos+1, uriAndFileName.Length - pos -1);
            }

            var request = (FtpWebRequest)WebRequest.Create(path);
            request.Credentials = actAdress.IsPasswordSet() ?
                                      new NetworkCredential(actAdress.GetUser(), actAdress.GetPassword()) :
                                      new NetworkCredential(actAdress.GetUser(), string.Empty);
            request.Proxy       = null;
            request.Method      = "NLST";
        
            try
            {
                var retVal = false;
                var response = request.GetResponse();
            
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    var content = reader.ReadToEnd();
                    Trace.WriteLine(content);
                    var index = content.IndexOf(fileName, StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        retVal = true;
                        Trace.WriteLine("File: " + uriAndFileName + " available on Device: " + actAdress);
                        var deleteIt = false;
                        // Only the upload path asks; ExecuteFileOverTelnet passes false, so there
                        // a found file simply returns true.
                        if (askForDelete)
                        {
                            var result = _view.Invoke_Messagebox("The device contains the file: " + uriAndFileName + Environment.NewLine +
                                                                 "Do you want to delete this file!", "Attention!", MessageBoxButtons.YesNo, MessageBoxIcon.Question, true);
                            if (result == DialogResult.Yes)
                            {
                                deleteIt = true;
                                retVal   = false;
                            }
                        }
                        // A failed delete shows a message box and keeps retVal true, since the
                        // file is still on the device.
                        if (deleteIt)
                        {
                            if(!DeleteFileOverFtp(uriAndFileName, actAdress))
                            {
                                MessageBox.Show(@"Cannot delete file: " + uriAndFileName);
                                Trace.WriteLine(@"Cannot delete file: " + uriAndFileName);
                                retVal = true;
                            }
                            else
                                retVal = false;
                        } 
                    }
                    else
                        Trace.WriteLine("File: " + uriAndFileName + " not available on Device: " + actAdress);
                }               
                response.Close();
                return retVal;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());        
       
            }

            Trace.WriteLine("Finding the File: " + uriAndFileName + " on Device: " + actAdress + " failed");
            return false;
        }

        private bool ExecuteFileOverTelnet(string apppath, string parameters, JVIPAdress actAdress)
        {
            if (string.IsNullOrEmpty(apppath) ||
                actAdress == null)
            {
                Trace.WriteLine("ExecuteFileOverTelnet - Not all params are valid!");
                return false;
            }
            var uri = "ftp://" + actAdress.GetIPAdress() + apppath;
            var res = IsFileAvailableOnDeviceOverFtp(uri, actAdress, false);
            if (!res)
            {
                Trace.WriteLine("ExecuteFileOverTelnet - File on device not available: " + uri);
                return false;
            }
            var fullpath = apppath.Replace(@"/", @"\");
            
            if (_callbackSink.ExecuteApp(actAdress.GetIPAdress(), fullpath, parameters))
            {
                Trace.WriteLine("Execute File: " + uri + " successful!");
                return true;
            }
            Trace.WriteLine("Execute File: " + uri + " not successful!");
            return false;
        }
    }
}
