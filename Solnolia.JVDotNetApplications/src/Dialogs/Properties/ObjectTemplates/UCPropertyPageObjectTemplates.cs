/*
 * User control that edits object templates in a grid and the shared name prefix in a text box.
 * Grid edits are checked per cell: StartID must be numeric and not above the row's hidden MaxID,
 * and NameFormat must be non-empty and form an STX conform name together with the prefix. Errors
 * show as row error text until editing ends. After binding, NameFormat is locked for image-like
 * types. The prefix is checked on every text change and on Validating, and valid text goes
 * straight into Data, so Data must be set before any text is shown.
 */
using System;
using System.Windows.Forms;

using Solnolia.Controls.UserControls.PropertyPageTree;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.ObjectTemplates
{
  [System.Runtime.InteropServices.ComVisible(false)]
  internal partial class UCPropertyPageObjectTemplates : UserControl
  {
    #region  Private and Public Fields

    /// <summary>
    /// Gets or sets the object templates data shown on this page
    /// </summary>
    public ObjectTemplatesData Data { get; set; }

    #endregion

    #region Constructor
    public UCPropertyPageObjectTemplates()
    {
      InitializeComponent();
    }
    #endregion CONSTRUCTOR

    #region EVENT_HANDLER
    #region DataGridView events

    /// <summary>
    /// Setting e.Cancel keeps the cell in edit mode until a valid value is entered, so invalid text
    /// never reaches the bound template.
    /// </summary>
    private void DataGridViewObjectTemplatesCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
      DataGridView objectTemplatesDataGridView = (DataGridView)sender;

      if (objectTemplatesDataGridView.Columns[e.ColumnIndex].Name.Equals("StartID", StringComparison.OrdinalIgnoreCase))
      {
        if (string.IsNullOrEmpty(e.FormattedValue.ToString()))
        {
          objectTemplatesDataGridView.Rows[e.RowIndex].ErrorText = "Value must not be empty!";
          e.Cancel = true;
        }
        else
        {
          uint startIDCellValue;
          if (uint.TryParse(e.FormattedValue.ToString(), out startIDCellValue) == true)
          {
            uint maxIDValue = 65334;
            // The hidden MaxID cell of the same row bounds the start ID, e.g. StartID 200 against
            // MaxID 100 is rejected.
            _ = uint.TryParse(objectTemplatesDataGridView.Rows[e.RowIndex].Cells["MaxID"].Value.ToString(), out maxIDValue);
            if (startIDCellValue > maxIDValue)
            {
              objectTemplatesDataGridView.Rows[e.RowIndex].ErrorText = "Value must be in range between 0 and 65534!";
              e.Cancel = true;
            }
          }
          else
          {
            objectTemplatesDataGridView.Rows[e.RowIndex].ErrorText = "Value must be numeric in range between 0 and 65534!";
            e.Cancel = true;
          }
        }
      }
      else if (objectTemplatesDataGridView.Columns[e.ColumnIndex].Name.Equals("NameFormat", StringComparison.OrdinalIgnoreCase))
      {
        if (string.IsNullOrEmpty(e.FormattedValue.ToString()))
        {
          objectTemplatesDataGridView.Rows[e.RowIndex].ErrorText = "Value must not be empty!";
          e.Cancel = true;
        }
        else
        {
          // The %ld placeholder is removed before the check, e.g. prefix "Obj" with format
          // "Btn_%ld" tests "ObjBtn_". Read-only cells skip the check, since their format is fixed
          // during loading.
          if (objectTemplatesDataGridView.Rows[e.RowIndex].Cells["NameFormat"].ReadOnly == false && (Common.Components.CompilerUtils.StxConformTokenString.IsStxConform(Data.PrefixValue + e.FormattedValue.ToString().Replace("%ld", string.Empty))) == false)
          {
            objectTemplatesDataGridView.Rows[e.RowIndex].ErrorText = "Value is not STX conform!";
            e.Cancel = true;
          }
        }
      }
    }

    private void DataGridViewObjectTemplatesCellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
      DataGridView objectTemplatesDataGridView = (DataGridView)sender;
      // Clears the message left by a cancelled validation once the edit ends.
      objectTemplatesDataGridView.Rows[e.RowIndex].ErrorText = string.Empty;
    }

    /// <summary>
    /// Locks the same three types whose FmtStr ObjectTemplatesData.LoadData overwrites with a fixed
    /// format, so that value cannot be edited here.
    /// </summary>
    private void LockSpecialCells()
    {
      foreach (DataGridViewRow dataGridViewRow in m_DataGridViewObjectTemplates.Rows)
      {
        if (dataGridViewRow.Cells["Type"].Value.ToString().Equals("Image", StringComparison.OrdinalIgnoreCase) ||
            dataGridViewRow.Cells["Type"].Value.ToString().Equals("PictureGraphic", StringComparison.OrdinalIgnoreCase) ||
            dataGridViewRow.Cells["Type"].Value.ToString().Equals("SVGControl", StringComparison.OrdinalIgnoreCase))
        {
          dataGridViewRow.Cells["NameFormat"].ReadOnly = true;
        }
      }
      m_DataGridViewObjectTemplates.Update();
    }

    /// <summary>
    /// Runs after each binding, so the lock also applies to rows created by a new DataSource.
    /// </summary>
    private void DataGridViewObjectTemplatesDataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
    {
      LockSpecialCells();
    }
    #endregion

    #region Validate prefic for object templates functions
    private void TextBoxPrefixForObjectTemplates_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      ValidateData(e);
    }
    private void TextBoxPrefixForObjectTemplates_TextChanged(object sender, EventArgs e)
    {
      // A fresh CancelEventArgs is passed, so a cancel here has no effect; it only updates the
      // error icon and stores valid text on each keystroke.
      ValidateData(new System.ComponentModel.CancelEventArgs());
    }
    #endregion
    #endregion EVENT_HANDLER

    #region Methods
    private void ValidateData  (System.ComponentModel.CancelEventArgs e)
    {
      // An empty prefix is accepted without the STX check; invalid text leaves the previous
      // Data.PrefixValue in place.
      if (TextBoxPrefixForObjectTemplates.Text.Length > 0 && Common.Components.CompilerUtils.StxConformTokenString.IsStxConform(TextBoxPrefixForObjectTemplates.Text) == false)
      {
        _errorProviderTextBox.SetIconPadding(TextBoxPrefixForObjectTemplates, 5);
        _errorProviderTextBox.SetIconAlignment(TextBoxPrefixForObjectTemplates, ErrorIconAlignment.MiddleLeft);
        _errorProviderTextBox.SetError(TextBoxPrefixForObjectTemplates, "Value is not STX conform!");
        e.Cancel = true;
      }
      else
      {
        _errorProviderTextBox.Clear();
        Data.PrefixValue = TextBoxPrefixForObjectTemplates.Text;
      }
    }

    internal bool DataIsValid()
    {
      var cancelEventArgs = new System.ComponentModel.CancelEventArgs();
      ValidateData(cancelEventArgs);
      // Only the prefix is rechecked here; grid cells are validated while being edited.
      return cancelEventArgs.Cancel == false;
    }
    #endregion Methods
  }
}
