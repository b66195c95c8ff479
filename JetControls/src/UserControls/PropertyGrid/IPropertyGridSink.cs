/*
 * COM dual callback interface. OnPropertyChange reports the category, an object-pointer
 * enumerator, the property name, a dispid and two new values, and returns an int through plResult.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.PropertyGrid
{
	[ComVisible(true), Guid("05B76E6C-3659-432D-95EB-22A3638F0594"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPropertyGridSink
	{
		void OnPropertyChange(int lCategory, string sCategory, System.Collections.IEnumerator enumObjectPtr, string sPropertyName, int dispid, object NewValue, object NewValue2, out int plResult);
		void OnBeforeObjectChange();
		void OnEnablePropGrid(bool enable);
	}
}
