using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository;

namespace Solnolia.Controls.DevExpressExtensions.XtraEditors
{
    /// <summary>
    /// In-place editor of a JVCustomRepositoryItem: hosts an instance of its ControlType and keeps
    /// the control's EditValue and its own in step.
    /// </summary>
    public class JVCustomEdit : BaseEdit
    {
        private IEditValue _hosted;

        public new JVCustomRepositoryItem Properties
        {
            get { return (JVCustomRepositoryItem)base.Properties; }
        }

        protected override RepositoryItem CreateRepositoryItem()
        {
            return new JVCustomRepositoryItem();
        }

        protected override void OnPropertiesChanged()
        {
            if (_hosted == null && Properties.ControlType != null)
            {
                var control = (Control)Activator.CreateInstance(Properties.ControlType);
                _hosted = control as IEditValue;
                if (_hosted != null)
                {
                    _hosted.EditValue = EditValue;
                    _hosted.EditValueChanged += (s, e) => SetEditValue(_hosted.EditValue);
                }
                HostControl(control);
            }
            if (InnerControl != null)
            {
                InnerControl.Enabled = !Properties.IsReadOnly;
            }
            base.OnPropertiesChanged();
        }

        protected override void UpdateDisplay()
        {
            if (_hosted != null && !Equals(_hosted.EditValue, EditValue))
            {
                _hosted.EditValue = EditValue;
            }
            base.UpdateDisplay();
        }
    }
}
