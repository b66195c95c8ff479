/*
 * SyncedTraceItem holds one trace string together with the clock ticks at its creation and its
 * insertion index. Items sort by ticks first and index second. SyncedTrace is a list of these
 * items. AddTrace and AddAndShowTrace append under a lock, and the second can also echo the new
 * entry right away. ShowTraces and SaveTracesToDirectory both render through CreateOutputString,
 * either all entries or only those since the last partial render. Dispose saves all entries,
 * sorted, to a text file whose name carries a timestamp. Reused builders and prefix strings built
 * in the constructor keep allocation per entry low.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Solnolia.Controls.Utilities
{
  #region SyncedTraceItem

  [ComVisible(false)]
  public class SyncedTraceItem : IComparable<SyncedTraceItem>
  {
    public long Ticks = long.MinValue;
    public string Trace = string.Empty;
    public int Index = -1;

    #region Constructors

    public SyncedTraceItem()
    {
      throw new NotSupportedException("the Defaultconstructor is not supported!");
    }

    public SyncedTraceItem(string trace, int index)
    {
      // DateTime.Now ticks are 100-nanosecond units, but the clock can return the same value for
      // entries made close together, which is why Index is kept as a tie-breaker.
      Ticks = DateTime.Now.Ticks;
      Trace = trace;
      Index = index;
    }

    #endregion

    #region IComparable<SyncedTraceItem> Members

    /// <summary>
    /// Orders by Ticks and, when those are equal, by Index. For example, two items with equal ticks
    /// and indexes 3 and 4 compare as -1. A null argument also gives -1, placing this item before
    /// it.
    /// </summary>
    public int CompareTo(SyncedTraceItem other)
    {
      if (other != null)
      {
        m_TmpRetVal = this.Ticks.CompareTo(other.Ticks);
        if (m_TmpRetVal == 0)
        {
          m_TmpRetVal = this.Index.CompareTo(other.Index);
        }
        return m_TmpRetVal;
      }

      return -1;
    }

    #endregion

    /// <summary>
    /// Holds the intermediate comparison result; being static, it is one field shared by every
    /// item.
    /// </summary>
    protected static int m_TmpRetVal = -1;
  }

  #endregion

  [ComVisible(false)]
  public class SyncedTrace : List<SyncedTraceItem>, IDisposable
  {
    protected DirectoryInfo m_SavetoDirectory;
    protected string m_TraceName = string.Empty;

    protected StringBuilder m_TmpStrB;
    protected StringBuilder m_OutputStrB;
    /// <summary>
    /// Guards the list contents. The public methods are also marked Synchronized, which locks on
    /// the instance itself, so a call holds both locks while it reads or changes the list.
    /// </summary>
    protected readonly object m_LockObj;

    protected bool m_DirectShowTraces;
    /// <summary>
    /// Starts at 0 and is set to the rendered count after each partial render, so the next partial
    /// render starts with the first entry not yet shown.
    /// </summary>
    protected int m_BeginWithNextTraceIndex;

    // the following fields optimize the performace remarkably avoiding string 
    // builder allocation and memory reallocation
    protected string m_SingleTraceStart = string.Empty;
    protected string m_SingleTraceMid = string.Empty;
    protected string m_SingleTraceEnd = string.Empty;
    protected string m_AllTracesStart = string.Empty;
    protected string m_AllTracesEnd = string.Empty;

    #region Constructors

    public SyncedTrace()
    {
      throw new NotSupportedException("the Defaultconstructor is not supported!");
    }
    /// <param name="saveToDirectory">directory where the traces should be saved to</param>
    /// <param name="initialCapacity">capacity if the sorted dictionary to avoid memory reallocation while runtime</param>
    public SyncedTrace(string saveToDirectory, string traceName, int initialCapacity, bool directShowTraces)
      : base(initialCapacity)
    {
      m_TmpStrB = new StringBuilder(200);
      m_OutputStrB = new StringBuilder(5000);
      m_LockObj = new object();

      m_TraceName = traceName;
      m_SavetoDirectory = new DirectoryInfo(saveToDirectory);

      // Together the three pieces render an entry as, for example, "SortedTrace(Ctl) [at
      // Timestamp: <ticks> Position: 3]" followed by a tab and "Trace: " with the text.
      m_SingleTraceStart = "SortedTrace(" + m_TraceName + ") [at Timestamp: ";
      m_SingleTraceMid = " Position: ";
      m_SingleTraceEnd = "]\tTrace: ";

      // The creation time is fixed here once; the entry count is appended after "Size: " at each
      // render.
      m_AllTracesStart = "SortedTrace(" + m_TraceName + ") starts ********** CreationTime: "
        + DateTime.Now.ToString() + " Size: ";
      m_AllTracesEnd = "SortedTrace(" + m_TraceName + ") ends ****************************************************";

      m_DirectShowTraces = directShowTraces;
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Saves every entry, sorted, without clearing the list, so each call writes one more file.
    /// </summary>
    public void Dispose()
    {
      if (m_SavetoDirectory != null)
      {
        this.SaveTracesToDirectory(m_SavetoDirectory);
      }
    }

    #endregion

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddTrace(string traceOutput)
    {
      lock (m_LockObj)
      {
        // Index is the count before the add, so entries are numbered 0, 1, 2 in insertion order.
        Add(new SyncedTraceItem(traceOutput, Count));
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddAndShowTrace(string traceOutput)
    {
      lock (m_LockObj)
      {
        Add(new SyncedTraceItem(traceOutput, Count));

        if (m_DirectShowTraces)
        {
          m_TmpStrB.Length = 0;

          m_TmpStrB.Append(m_SingleTraceStart);
          // Count - 1 is the entry just added, since the lock keeps other callers from adding in
          // between.
          m_TmpStrB.Append(this[Count - 1].Ticks.ToString());
          m_TmpStrB.Append(m_SingleTraceMid);
          m_TmpStrB.Append(this[Count - 1].Index.ToString());
          m_TmpStrB.Append(m_SingleTraceEnd);
          m_TmpStrB.Append(traceOutput);

          Trace.WriteLine(m_TmpStrB.ToString());
        }
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveTracesToDirectory(DirectoryInfo directory)
    {
      if (directory == null) { return; }

      if (!directory.Exists) { directory.Create(); }

      DateTime now = DateTime.Now;
      // The hour, minute and second are not zero-padded; for trace name Ctl at 9:05:07, for
      // example, the name ends in "9h_5m_7s.txt". Two saves within the same second get the same
      // name, and WriteAllText then overwrites the earlier file.
      string file = directory.FullName + @"\" + m_TraceName + now.ToString("_yy_MM_dd_")
        + now.Hour.ToString() + "h_" + now.Minute.ToString() + "m_"
        + now.Second.ToString() + "s.txt";

      // Sorting here reorders the list in place, and showAll true leaves m_BeginWithNextTraceIndex
      // untouched.
      File.WriteAllText(file, CreateOutputString(true, true));

      Trace.WriteLine(m_TraceName + " - traces saved to: " + file);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    protected string CreateOutputString(bool sorted, bool showAll)
    {
      int begin = -1;
      int count = -1;

      if (showAll)
      {
        begin = 0;
      }
      else
      {
        begin = this.m_BeginWithNextTraceIndex;
      }

      m_OutputStrB.Length = 0;

      m_OutputStrB.AppendLine();
      m_OutputStrB.AppendLine();

      SyncedTraceItem stItem = null;
      try
      {
        lock (m_LockObj)
        {
          // The count is read under the lock, so entries added after this point are not rendered
          // and, for a partial render, are left for the next one.
          count = Count;

          m_OutputStrB.AppendLine(m_AllTracesStart + count.ToString());

          if (sorted) { this.Sort(); }
          for (int i = begin; i < count; i++)
          {
            stItem = this[i];
            // A null entry ends the listing early.
            if (stItem == null) { break; }

            m_OutputStrB.Append(m_SingleTraceStart);
            m_OutputStrB.Append(stItem.Ticks.ToString());
            m_OutputStrB.Append(m_SingleTraceMid);
            m_OutputStrB.Append(stItem.Index.ToString());
            m_OutputStrB.Append(m_SingleTraceEnd);
            m_OutputStrB.AppendLine(stItem.Trace);
          }
        }

        m_OutputStrB.AppendLine(m_AllTracesEnd);

        if (!showAll)
        {
          // Only partial renders move the start index; if an exception occurs first, it stays
          // where it was.
          this.m_BeginWithNextTraceIndex = count;
        }
      }
      catch (Exception exc)
      {
        // On any exception the partial output is discarded and replaced by the exception text,
        // which is returned in place of the listing.
        m_OutputStrB.Length = 0;
        m_OutputStrB.Append(exc.ToString());
      }

      return m_OutputStrB.ToString();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ShowTraces(bool sorted, bool showAll)
    {
      // With no entries, only a hint is printed and CreateOutputString is not called, so the start
      // index does not change.
      if (Count <= 0)
      {
        Trace.WriteLine("No Traces added!" + Environment.NewLine +
          "Use AddTrace(string traceOutput) to fill the sorted dictionary!");
        return;
      }

      Trace.WriteLine(CreateOutputString(sorted, showAll));
    }

  }
}
