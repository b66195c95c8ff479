/*
 * Wraps a PointListGrid that fills the whole control and passes its point list, minimum point
 * count and vector-platform flag straight through. The grid's Up and Down navigator buttons start
 * disabled, and the focused-row handler then turns each one on or off depending on where the
 * focused row sits in the list.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.Controls.Dialogs.DlgEditPoints
{
    public partial class EditPointListUserControl : UserControl
    {
        public EditPointListUserControl()
        {
            InitializeComponent();

            // Both buttons start disabled because no row has been focused yet, so there is nothing
            // to move.
            _pointListGrid.EnableNavigatorButtons(ArrowDirection.Up, false);
            _pointListGrid.EnableNavigatorButtons(ArrowDirection.Down, false);
            _pointListGrid.FocusedRowChanged += PointListGridFocusedRowChanged;
        }

        /// <summary>
        /// Invalid and new-item row handles disable both buttons. Row 0 can only move down, and row
        /// PointCount - 1 can only move up. For example, with three points, focusing row 1 enables
        /// both buttons.
        /// </summary>
        private void PointListGridFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            if (e.FocusedRowHandle == GridControl.InvalidRowHandle || e.FocusedRowHandle == GridControl.NewItemRowHandle)
            {
                _pointListGrid.EnableNavigatorButtons(ArrowDirection.Up, false);
                _pointListGrid.EnableNavigatorButtons(ArrowDirection.Down, false);
                return;
            }
            if (e.FocusedRowHandle == 0)
            {
                _pointListGrid.EnableNavigatorButtons(ArrowDirection.Up, false);
                _pointListGrid.EnableNavigatorButtons(ArrowDirection.Down, true);
            }
            else if (e.FocusedRowHandle == _pointListGrid.PointCount - 1)
            {
                _pointListGrid.EnableNavigatorButtons(ArrowDirection.Up, true);
                _pointListGrid.EnableNavigatorButtons(ArrowDirection.Down, false);
            }
            else
            {
                _pointListGrid.EnableNavigatorButtons(ArrowDirection.Up, true);
                _pointListGrid.EnableNavigatorButtons(ArrowDirection.Down, true);
            }
        }

        /// <summary>
        /// No state is kept here: this property and the two below read and write the grid's own
        /// values.
        /// </summary>
        public BindingList<PointD> Points
        {
            get => _pointListGrid.Points;
            set => _pointListGrid.Points = value;
        }

        public int MinPointCount
        {
            get => _pointListGrid.MinPointCount;
            set => _pointListGrid.MinPointCount = value;
        }

        public bool IsVectorPlatform
        {
            get => _pointListGrid.IsVectorPlatform;
            set => _pointListGrid.IsVectorPlatform = value;
        }
    }
}
