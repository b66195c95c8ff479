/*
 * Contract for an editor that is initialised with an object, read-only and copy/paste switches and
 * a project Guid, raises Ok, and exposes a Result string.
 */
using Solnolia.JetUserManagementDotNet;
using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;


namespace Solnolia.Controls.UserControls.CustomProperty
{
    public interface IUCEditCustomProperty
    {
        event EventHandler<EventArgs> Ok;
        string Result { get; }
        bool IsReadOnly { get; }
        void Init(object instance, bool isReadOnly, bool disableCopyAndPaste, Guid projectGuid);
    }
}
