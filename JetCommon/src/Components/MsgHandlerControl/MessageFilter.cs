using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.MsgHandlerControl;
/// <summary>
/// COM-enabled IMessageFilter with helper methods
/// </summary>
[
ComImport,																										// Required
InterfaceType(ComInterfaceType.InterfaceIsIUnknown),				// Optional - default is IUnknown
Guid("00000016-0000-0000-C000-000000000046")								// Required
] public interface IMessageFilter
{
  /// <summary>
  /// When the application is determines whether to dispatch an incoming call 
  /// (when SERVERCALL_ISHANDLED is returned from HandleInComingCall()) 
  /// this method returns to determine how to proceed with the call. 
  /// We can block rejected calls (or an error condition occurred), 
  /// messages (SERVERCALL_RETRYLATER) for each a certain time, messages will be canceled, 
  /// or proceed as normal (SERVERCALL_ISHANDLED). 
  /// If ServerCall_ISHANDLED is returned, no value is checked. 
  /// </summary>
  [
  PreserveSig																				// Required to implement native signature
  ]
  int HandleInComingCall(int dwCallType,										// Required
    IntPtr hTaskCaller,																   // Required, UINT
    int dwTickCount,																	   // Required
    IntPtr lpInterfaceInfo);															// Required, Passthru INTERFACEINFO structure pointer, if any (Marshal.PtrToStructure)

  /// <summary>
  ///  When the calling application receives a SERVERCALL_RETRYLATER value 
  ///  from HandleInComingCall(), the system calls this method and returns. 
  /// </summary>
  [
  PreserveSig																				// Required to implement native signature
  ]
  int RetryRejectedCall(IntPtr hTaskCallee,									// Required, UINT
    int dwTickCount,																	   // Required
    int dwRejectType);																	// Required

  /// <summary>
  /// When a call is pending on an application instance (example, the server 
  /// application is processing a call from another client or has a registered 
  /// window that receives messages), the system calls this method and returns. 
  /// </summary>
  [
  PreserveSig																				// Required to implement native signature
  ]
  int MessagePending(IntPtr hTaskCallee,										// Required, UINT
    int dwTickCount,																	   // Required
    int dwPendingType);																 // Required
}
