/*
 * Declares two COM-visible dual interfaces. The first is a variable selector, initialized with a
 * project GUID, a current value, an integer of variable types and a sink. The second is that sink,
 * which receives OK with a value, cancel or clear.
 */
using System;
using System.Runtime.InteropServices;

using Solnolia.Common.JetViewSystem.Platforms;


namespace Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable
{
    [ComVisible(true), Guid("39331CBC-6CA1-4BEB-8184-50C12B708E65")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISelectSTXVariable
    {
        /// <summary>
        /// The outcome is reported through the sink passed here.
        /// </summary>
        void		Initialize		(Guid guidProject, string sCurrentValue, int nVarTypes, ISelectSTXVariableSink sink );
        string		GetXMLResult	();
        void		AddNewVariable	();
    }


    /// <summary>
    /// Sink
    /// </summary>
    [ComVisible(true), Guid("480EB270-42CC-489F-9694-E1E707E312E4")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISelectSTXVariableSink
    {
        void		OnOK            ( string strValue );
        void		OnCancel        ();
        void		OnClear         ();
    }
}
