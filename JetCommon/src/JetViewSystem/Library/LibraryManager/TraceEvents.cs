namespace Solnolia.Common.JetViewSystem.Library.LibraryManager;

/// <summary>
/// Event ids of the library trace source (LibraryManager.LibTracer).
/// </summary>
public enum TraceEvents
{
  Error = 1
}
