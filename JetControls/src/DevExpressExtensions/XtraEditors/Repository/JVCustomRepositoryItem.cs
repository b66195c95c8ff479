using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using Solnolia.Controls.DevExpressExtensions.XtraEditors.Drawing;
using Solnolia.Controls.DevExpressExtensions.XtraEditors.ViewInfo;

namespace Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository
{
    /// <summary>
    /// Repository item whose cells show and edit an instance of ControlType, a control that
    /// implements IEditValue.
    /// </summary>
    public class JVCustomRepositoryItem : RepositoryItem
    {
        private Type _controlType;
        private Control _drawControl;

        public bool IsReadOnly
        {
            get { return ReadOnly; }
            set { ReadOnly = value; }
        }

        public Type ControlType
        {
            get { return _controlType; }
            set { SetAndNotify(ref _controlType, value); }
        }

        /// <summary>
        /// One instance of ControlType, shared by all cells for painting.
        /// </summary>
        public Control DrawControl
        {
            get
            {
                if (_drawControl == null && _controlType != null)
                {
                    _drawControl = (Control)Activator.CreateInstance(_controlType);
                    foreach (BaseEdit editor in EditorFinder.FindEditors(_drawControl))
                    {
                        if (!ControlRepositories.ContainsKey(editor.EditorTypeName))
                        {
                            ControlRepositories.Add(editor.EditorTypeName, (RepositoryItem)Activator.CreateInstance(editor.Properties.GetType()));
                        }
                    }
                }
                return _drawControl;
            }
        }

        /// <summary>
        /// A repository item per editor type found in DrawControl, used to paint those editors.
        /// </summary>
        public Dictionary<string, RepositoryItem> ControlRepositories { get; } = new Dictionary<string, RepositoryItem>();

        public override string EditorTypeName
        {
            get { return "JVCustomEdit"; }
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var source = item as JVCustomRepositoryItem;
            if (source != null)
            {
                ControlType = source.ControlType;
            }
        }

        public override BaseEditViewInfo CreateViewInfo()
        {
            return new JVCustomControlViewInfo(this);
        }

        public override BaseEditPainter CreatePainter()
        {
            return new JVCustomControlPainter();
        }

        protected override BaseEdit CreateEditorCore()
        {
            return new JVCustomEdit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _drawControl != null)
            {
                _drawControl.Dispose();
                _drawControl = null;
            }
            base.Dispose(disposing);
        }
    }
}
