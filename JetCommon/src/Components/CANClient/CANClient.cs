/*
 * Uploads files from the PC to a device over a CAN connection through the native Jet32 library.
 * Connect stores the library handle that later calls pass, and Disconnect or Dispose clears it.
 * Store is the main path. It normalizes the target path and creates each missing folder from the
 * root down through MakePath. It then opens the remote file, streams the local file in fixed
 * chunks, and closes the remote file in a finally block. Errors found by this class are kept in
 * two fields, which GetLastError reports ahead of the library's own last error. The path, file and
 * CRC operations clear these fields first.
 */
namespace Solnolia.Common.Components.CANClient
{
    using System;
    using System.Runtime.InteropServices;
    using System.IO;
    using System.Text;

    using Solnolia.Jet32DotNet;


    /// <summary>
    /// Holds one library handle at a time; a handle of 0 means no connection, which Disconnect and
    /// FileExists check before calling into the library.
    /// </summary>
    public class CANUpLoader : IDisposable
    {
        /// <summary>
        /// Device paths use this character as separator; MakeCANPath turns backslashes into it.
        /// </summary>
        private const char DirSeperatorCAN = '/';


        /// <summary>
        /// Both structures are passed by ref to the connect call, so whatever that call writes into
        /// them stays in these fields.
        /// </summary>
        private Solnolia.Jet32DotNet.Jet32.INTERFACEPARAMWDotNet _interfaceParam;
        private Solnolia.Jet32DotNet.Jet32.CONNECTINFODotNet _connectInfo;
        /// <summary>
        /// Filled by the connect call; 0 while not connected.
        /// </summary>
        private int _jet32Handle;

        /// <summary>
        /// Error recorded by this class itself; a non-zero id makes GetLastError return this pair
        /// instead of asking the library.
        /// </summary>
        private uint _otherErrorId;
        private string _otherErrorMsg;

        private const int JET32_FILEOPENFLAGS_WRITE = 0x00000001; // Open/Create file for writing
        private const uint MS_USERERROR = 0x20000000;
        private const uint JET32_ERR_BASE = (MS_USERERROR + 0x1000); // Standard error codes
        /// <summary>
        /// Works out to 0x20000000 + 0x1000 + 0x3EC = 0x200013EC, the code GetFileCRC compares with
        /// the library's last error.
        /// </summary>
        private const uint JET32_ERR_FILE_FILE_NOT_FOUND = (JET32_ERR_BASE + 0x3EC);

        public Connection ConnectionData { get; private set; }

        /// <summary>
        /// Only prepares the structures; no connection is made until Connect is called.
        /// </summary>
        public CANUpLoader(Connection connection)
        {
            this.ConnectionData = connection;
            _connectInfo = new Solnolia.Jet32DotNet.Jet32.CONNECTINFODotNet();
            // Each structure's size field is set to its marshaled size before the structure is
            // handed to the native library.
            _connectInfo.dwSize = (uint)Marshal.SizeOf(_connectInfo);
            _interfaceParam = new Solnolia.Jet32DotNet.Jet32.INTERFACEPARAMWDotNet();
            _interfaceParam.dwStructSize = (uint)Marshal.SizeOf(_interfaceParam);
            _jet32Handle = 0;
        }

        /// <summary>
        /// Connect to CAN Hardware
        /// </summary>
        /// <param name="forceSTX">use STX protocol always</param>
        /// <returns>true if the connection was established</returns>
        public bool Connect(bool forceSTX)
        {
            // The interface value depends on forceSTX; the node id, baud rate, timeout, port,
            // interrupt and the device and interface indexes are copied from ConnectionData below.
            _interfaceParam.jet32Interface = (forceSTX ? (Solnolia.Jet32DotNet.Jet32.JET32INTERFACEDotNet)8 : (Solnolia.Jet32DotNet.Jet32.JET32INTERFACEDotNet)7);
            // The node id is cast to a byte, so in an unchecked context only its low 8 bits are
            // kept: 300 becomes 44.
            _interfaceParam.byCanNodeId = (Byte)this.ConnectionData._CAN_NodeId;
            _interfaceParam.connectParam.dwBaudrate = ConnectionData._CAN_Baudrate;
            _interfaceParam.connectParam.dwTimeout = ConnectionData._CAN_TimeoutInMilliseconds;
            _interfaceParam.dwCanIOPort = ConnectionData._CAN_Port;
            _interfaceParam.wCanInterrupt = ConnectionData._CAN_Interrupt;
            _interfaceParam.nCanDeviceIdx = (int)ConnectionData._CAN_DeviceId;
            _interfaceParam.nCanInterfaceIdx = (int)ConnectionData._CAN_InterfaceId;
            _interfaceParam.nControllerType = 254;

            // A non-zero result counts as connected; the handle written by the library is what
            // every later call passes.
            int result = Solnolia.Jet32DotNet.Jet32.Jet32ConnectExW(ref _interfaceParam, ref _jet32Handle, ref _connectInfo);

            return (result != 0);
        }

        /// <summary>
        /// Disconnect from CAN Hardware
        /// </summary>
        public void Disconnect()
        {
            // Does nothing when not connected; clearing the handle makes FileExists and later
            // Disconnect calls see no connection.
            if (_jet32Handle != 0)
            {
                Solnolia.Jet32DotNet.Jet32.Jet32Disconnect(_jet32Handle);
                _jet32Handle = 0;
            }
        }

        /// <summary>
        /// Check if CAN file exists
        /// </summary>
        /// <param name="fullFileName">CAN fully qualified file name</param>
        /// <returns>true if CAN file exists</returns>
        public bool FileExists(string fullFileName)
        {
            if (_jet32Handle == 0)
                return false;

            // The library's return value is not checked; the answer comes only from nFileExists,
            // which starts at 0, so it reads as not found unless the library sets it.
            int nFileExists = 0;

            Solnolia.Jet32DotNet.Jet32.Jet32FileExists(_jet32Handle, fullFileName, ref nFileExists);

            return (nFileExists != 0);
        }

        /// <summary>
        /// convert the current full file name to CAN format
        /// </summary>
        /// <param name="path">absolute file name or directory path</param>
        /// <returns>path using '/' separators, starting with '/' and without trailing separator</returns>
        public static string MakeCANPath(string path)
        {
            // Normalize the path to use '/' and end without path separator
            string normalPath = path.Replace('\\', DirSeperatorCAN).TrimEnd(new char[] { '\\', DirSeperatorCAN });

            // If path doesn't start with a path separator insert it
            if (normalPath.Length == 0 || normalPath[0] != DirSeperatorCAN)
                normalPath = DirSeperatorCAN + normalPath;

            // Example: 'dir\sub\' becomes 'dir/sub/', is trimmed to 'dir/sub' and returned as
            // '/dir/sub'; an empty string or '/' gives '/'.
            return normalPath;
        }

        internal string AppendCANPath(string path, string fragment)
        {
            // Adds a separator only when path does not already end in one, so appending 'a' to ''
            // or to '/' gives '/a' either way.
            if (path.Length == 0 || path[path.Length - 1] != DirSeperatorCAN)
                path += DirSeperatorCAN;
            return path + fragment;
        }


        internal string[] MakeDirectoryList(string path)
        {
            // Build a list of the folders
            path = MakeCANPath(path);
            // The normalized path starts with '/', so the first element is empty: '/a/b' splits
            // into '', 'a' and 'b'.
            return path.Split(DirSeperatorCAN);
        }

        /// <summary>
        /// Initialize internal error 
        /// </summary>
        internal void ResetInternalError()
        {
            // Called at the start of the path, file and CRC operations so GetLastError falls back
            // to the library's error unless that operation records its own.
            _otherErrorId = 0;
            _otherErrorMsg = string.Empty;
        }

        public bool GetCurrentDirectory(out string path)
        {
            this.ResetInternalError();
            path = string.Empty;

            // Holds up to 1024 characters; its capacity is passed as the maximum length the
            // library may write.
            StringBuilder sb = new StringBuilder(1024);

            if (Solnolia.Jet32DotNet.Jet32.Jet32GetCurrentDirectory(_jet32Handle, sb, sb.Capacity) != 0)
            {
                path = sb.ToString();
                return true;
            }

            return false;
        }

        public bool ChangeDirectory(string path)
        {
            this.ResetInternalError();

            // Relative input is made absolute from the root, so 'data' becomes '/data'.
            path = MakeCANPath(path);

            if (Solnolia.Jet32DotNet.Jet32.Jet32SetCurrentDirectory(_jet32Handle, path) == 0)
                return false;

            return true;
        }

        public bool MakePath(string path)
        {
            this.ResetInternalError();
            path = MakeCANPath(path);

            // Check if already there
            string oldPath;
            // Nothing is created when the device already sits in the target folder; the check is
            // an exact string match against the normalized path.
            if (GetCurrentDirectory(out oldPath) && oldPath == path)
                return true;

            // Change to the requested path or create it
            string currentCANPath = string.Empty;
            // For '/a/b' the loop visits '/', '/a' and '/a/b' in turn, because the empty first
            // element turns into the root.
            string[] canDirs = this.MakeDirectoryList(path);
            foreach (string dirName in canDirs)
            {
                currentCANPath = this.AppendCANPath(currentCANPath, dirName);

                // Each level is first entered and only created and entered again if that fails, so
                // existing folders are left alone; on success the device's current directory ends
                // at the full path.
                if (Solnolia.Jet32DotNet.Jet32.Jet32SetCurrentDirectory(_jet32Handle, currentCANPath) == 0)
                {
                    // Try to make it
                    if (Solnolia.Jet32DotNet.Jet32.Jet32STXCreateDirectory(_jet32Handle, currentCANPath) == 0)
                        return false;

                    // Try again to use it.
                    if (Solnolia.Jet32DotNet.Jet32.Jet32SetCurrentDirectory(_jet32Handle, currentCANPath) == 0)
                        return false;
                }
            }

            return true;
        }

        public bool GetFileCRC(string filePath, out UInt32 fileCRC)
        {
            this.ResetInternalError();
            fileCRC = 0;

            try
            {
                if (Solnolia.Jet32DotNet.Jet32.Jet32GetFileCRC(_jet32Handle, filePath, ref fileCRC) == 0)
                {
                    // A failure whose last error is file-not-found is reported as success with
                    // fileCRC 0, so a missing file reads the same as a file whose CRC is 0; any
                    // other failure returns false.
                    UInt32 error = Solnolia.Jet32DotNet.Jet32.Jet32GetLastError();

                    // CRC error for file not exist
                    if (error == JET32_ERR_FILE_FILE_NOT_FOUND) // Switch to normal download without dropping control
                    {
                        // CRC doesn't exist.
                        fileCRC = 0;
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                _otherErrorId = 0;

                _otherErrorMsg = String.Format("Error: Getting file info of {0} - {1}",
                                                 filePath, ex.Message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Copy a file from the PC to CAN
        /// </summary>
        /// <param name="targetPath">CAN Device file name with absolute path</param>
        /// <param name="sourcePath">The file path of the PC file</param>
        /// <returns>true if file could be sucessfully transfered, false otherwise.</returns>
        public bool Store(string targetPath, string sourcePath)
        {
            ResetInternalError();
            // After normalization the target starts with '/'; a file in the root such as
            // '/file.bin' gives the folder '', which MakePath turns into '/'.
            targetPath = MakeCANPath(targetPath);

            // Send File
            int CAN_FileHandle = 0;

            // The local file is checked before anything is sent to the device.
            if (!File.Exists(sourcePath))
            {
                _otherErrorId = (uint) FILE_PATH.NOT_EXIST;
                _otherErrorMsg = String.Format("File {0} doesn't exist", sourcePath);
                return false;
            }

            // Abort request
            if (this.RequestUserAbort != null && this.RequestUserAbort())
                return false;

            // it is guaranteed that it will at least contain one "/"
            string targetFolderPath = targetPath.Substring(0, targetPath.LastIndexOf(DirSeperatorCAN));
            // On success MakePath leaves the device's current directory at the target folder.
            if (!MakePath(targetFolderPath))
                return false;

            // Abort request
            if (this.RequestUserAbort != null && this.RequestUserAbort())
                return false;


            // An open failure returns before the try block, so the finally below only closes a
            // handle that was opened.
            if (Solnolia.Jet32DotNet.Jet32.Jet32OpenFile(_jet32Handle, targetPath, JET32_FILEOPENFLAGS_WRITE, ref CAN_FileHandle) == 0)
            {
                string lastError;
                // _otherErrorId is still 0 here, so this call reads the library's error text
                // before this class records its own.
                this.GetLastError(out lastError);
                _otherErrorId = (uint)CANErrorID.CreateFile;
                _otherErrorMsg = String.Format("Cannot create file '{0}' - {1}", targetPath, lastError);
                return false;
            }

            // Abort request
            if (this.RequestUserAbort != null && this.RequestUserAbort())
                return false;

            bool funcResult = false;

            // Read in data from the PC and write it to the CAN Console.
            const int sectorSize = 2000;

            // One buffer is reused for every chunk, and only the first count bytes of it are sent
            // each time.
            Byte[] buffer = new Byte[sectorSize];

            try
            {
                using (FileStream stream = File.OpenRead(sourcePath))
                {
                    int count;

                    do
                    {
                        count = stream.Read(buffer, 0, sectorSize);

                        if (count > 0)
                        {
                            // ref buffer[0] passes the address of the buffer's first byte, and
                            // count tells the library how many bytes to take.
                            if (Jet32.Jet32FileWrite(_jet32Handle, CAN_FileHandle, (Int32)count, ref buffer[0]) == 0)
                            {
                                string lastError;
                                this.GetLastError(out lastError);

                                // Throwing carries the error id to the CANException handler below,
                                // and the finally still closes the remote file.
                                throw new CANException(CANErrorID.WriteFile,
                                    string.Format("Cannot transfer file '{0}' - {1}", sourcePath, lastError));
                            }
                        }


                        // Inform the Progress bar about the new offset
                        if (ProgressBarOffsetPos != null)
                            ProgressBarOffsetPos(count);

                        // Abort request
                        if (this.RequestUserAbort != null && this.RequestUserAbort())
                            throw new CANException(CANErrorID.UserAbortSignaled, "Transfer aborted by user");

                    } while (count == sectorSize);

                    // Reached only when every chunk was written and no abort was signaled; the
                    // loop stops after the first read shorter than 2000 bytes, so a 4000-byte file
                    // takes three reads, the last returning 0.
                    funcResult = true;

                }
            }
            catch (CANException canEx)
            {
                // Write failures and user aborts arrive here with their own id.
                _otherErrorId = (uint)canEx.CANErrorID;
                _otherErrorMsg = canEx.Message;
            }
            catch (Exception ex)
            {
                // Other failures, such as errors reading the local file, are kept with id 0.
                _otherErrorId = 0;
                _otherErrorMsg = ex.Message;
            }
            finally
            {
                // Close the files in any case
                try
                {
                    // The remote file is closed on every path through the try block, including
                    // errors and aborts.
                    if (Jet32.Jet32CloseFile(_jet32Handle, CAN_FileHandle) == 0)
                    {
                        // A close failure sets its own message only when nothing was recorded
                        // earlier, so the first error's text is kept; either way the result
                        // becomes false.
                        if (_otherErrorMsg == string.Empty)
                        {
                            _otherErrorId = (uint)CANErrorID.SyncError;
                            _otherErrorMsg = string.Format("Cannot transfer file '{0}'", sourcePath);
                        }
                        funcResult = false;
                    }
                }
                catch (Exception ex)
                {
                    _otherErrorId = 0;
                    _otherErrorMsg = ex.Message;
                    funcResult = false;
                }
            }

            return funcResult;
        }

        public bool DeleteFile(string filePath)
        {
            this.ResetInternalError();

            return false;
        }

        public bool DeleteDirectory(string path)
        {
            this.ResetInternalError();

            return false;
        }

        public UInt32 GetLastError(out string errorMsg)
        {
            // Only a non-zero recorded id wins; messages stored with id 0, as the exception
            // handlers do, are passed over and the library's last error code and description are
            // returned instead.
            if (_otherErrorId != 0)
            {
                errorMsg = _otherErrorMsg;
                return _otherErrorId;
            }

            UInt32 error = Jet32.Jet32GetLastError();
            StringBuilder sb = new StringBuilder(1024);
            // The description is written into a 1024-character buffer.
            Jet32.Jet32GetErrorDescriptionW(error, sb);
            errorMsg = sb.ToString();

            return error;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Disposing only closes the connection through Disconnect.
            Disconnect();
        }

        #endregion


        // Informs a progress bar about the number of bytes transferred
        public delegate void ProgressBarOffsetPosDelegate(long offset);
        /// <summary>
        /// Raised by Store after each read with that chunk's byte count, not a running total,
        /// including 0 for a final empty read.
        /// </summary>
        public event ProgressBarOffsetPosDelegate ProgressBarOffsetPos;

        // A delegate that requests if the user cancelled the upload process
        public delegate Boolean RequestUserAbortDelegate();
        /// <summary>
        /// Polled by Store before the target folder is made, before the remote file is opened and
        /// after every chunk; a true answer stops the upload.
        /// </summary>
        public event RequestUserAbortDelegate RequestUserAbort;

        /// <summary>
        /// Connect copies these values into the interface structure.
        /// </summary>
        public struct Connection
        {
            public UInt32 _CAN_NodeId;
            public UInt32 _CAN_TimeoutInMilliseconds;
            public UInt32 _CAN_Baudrate;
            public string _CAN_LocalPath;

            public UInt32 _CAN_DeviceId;
            public UInt32 _CAN_InterfaceId;
            public UInt16 _CAN_Interrupt;
            public UInt16 _CAN_Port;        
        }
    }


    /// <summary>
    /// CAN exception class
    /// </summary>
    internal class CANException : Exception
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="errorID">Transfer Error ID</param>
        /// <param name="message">Error message</param>
        public CANException(CANErrorID errorID, String message)
            : base(message)
        {
            // Store catches this exception to record the id and message that GetLastError returns.
            this.CANErrorID = errorID;
        }

        // CAN transfer error IDs
        public CANErrorID CANErrorID { get; private set; }
    }
}
