/*
 * Turns a property grid entry into a button that runs a callback. EditValue takes an
 * Action<AlarmControlProperties> from the row's ObjExtraInfo and an AlarmControlProperties from
 * the spec's Tag, then invokes the action with it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties.PropertyBag;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;

namespace Solnolia.Controls.UserControls.PropertyGrid.JetUITyeEditor
{
    internal class ModalCallbackEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Every guard and the normal path return string.Empty; the value passed in is never
            // returned.
            PropertySpecDescriptor property = context.PropertyDescriptor as PropertySpecDescriptor;
            if (property == null)
                return string.Empty;

            if (property.PropertySpec == null)
                return string.Empty;

            if (property.PropertySpec.Row == null)
                return string.Empty;

            if (property.PropertySpec.Row.ObjExtraInfo == null)
                return string.Empty;

            AlarmControlProperties alrCtrlProperties = property.PropertySpec.Tag as AlarmControlProperties;
            if (alrCtrlProperties == null)
                return string.Empty;

            Action<AlarmControlProperties> callbackAction = property.PropertySpec.Row.ObjExtraInfo as Action<AlarmControlProperties>;
            if (callbackAction == null)
                return string.Empty;

            // An exception thrown by the callback is written to Trace and swallowed, so the grid
            // does not see it.
            try
            {
                callbackAction(alrCtrlProperties);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }

            return string.Empty;
        }

    }
}
