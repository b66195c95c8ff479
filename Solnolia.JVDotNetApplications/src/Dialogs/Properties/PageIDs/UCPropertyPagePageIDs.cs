/*
 * Edits page IDs and object IDs in a grid bound to PageIDsData wrappers. When editing of either ID
 * column starts, its current value is remembered. Validation rejects empty, non-numeric, zero or
 * already used values by setting the row's error text and cancelling; otherwise it applies the
 * change through PageIDsData. Ending the edit clears the error and the remembered values, so a
 * later validation without an edit changes nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.PageIDs
{
	[ComVisible(false)]
	partial class UCPropertyPagePageIDs : UserControl
	{
		public UCPropertyPagePageIDs()
		{
			InitializeComponent();

			_nOldPageID = null;
			_nOldObjectID = null;
		}

		private void m_DataGridViewPageID_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			// Bestimmung des aktuellen Wertes des Feldes bevor Editierung gestartet wurde.

			if ((m_DataGridViewPageID.Columns["PageID"].Index).Equals(e.ColumnIndex))
			{
				// The cell holds a boxed UInt32 from the bound property, so it is unboxed
				// directly; a null value here would throw.
				_nOldPageID = (UInt32) m_DataGridViewPageID.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
			}
			else if ((m_DataGridViewPageID.Columns["ObjectID"].Index).Equals(e.ColumnIndex))
			{
				_nOldObjectID = (UInt32) m_DataGridViewPageID.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
			}
		}

		private void m_DataGridViewPageID_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// Both run for every cell, and each acts only on its own column.
			ValidatePageID(sender, e);
			ValidateObjectID(sender, e);
		}

		private void ValidatePageID(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if ((m_DataGridViewPageID.Columns["PageID"].Index).Equals(e.ColumnIndex))
			{
				if (String.IsNullOrEmpty(e.FormattedValue.ToString()))
				{
					m_DataGridViewPageID.Rows[e.RowIndex].ErrorText = "Value must not be empty!";
					e.Cancel = true;
					return;
				}

				UInt32 nNewValue;

				if (UInt32.TryParse(e.FormattedValue.ToString(), out nNewValue))
				{
					// A null old value means no edit began on this cell, and an unchanged value
					// needs no check, so both cases skip the change.
					if (_nOldPageID != null && !_nOldPageID.Equals(nNewValue))
					{
						if (PageIDsData.IsPageIDInUse(nNewValue))
						{
							m_DataGridViewPageID.Rows[e.RowIndex].ErrorText = "Value already used, try another one!";
							e.Cancel = true;
							return;
						}
						else if (nNewValue < 1)
						{
							// Reached only for 0, since a UInt32 cannot be negative.
							m_DataGridViewPageID.Rows[e.RowIndex].ErrorText = "Value must be greater or equal than 1!";
							e.Cancel = true;
							return;
						}
						// Rekeys the map entry so later uniqueness checks see the new page ID.
						PageIDsData.ChangePageID((UInt32)_nOldPageID, nNewValue);
					}
				}
				else
				{
					m_DataGridViewPageID.Rows[e.RowIndex].ErrorText = "Value must be numeric and greater or equal than 1!";
					e.Cancel = true;
				}
			}
		}

		private void ValidateObjectID(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if ((m_DataGridViewPageID.Columns["ObjectID"].Index).Equals(e.ColumnIndex))
			{
				if (String.IsNullOrEmpty(e.FormattedValue.ToString()))
				{
					m_DataGridViewPageID.Rows[e.RowIndex].ErrorText = "Value must not be empty!";
					e.Cancel = true;
					return;
				}

				UInt32 nNewValue;

				if (UInt32.TryParse(e.FormattedValue.ToString(), out nNewValue))
				{
					if (_nOldObjectID != null && !_nOldObjectID.Equals(nNewValue))
					{
						if (PageIDsData.IsObjectIDInUse(nNewValue))
						{
							m_DataGridViewPageID.Rows[e.RowIndex].ErrorText = "Value already used, try another one!";
							e.Cancel = true;
							return;
						}
						else if (nNewValue < 1)
						{
							m_DataGridViewPageID.Rows[e.RowIndex].ErrorText = "Value must be greater or equal than 1!";
							e.Cancel = true;
							return;
						}
						// The row's page ID locates the map entry whose object ID is changed.
						UInt32 nPageID = Convert.ToUInt32(m_DataGridViewPageID.Rows[e.RowIndex].Cells["PageID"].Value.ToString());
						PageIDsData.ChangeObjectID(nPageID, (UInt32)_nOldObjectID, nNewValue);
					}
				}
				else
				{
					m_DataGridViewPageID.Rows[e.RowIndex].ErrorText = "Value must be numeric and greater or equal than 1!";
					e.Cancel = true;
				}
			}
		}

		private void m_DataGridViewPageID_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// Refresh redraws the grid so cells that depend on the edited value, such as the STX
			// ready check box, show the new state.
			m_DataGridViewPageID.Rows[e.RowIndex].ErrorText = String.Empty;
			m_DataGridViewPageID.Refresh();

			// Reset so that validating a cell which is not being edited skips the change logic.
			_nOldPageID = null;
			_nOldObjectID = null;
		}

		internal PageIDsData PageIDsData
		{
			get { return _PageIDsData; }
			set { _PageIDsData = value; }
		}

		private PageIDsData _PageIDsData;
		private UInt32? _nOldPageID;
		private UInt32? _nOldObjectID;
	}
}
