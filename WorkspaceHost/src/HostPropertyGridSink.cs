// Stands in for the native main window's sink of its object property grid (IPropertyGridSink, handed to 002's
// JVPropertyGridControl docked in the main window; that program is not in this repository): it records the
// calls and returns.
using System.Collections;
using System.Collections.Generic;
using Solnolia.Controls.UserControls.PropertyGrid;

namespace WorkspaceHost
{
    public class HostPropertyGridSink : IPropertyGridSink
    {
        /// <summary>The names of the calls the property grid made, in order.</summary>
        public List<string> Calls { get; } = new List<string>();

        public void OnPropertyChange(int lCategory, string sCategory, IEnumerator enumObjectPtr, string sPropertyName, int dispid, object NewValue, object NewValue2, out int plResult) { Calls.Add("OnPropertyChange"); plResult = 0; }
        public void OnBeforeObjectChange() { Calls.Add("OnBeforeObjectChange"); }
        public void OnEnablePropGrid(bool enable) { Calls.Add("OnEnablePropGrid"); }
    }
}
