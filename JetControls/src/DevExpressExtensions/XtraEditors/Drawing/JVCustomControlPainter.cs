/*
 * Paints a cell that shows an arbitrary WinForms control. The repository item's DrawControl is
 * given the cell value and bounds, rendered into a bitmap and drawn onto the cell. The editors
 * inside that control are then painted again one by one with their own DevExpress painters, placed
 * over the bitmap. If the view info, the repository item, the control type or IEditValue support
 * is missing, only the base painting happens.
 */
namespace Solnolia.Controls.DevExpressExtensions.XtraEditors.Drawing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using DevExpress.Utils.Drawing;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Drawing;
    using DevExpress.XtraEditors.ViewInfo;

    using Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository;
    using Solnolia.Controls.DevExpressExtensions.XtraEditors.ViewInfo;

    internal class JVCustomControlPainter : BaseEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            base.Draw(info);

            var viewInfo = info.ViewInfo as JVCustomControlViewInfo;
            if (viewInfo == null)
            {
                return;
            }

            var customRepositoryItem = viewInfo.Item as JVCustomRepositoryItem;
            if (customRepositoryItem == null)
            {
                return;
            }

            if (customRepositoryItem.ControlType == null)
            {
                return;
            }

            var editValue = customRepositoryItem.DrawControl as IEditValue;
            if (editValue == null)
            {
                return;
            }

            // The value must be set before DrawToBitmap so the snapshot shows this cell's value,
            // and the bounds give the control the same size as the bitmap.
            editValue.EditValue = viewInfo.EditValue;
            customRepositoryItem.DrawControl.Bounds = info.Bounds;
            // A new bitmap is allocated on every paint and is disposed once drawn.
            using (var control = new Bitmap(info.Bounds.Width, info.Bounds.Height))
            {
                customRepositoryItem.DrawControl.DrawToBitmap(control, new Rectangle(0, 0, control.Width, control.Height));

                info.Graphics.DrawImage(control, info.Bounds.Location);
            }

            // And this nasty hack to get all the Editors drawed:
            List<BaseEdit> editors = EditorFinder.FindEditors(customRepositoryItem.DrawControl);
            this.DrawEditors(editors, info, customRepositoryItem);
        }

        #region Private Methods

        private void DrawEditors(IEnumerable<BaseEdit> editors, ControlGraphicsInfoArgs info, JVCustomRepositoryItem customRepositoryItem)
        {
            foreach (BaseEdit editor in editors)
            {
                // The repository item kept for this editor type is overwritten with the editor's
                // properties, so the view info and painter it creates reproduce that editor's
                // look.
                var repositryEditor = customRepositoryItem.ControlRepositories[editor.EditorTypeName];
                repositryEditor.Assign(editor.Properties);
                var viewInfo = repositryEditor.CreateViewInfo();
                viewInfo.EditValue = editor.EditValue;
                var bounds = editor.Bounds;
                // Editor bounds are relative to the editor's direct parent, so each container
                // offset up to DrawControl is added, and then the cell origin; for example, an
                // editor at (5,3) in a panel at (10,20) inside a cell at (100,50) lands at
                // (115,73).
                for (Control parent = editor.Parent; parent != null && parent != customRepositoryItem.DrawControl; parent = parent.Parent)
                {
                    bounds.X += parent.Left;
                    bounds.Y += parent.Top;
                }

                bounds.X += info.ViewInfo.Bounds.X;
                bounds.Y += info.ViewInfo.Bounds.Y;
                viewInfo.CalcViewInfo(
                                    info.Graphics,
                                    MouseButtons.Left,
                                    new Point(0, 0),
                                    bounds);

                var printInfo = new ControlGraphicsInfoArgs(viewInfo, info.Cache, info.ViewInfo.Bounds);
                var painter = repositryEditor.CreatePainter();

                // An exception from one painter is caught and ignored, so the remaining editors
                // are still drawn.
                try
                {
                    painter.Draw(printInfo);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion Private Methods
    }
}
