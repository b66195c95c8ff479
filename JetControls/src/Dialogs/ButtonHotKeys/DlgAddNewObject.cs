/*
 * Shows a grid of choosable items and hands back the ones the user picks. The constructor turns
 * each button, softkey or event item into a row of a DataTable bound to the grid. It also keeps
 * the source items in m_Items so that rows can later be traced back to them. Clicking OK collects
 * every checked row through GetItemFromDTRow. Double-clicking a data row returns just that row's
 * item. In both cases the dialog closes with DialogResult.OK, and the caller then reads
 * SelectedObjects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.Controls.Configuration;

namespace Solnolia.Controls.Dialogs.ButtonHotKeys
{
  [SuppressMessage ("ReSharper", "InconsistentNaming")]
  [SuppressMessage ("ReSharper", "LocalizableElement")]
  public class DlgAddNewObject : StorableForm
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private readonly IContainer components;
    private Button btnOK;
    private Button btnCancel;
    private DevExpress.XtraGrid.GridControl gridControlObjects;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumnObjectName;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumnObjectID;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumnObjectType;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumnEventName;
    /// <summary>
    /// Starts empty, so SelectedObjects is never null. OK replaces it with a new list, while a
    /// double-click clears this same list and refills it.
    /// </summary>
    private List<ObjectPoolItem> m_listResult = new List<ObjectPoolItem> ();
    /// <summary>
    /// Holds the source items in the order their rows were added. For event rows it stores the
    /// EventItem itself, not the object in its Tag, so lookups must go through GetItemFromDTRow.
    /// </summary>
    private readonly List<ObjectPoolItem> m_Items = new List<ObjectPoolItem> ();

    /// <summary>
    /// Returns the field itself, so read it after the dialog has closed; a reference taken before
    /// OK is not updated when OK assigns a new list.
    /// </summary>
    public List<ObjectPoolItem> SelectedObjects => m_listResult;

    public DlgAddNewObject (IEnumerable<ObjectPoolItem> listChoiceList)
    {
      InitializeComponent ();

      // These column names must match the FieldName of each grid column in InitializeComponent and
      // the keys read in GetItemFromDTRow, or cells stay blank and lookups fail.
      var dt = new DataTable ();
      dt.Columns.Add ("ObjectName", typeof (string));
      dt.Columns.Add ("ObjectID", typeof (int));
      dt.Columns.Add ("ObjectType", typeof (string));
      dt.Columns.Add ("EventName", typeof (string));

      // Items of any other type add no row, and a null sequence throws at the foreach.
      foreach (ObjectPoolItem item in listChoiceList)
      {
        if (item is ObjectPoolButton)
        {
          DataRow r = dt.NewRow ();
          r["ObjectName"] = item.Name;
          r["ObjectID"] = item.ObjectId;
          r["ObjectType"] = "Button";
          // An empty EventName marks a non-event row; GetItemFromDTRow decides by ObjectType, not
          // by this cell.
          r["EventName"] = "";
          dt.Rows.Add (r);
          m_Items.Add (item);
        }
        if (item is ObjectPoolSoftkey)
        {
          DataRow r = dt.NewRow ();
          r["ObjectName"] = item.Name;
          r["ObjectID"] = item.ObjectId;
          r["ObjectType"] = "SoftKey";
          r["EventName"] = "";
          dt.Rows.Add (r);
          m_Items.Add (item);
        }
        // An event row shows the Name and ObjectId of the object in its Tag, plus the event's own
        // name. Events whose Tag is null or not an ObjectPoolItem are skipped.
        if (item is EventItem)
        {
          if (((EventItem)item).Tag is ObjectPoolItem)
          {
            ObjectPoolItem btnsk = ((EventItem)item).Tag as ObjectPoolItem;
            DataRow r = dt.NewRow ();
            r["ObjectName"] = btnsk.Name;
            r["ObjectID"] = btnsk.ObjectId;
            r["ObjectType"] = "Event";
            r["EventName"] = item.Name;
            dt.Rows.Add (r);
            m_Items.Add (item);
          }
        }
      }

      // Binding happens after all rows are added, so the grid shows one row per entry in m_Items.
      gridControlObjects.DataSource = dt;
    }

    /// <summary>
    /// Maps a grid row back to its source item. It returns null for a null row or when no item
    /// matches.
    /// </summary>
    private ObjectPoolItem GetItemFromDTRow (DataRow row)
    {
      if (row == null)
      {
        return null;
      }
      else
      {
        // For event rows this id belongs to the tagged object, not to the EventItem.
        int objectID = JVConvert.toInt (row["ObjectID"]);

        // Several events can share one tagged object: events "Pressed" and "Released" both tagged
        // with object 7 give two rows with ObjectID 7. Only the event name tells them apart, so
        // both values must match.
        if (JVConvert.toString (row["ObjectType"]).Equals ("Event"))
        {
          foreach (var item in m_Items)
          {
            if (item is EventItem && ((EventItem)item).Tag != null)
            {
              ObjectPoolItem btnsk = ((EventItem)item).Tag as ObjectPoolItem;
              if (btnsk != null)
              {
                string evenname = JVConvert.toString (row["EventName"]);
                if (objectID == btnsk.ObjectId && evenname.Equals (((EventItem)item).Name))
                {
                  return item;
                }
              }
            }
          }
        }
        else
        {
          // Non-event rows take the first item in m_Items, of any kind, whose own ObjectId equals
          // the row's id.
          foreach (var item in m_Items)
          {
            if (item.ObjectId == objectID)
            {
              return item;
            }
          }
        }

      }

      return null;
    }

    /// <summary>
    /// Builds the OK result in the order GetSelectedRows gives. Handles whose row is not a
    /// DataRowView, and rows with no matching item, are dropped.
    /// </summary>
    private List<ObjectPoolItem> GetSelectedItems ()
    {
      var result = new List<ObjectPoolItem> ();
      // The cast holds because InitializeComponent sets MainView to a GridView. In checkbox-select
      // mode this returns the checked rows.
      int [] selRows = ((DevExpress.XtraGrid.Views.Grid.GridView)gridControlObjects.MainView).GetSelectedRows ();
      foreach (int rowHandle in selRows)
      {
        if (gridControlObjects.MainView.GetRow (rowHandle) is DataRowView rowSel)
        {
          ObjectPoolItem item = GetItemFromDTRow (rowSel.Row);
          if (item != null)
          {
            result.Add (item);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// With nothing checked the result is an empty list, but the dialog still closes with OK.
    /// </summary>
    private void btnOK_Click (object sender, EventArgs e)
    {
      // The result is taken here because the handler runs before the modal dialog actually closes.
      m_listResult = GetSelectedItems ();
      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Lets the user pick a single item and close in one step, without using the checkboxes.
    /// </summary>
    private void gridControlObjects_DoubleClick (object sender, EventArgs e)
    {
      // The earlier result is dropped even when the click misses a data row. In that case the
      // dialog stays open with an empty result.
      m_listResult.Clear ();
      // MousePosition is in screen coordinates; CalcHitInfo needs grid client coordinates.
      Point pt = gridView.GridControl.PointToClient (MousePosition);
      GridHitInfo info = gridView.CalcHitInfo (pt);
      if (info != null && info.InDataRow)
      {
        // Group or other non-data rows are not DataRowView and are ignored.
        if (!(gridControlObjects.MainView.GetRow (info.RowHandle) is DataRowView row))
        {
          return;
        }

        ObjectPoolItem item = GetItemFromDTRow (row.Row);
        if (item != null)
        {
          m_listResult.Add (item);
          // Closes the dialog only when the row maps to an item, so SelectedObjects then holds
          // exactly one entry.
          DialogResult = DialogResult.OK;
        }
      }
    }

    /// <summary>
    /// Releases the container, if there is one, before the base form.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose ();
      }
      base.Dispose (disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Builds the controls between BeginInit/SuspendLayout and EndInit/ResumeLayout so the grid and
    /// layout apply all settings as one batch.
    /// </summary>
    private void InitializeComponent ()
    {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gridControlObjects = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnObjectName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnObjectID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnObjectType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnEventName = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlObjects)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            // The form's DialogResult is set from this when the button is clicked, which closes
            // the modal dialog after btnOK_Click has filled the result.
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(471, 13);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 26);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            // Cancel leaves m_listResult as it was, so callers should check DialogResult before
            // reading SelectedObjects.
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(471, 45);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 26);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gridControlObjects
            // 
            this.gridControlObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControlObjects.Location = new System.Drawing.Point(12, 13);
            // GetSelectedItems and the double-click handler read rows through MainView, so it must
            // stay this GridView.
            this.gridControlObjects.MainView = this.gridView;
            this.gridControlObjects.Name = "gridControlObjects";
            this.gridControlObjects.Size = new System.Drawing.Size(453, 334);
            this.gridControlObjects.TabIndex = 3;
            this.gridControlObjects.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // Raised by the grid control as a whole; the handler works out for itself which row
            // was hit.
            this.gridControlObjects.DoubleClick += new System.EventHandler(this.gridControlObjects_DoubleClick);
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnObjectName,
            this.gridColumnObjectID,
            this.gridColumnObjectType,
            this.gridColumnEventName});
            this.gridView.GridControl = this.gridControlObjects;
            this.gridView.Name = "gridView";
            this.gridView.OptionsSelection.MultiSelect = true;
            // Checkbox row selection makes GetSelectedRows return the checked rows, allowing
            // several items in one OK.
            this.gridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
            // 
            // gridColumnObjectName
            // 
            this.gridColumnObjectName.Caption = "Object Name";
            this.gridColumnObjectName.FieldName = "ObjectName";
            this.gridColumnObjectName.Name = "gridColumnObjectName";
            // Read-only cells keep the DataTable values exactly as the constructor wrote them,
            // which the id and name lookups depend on.
            this.gridColumnObjectName.OptionsColumn.AllowEdit = false;
            this.gridColumnObjectName.Visible = true;
            this.gridColumnObjectName.VisibleIndex = 1;
            // 
            // gridColumnObjectID
            // 
            this.gridColumnObjectID.AppearanceCell.Options.UseTextOptions = true;
            this.gridColumnObjectID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnObjectID.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnObjectID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnObjectID.Caption = "Object ID";
            this.gridColumnObjectID.FieldName = "ObjectID";
            this.gridColumnObjectID.MaxWidth = 60;
            this.gridColumnObjectID.MinWidth = 40;
            this.gridColumnObjectID.Name = "gridColumnObjectID";
            this.gridColumnObjectID.OptionsColumn.AllowEdit = false;
            this.gridColumnObjectID.Visible = true;
            this.gridColumnObjectID.VisibleIndex = 2;
            this.gridColumnObjectID.Width = 60;
            // 
            // gridColumnObjectType
            // 
            this.gridColumnObjectType.AppearanceCell.Options.UseTextOptions = true;
            this.gridColumnObjectType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnObjectType.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnObjectType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnObjectType.Caption = "Type";
            this.gridColumnObjectType.FieldName = "ObjectType";
            this.gridColumnObjectType.MaxWidth = 60;
            this.gridColumnObjectType.MinWidth = 40;
            this.gridColumnObjectType.Name = "gridColumnObjectType";
            this.gridColumnObjectType.OptionsColumn.AllowEdit = false;
            this.gridColumnObjectType.Visible = true;
            this.gridColumnObjectType.VisibleIndex = 3;
            this.gridColumnObjectType.Width = 60;

            // 
            // gridColumnEventName
            // 
            this.gridColumnEventName.Caption = "Event Name";
            this.gridColumnEventName.FieldName = "EventName";
            this.gridColumnEventName.Name = "gridColumnEventName";
            this.gridColumnEventName.OptionsColumn.AllowEdit = false;
            this.gridColumnEventName.Visible = true;
            this.gridColumnEventName.VisibleIndex = 4;
            // 
            // DlgAddNewObject
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(567, 360);
            this.Controls.Add(this.gridControlObjects);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAddNewObject";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Add New Item";
            ((System.ComponentModel.ISupportInitialize)(this.gridControlObjects)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.ResumeLayout(false);

    }
    #endregion

  }
}
