// Stands in for the native main window's container of its object property grid (IPropertyGridSink, handed to JetControls's
// JVPropertyGridControl docked in the main window; that program is not in this repository): it shows the selected
// pool objects in the grid and writes a changed row into the selected native objects, which modifies the project;
// it records the calls.
using System;
using System.Collections;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetComponentFactory.Native;
using Solnolia.JVWorkspaceModel;

namespace WorkspaceHost
{
    public unsafe class HostPropertyGridSink : IPropertyGridSink
    {
        /// <summary>The dispid of the name row (OLE's DISPID_NAME).</summary>
        private const int DispidName = -800;

        /// <summary>The grid and the project of the objects it shows.</summary>
        private JVPropertyGridControl _grid;
        private Guid _guidProject;

        /// <summary>The names of the calls the property grid made, in order.</summary>
        public List<string> Calls { get; } = new List<string>();

        /// <summary>
        /// Shows the project's pool objects in the grid as the native host does: a variable with its managed
        /// properties, any other object row by row from its native ones, its name and the properties of its sheets
        /// ("Sheet/Name"; a number named "...Color" as a colour, of the ISO palette on an ISO platform).
        /// </summary>
        public void ShowObjects(JVPropertyGridControl grid, Guid guidProject, IEnumerable<IntPtr> objects)
        {
            _grid = grid;
            _guidProject = guidProject;
            ObjectPool pool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guidProject);
            bool iso = PlatformIdentification.IsISOPlatform(Model.Instance.GetProjectFromGuid(guidProject).PlatformType, true);
            List<int> variables = new List<int>();
            grid.ClearGrid(true);
            foreach (IntPtr objectPtr in objects)
            {
                if (pool.GetObjectPoolItem(objectPtr) is VariableItem)
                {
                    variables.Add((int)objectPtr);
                    continue;
                }
                INativeBaseObject* obj = (INativeBaseObject*)objectPtr;
                grid.AddBufferedGridItem(grid.AddBufferedGridCategory("General"), "Name", PropertyType.TYPE_TEXT, "", obj->GetName(), DispidName, PropertyFlags.FLAG_NONE, "", null);
                string[] names = obj->GetPropertyNames();
                for (int i = 0; i < names.Length; i++)
                {
                    int slash = names[i].IndexOf('/');
                    if (slash < 0)
                        continue;
                    object value = obj->GetProperty(names[i]);
                    bool color = value is int && names[i].EndsWith("Color", StringComparison.Ordinal);
                    PropertyType type = color ? PropertyType.TYPE_COLOR : value is int ? PropertyType.TYPE_INT32 : value is bool ? PropertyType.TYPE_BOOL : value is double ? PropertyType.TYPE_REAL : PropertyType.TYPE_TEXT;
                    grid.AddBufferedGridItem(grid.AddBufferedGridCategory(names[i].Substring(0, slash)), names[i].Substring(slash + 1), type, "", value, i,
                        color && iso ? PropertyFlags.FLAG_COLOR_ISO_256 : PropertyFlags.FLAG_NONE, "", null);
                }
                grid.InitFromBufferAppendMangedProperties(guidProject, objectPtr, objectPtr);
            }
            grid.ShowPropertyTables();
            if (variables.Count > 0)
                grid.SetNativeObjects(guidProject, variables.ToArray(), false);
        }

        /// <summary>
        /// Sets the changed row on each selected native object: the name row renames it (when the pool refuses the name,
        /// plResult is ERR_INVALID_NAME for an empty name, ERR_ALREADY_EXISTS for another object's, the message window
        /// tells why and the row shows the name again), any other row sets the property of its sheet.
        /// </summary>
        public void OnPropertyChange(int lCategory, string sCategory, IEnumerator enumObjectPtr, string sPropertyName, int dispid, object NewValue, object NewValue2, out int plResult)
        {
            Calls.Add("OnPropertyChange");
            plResult = 0;
            while (enumObjectPtr.MoveNext())
            {
                INativeBaseObject* obj = (INativeBaseObject*)(IntPtr)enumObjectPtr.Current;
                if (dispid != DispidName)
                {
                    obj->SetProperty(sCategory + "/" + sPropertyName, NewValue);
                    HostModelSink.PoolModified(_guidProject);
                }
                else if (!HostModelSink.Rename(_guidProject, obj, NewValue as string, out string errorMessage))
                {
                    plResult = (int)(string.IsNullOrEmpty(NewValue as string) ? ErrorCodes.ERR_INVALID_NAME : ErrorCodes.ERR_ALREADY_EXISTS);
                    Model.Instance.TraceEvent(JVTraceEventType.Error, 0, errorMessage);
                    _grid.SetGridItemValue(lCategory, dispid, obj->GetName());
                    _grid.RefreshPropertyGrid();
                }
            }
        }

        public void OnBeforeObjectChange() { Calls.Add("OnBeforeObjectChange"); }
        public void OnEnablePropGrid(bool enable) { Calls.Add("OnEnablePropGrid"); }
    }
}
