/*
 * COM dual interface for filling and driving a property grid. AddBufferedGridCategory returns an
 * int, and AddBufferedGridItem and AddBufferedGridItem2, which adds a display name, take an int
 * category plus a PropertyType, PropertyFlags and a dispid for each item. InitFromBuffer and its
 * managed-properties variant take a project Guid and object pointers. SetSink hands over the
 * IPropertyGridSink, and ClearGrid takes a flag for clearing only the row buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.PropertyGrid
{
	[ComVisible(true), Guid("E37B3F5A-BD8E-47EF-87B3-D4819361D711"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPropertyGridControl
	{
		void SetSink(IPropertyGridSink sink);

		int AddBufferedGridCategory(string name);

		void AddBufferedGridItem(int category, string name, PropertyType nType, string enumList, object varCurrentValue, int dispid, PropertyFlags flags, string description, object varExtraInfo);

		void AddBufferedGridItem2(int category, string name, string display_name, PropertyType nType, string enumList, object varCurrentValue, int dispid, PropertyFlags flags, string description, object varExtraInfo);
		
		void InitFromBuffer(Guid projectGuid, IntPtr objectPtr);

		void InitFromBufferAppendMangedProperties(Guid projectGuid, IntPtr objectPtr, IntPtr nativeObjectPtr);

		void ShowPropertyTables();
		void SetGridItemValue(int category, int dispid, object value);
		void RefreshPropertyGrid();
		bool SelectGridCategory(int category);
		bool SelectProperty(string propertyName, int category);

		void ClearGrid(bool clearRowBufferOnly);

		void ShowGrid(bool show);

		void SetNativeObjects(Guid guidProject, int[] ptrObjectList, bool clearBeforeAdd);

		void CloseEditor();
	}
}
