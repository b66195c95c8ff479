using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.Components.Search;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.XtraGrid;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Controls;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
	/// <summary>
	/// Verifies or changes an iso language matching to the given resource languages.
	/// </summary>
	public class DlgSynchronizeLanguages : Form
	{
		#region Attributes

		/// <summary>
		/// The Fuzzyness value for Fuzzy search.
		/// </summary>
		private const double Fuzzyness = 0.6;

		/// <summary>
		/// Iso language names and codes.
		/// </summary>
		private readonly IsoLanguagesManager _isoLanguagesManager;

		/// <summary>
		/// The non-iso languages to synchronize.
		/// </summary>
		private readonly Dictionary<ResourceLanguage, XmlElement> _languagesToSynchronize;

		/// <summary>
		/// The data set for the grid view.
		/// </summary>
		private DataSet _dataSet;

		/// <summary>
		/// The data table to store the values for the grid view.
		/// </summary>
		private DataTable _dataTable;

		/// <summary>
		/// The Alternative iso languages.
		/// </summary>
		private readonly Dictionary<string, string> _alternativeIsoLanguageNames = new Dictionary<string, string> {{"deutsch", "de"}};

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="languagesToSynchronize">List of ResourceLanguages without iso standard.</param>
		/// <param name="isoLanguagesManager">The IsoLanguagesManager, that contains all iso languages and codes.</param>
		/// <param name="fullFileName">The full name of the resource file.</param>
		public DlgSynchronizeLanguages(Dictionary<ResourceLanguage, XmlElement> languagesToSynchronize, IsoLanguagesManager isoLanguagesManager, string fullFileName)
		{
            // Fresh default localizers are installed before the grid is built, so the stock menu
            // texts and the GridStringId tags that RemoveContextMenuItems depends on come from the
            // defaults.
            GridLocalizer.Active = new GridLocalizer();
            DevExpress.XtraEditors.Controls.Localizer.Active = new DevExpress.XtraEditors.Controls.Localizer();
            InitializeComponent();
			_languagesToSynchronize = languagesToSynchronize;
			_isoLanguagesManager = isoLanguagesManager;
			_memoEditManual.Text = string.Format(ResDialog.MANUAL, fullFileName);

			// The table must exist before InitGrid binds it and looks up its columns by caption.
			CreateGridData();
			InitGrid();
		}

		#region IsValid

		/// <summary>
		/// Gets or sets the validation state of the dialog form.
		/// If false the dialog cannot be closed.
		/// </summary>
		private bool IsDataValid
		{
			get;
			set;
		}

		#endregion

		#region Grid

		#region Columns

		/// <summary>
		/// Gets or sets the name of the column "Non-iso languages".
		/// </summary>
		private DataColumn ColNonIsoLanguageName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of the column "Iso languages".
		/// </summary>
		private DataColumn ColIsoLanguageName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the code of the column "Iso codes".
		/// </summary>
		private DataColumn ColIsoCode
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Grid-column "NonIsoLanguageName".
		/// </summary>
		private DevExpress.XtraGrid.Columns.GridColumn GridColNonIsoLanguageName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Grid-column "IsoLanguageName".
		/// </summary>
		private DevExpress.XtraGrid.Columns.GridColumn GridColIsoLanguageName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Grid-column "IsoLanguageCode".
		/// </summary>
		private DevExpress.XtraGrid.Columns.GridColumn GridColIsoCode
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// Creates the data table of the grid view.
		/// </summary>
		private void CreateGridData()
		{
			// Create table for grid.
			_dataTable = new DataTable(ResXML.LANGUAGES);
			ColNonIsoLanguageName = _dataTable.Columns.Add(ResDialog.NON_ISO_LANGUAGE);
			ColIsoLanguageName = _dataTable.Columns.Add(ResDialog.ISO_LANGUAGE);
			ColIsoCode = _dataTable.Columns.Add(ResDialog.ISO_CODE);

			// Create dataset and add table.
			_dataSet = new DataSet();
			_dataSet.Tables.Add(_dataTable);

			// Get all iso language names.
			var searchList = _isoLanguagesManager.IsoLanguageNames;

			// Fill the table with data.
			foreach(var resourceLanguage in _languagesToSynchronize.Keys)
			{
				var nonIsoLanguage = _languagesToSynchronize[resourceLanguage].GetAttribute(ResXML.NAME);

				DataRow row = _dataTable.NewRow();
				row.SetField(ColNonIsoLanguageName, nonIsoLanguage);

				// Get exact match for language in non-iso languages.
				var matchName = searchList.Find(language => language.Equals(nonIsoLanguage, StringComparison.OrdinalIgnoreCase));
				if (matchName != null)
				{
					row.SetField(ColIsoLanguageName, matchName); // Set iso language to row for grid-view.
					row.SetField(ColIsoCode, _isoLanguagesManager.GetIsoLanguageByName(matchName).Code); // Set iso code to row for grid-view.
				}
				else
				{
					// If no exact match was found take the matching with the highest fuzzyness.
					var result = FuzzySearch.SearchWithLevenshteinDistance(nonIsoLanguage, searchList, Fuzzyness);
					if (result.Count > 0)
					{
						// Only the first fuzzy result is used, on the assumption that it is the
						// best scoring candidate.
						row.SetField(ColIsoLanguageName, result[0]);
						row.SetField(ColIsoCode, _isoLanguagesManager.GetIsoLanguageByName(result[0]).Code);
					}
					else
					{
						// Otherwise search with alternative names.
						result = FuzzySearch.SearchWithLevenshteinDistance(nonIsoLanguage, _alternativeIsoLanguageNames.Keys.ToList(), Fuzzyness);

						if (result.Count > 0)
						{
							row.SetField(ColIsoLanguageName, _isoLanguagesManager.GetIsoLanguageByCode(_alternativeIsoLanguageNames[result[0]]).Name);
							row.SetField(ColIsoCode, _alternativeIsoLanguageNames[result[0]]);
						}
						else
						{
							// These placeholders mark rows the user must still choose.
							// RowCellStyle colors them red and VerifyIsoLanguages rejects them.
							row.SetField(ColIsoLanguageName, ResDialog.SELECT_LANGUAGE);
							row.SetField(ColIsoCode, ResDialog.SELECT_CODE);
						}
					}
				}
				_dataTable.Rows.Add(row);
			}
		}

		/// <summary>
		/// Initializes the grid view.
		/// </summary>
		private void InitGrid()
		{
			// Set data.
			DataViewManager dvm = new DataViewManager(_dataSet);
			_jvGridControl.DataSource = dvm.CreateDataView(_dataTable);

			// Configure interactivity.
			_jvGridView.OptionsBehavior.AllowAddRows = DefaultBoolean.False;
			_jvGridView.OptionsBehavior.AllowDeleteRows = DefaultBoolean.False;
			_jvGridView.OptionsCustomization.AllowGroup = false;
			_jvGridView.OptionsCustomization.AllowColumnMoving = false;

			// Get columns for customization.
			GridColNonIsoLanguageName = _jvGridView.Columns[ResDialog.NON_ISO_LANGUAGE];
			GridColIsoLanguageName = _jvGridView.Columns[ResDialog.ISO_LANGUAGE];
			GridColIsoCode = _jvGridView.Columns[ResDialog.ISO_CODE];

			GridColNonIsoLanguageName.OptionsColumn.AllowEdit = false;
			GridColNonIsoLanguageName.OptionsColumn.AllowShowHide = false;

			GridColIsoLanguageName.OptionsColumn.AllowShowHide = false;
			GridColIsoLanguageName.ColumnEdit = _repositoryItemComboBoxIsoLanguages;
			_repositoryItemComboBoxIsoLanguages.Items.AddRange(_isoLanguagesManager.IsoLanguageNames);
			// Sorting affects only the dropdown display, not the manager's lists.
			_repositoryItemComboBoxIsoLanguages.Sorted = true;

			GridColIsoCode.OptionsColumn.AllowShowHide = false;
			GridColIsoCode.ColumnEdit = _repositoryItemComboBoxIsoCodes;
			_repositoryItemComboBoxIsoCodes.Items.AddRange(_isoLanguagesManager.IsoLanguageCodes);
			_repositoryItemComboBoxIsoCodes.Sorted = true;

			// Always showing the dropdown buttons signals that both iso columns are editable
			// choices.
			_jvGridView.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowAlways;
		}

		/// <summary>
		/// Removes unwanted context menu items.
		/// </summary>
		/// <param name="e">Menu that shows the items.</param>
		private void RemoveContextMenuItems(PopupMenuShowingEventArgs e)
		{
			if(e.Menu != null)
			{
				// Filter menu items.
				// Menu items have no Name-Attribute defined, only a GridStringId is defined in Tag-Attribute.
				// Iterate through the items from the end.
				for(int i = e.Menu.Items.Count - 1; i >= 0; i--)
				{
					// Every menu item is assumed to carry a GridStringId in Tag. An item without
					// one would make this cast throw.
					switch((GridStringId) e.Menu.Items[i].Tag)
					{
						case GridStringId.MenuColumnGroup:
						case GridStringId.MenuColumnUnGroup:
						case GridStringId.MenuColumnFilterEditor:
							// Remove not needed items.
							// Remove with preservation of begin group mark for the next item.
							if(e.Menu.Items[i].BeginGroup && e.Menu.Items.Count > i + 1)
							{
								e.Menu.Items[i + 1].BeginGroup = true;
							}
							e.Menu.Items.Remove(e.Menu.Items[i]);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Verifies the iso language selection.
		/// </summary>
		/// <returns>True if valid, otherwise false.</returns>
		private bool VerifyIsoLanguages()
		{
			// Test data set for duplicates.
			var list = _dataTable.AsEnumerable().Select(s => s.Field<string>(string.Format("{0}", ResDialog.ISO_LANGUAGE))).ToList();
			// Duplicates are compared case-insensitively, so "German" and "german" count as the
			// same language. Two rows still showing the select-language placeholder also count as
			// duplicates, and this check runs before the incomplete-selection check.
			var distinct = list.Distinct(StringComparer.OrdinalIgnoreCase);

			if(list.Count().Equals(distinct.Count()) == false)
			{
				MessageBox.Show(ResDialog.DUPLICATE_RESOURCE_LANGUAGE);
				// The assignment also records the failed state, so FormClosing cancels the close
				// that the Apply button would otherwise cause.
				return IsDataValid = false;
			}

			// Test data set for incomplete selection.
			if(_dataTable.Select(string.Format("[{0}] = '{1}'", ResDialog.ISO_LANGUAGE, ResDialog.SELECT_LANGUAGE)).Any())
			{
				MessageBox.Show(ResDialog.SELECT_VALID_LANGUAGE);
				return IsDataValid = false;
			}

			if(_dataTable.Select(string.Format("[{0}] = '{1}'", ResDialog.ISO_CODE, ResDialog.SELECT_CODE)).Any())
			{
				MessageBox.Show(ResDialog.SELECT_VALID_LANGUAGE);
				return IsDataValid = false;
			}

			return IsDataValid = true;
		}

		#endregion

		#region Events

		/// <summary>
		/// Handles the FormClosing-Event.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void DlgSynchronizeLanguages_FormClosing(object sender, FormClosingEventArgs e)
		{
			// If data in dialog is not valid, dialog cannot be closed.
			if(!IsDataValid)
			{
				// Closing is cancelled unless a verification just succeeded. This catches Escape
				// and the Apply button's own close request after a failed check, because the
				// button's DialogResult is Cancel in the designer.
				e.Cancel = true;
			}
			// The flag is reset after every close attempt, so a later close needs a fresh
			// successful VerifyIsoLanguages call. Without the reset, one valid Apply would allow
			// any later close.
			IsDataValid = false;
		}

		/// <summary>
		/// Updates the languages with the current dialog settings.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void ButtonApplyClick(object sender, EventArgs e)
		{
			// All selections are verified and valid.
			if(VerifyIsoLanguages())
			{
				// Transfer changes to the languages.
				foreach(ResourceLanguage resourceLanguage in _languagesToSynchronize.Keys)
				{
					var nonIsoLanguage = _languagesToSynchronize[resourceLanguage].GetAttribute(ResXML.NAME);
					// Rows are matched by non-iso name, and single quotes are doubled so the name
					// survives the DataTable filter syntax, e.g. O'Brien becomes O''Brien.
					// Indexing with [0] assumes every key's name has exactly one row, which
					// CreateGridData guarantees by adding one row per key.
					var isoLanguage = _dataTable.Select(string.Format("[{0}] = '{1}'", ResDialog.NON_ISO_LANGUAGE, nonIsoLanguage.Replace("'", "''")))[0].Field<string>(ResDialog.ISO_LANGUAGE);

					// Only the language name is read back; the code column is not used here. Name
					// and code are kept in step by the ValidatingEditor handler.
					resourceLanguage.IsoLanguage = _isoLanguagesManager.GetIsoLanguageByName(isoLanguage);
				}
				// Setting DialogResult closes the form. FormClosing lets this close through only
				// because VerifyIsoLanguages just set IsDataValid to true.
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Handles the Popup-menu event. Removes the unwanted menu items.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void JVGridViewPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
		{
			RemoveContextMenuItems(e);
		}

		/// <summary>
		/// Handles the RowCellStyle-Event for the Grid. If a cell is not valid, invalid text is colored in red.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void JVGridViewRowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			// Only the two editable iso columns are styled; the non-iso name column is never
			// colored.
			if(e.Column.FieldName.Equals(ResDialog.NON_ISO_LANGUAGE).Equals(false))
			{
				// If the cell content is "ResDialog.SELECT_LANGUAGE" or "ResDialog.SELECT_CODE" the cell content is colored red.
				if(e.CellValue.Equals(ResDialog.SELECT_LANGUAGE) || e.CellValue.Equals(ResDialog.SELECT_CODE))
				{
					e.Appearance.ForeColor = Color.Red;
				}
			}
		}

		/// <summary>
		/// The iso language code and the name is changed appropriately.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void JVGridViewValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
		{
			JVGridView view = sender as JVGridView;
			if(view == null)
			{
				return;
			}

			// Editing one iso column writes the matching value into the other, so name and code
			// cannot drift apart.
			var rowHandle = view.FocusedRowHandle;
			if(view.FocusedColumn.FieldName.Equals(ResDialog.ISO_LANGUAGE))
			{
				// The combo boxes offer only names and codes from the manager, and their text
				// editor is hidden. The lookups are therefore expected to find an entry.
				view.SetRowCellValue(rowHandle, view.Columns[ResDialog.ISO_CODE], _isoLanguagesManager.GetIsoLanguageByName(e.Value.ToString()).Code);
			}
			else
			{
				if(view.FocusedColumn.FieldName.Equals(ResDialog.ISO_CODE))
				{
					view.SetRowCellValue(rowHandle, view.Columns[ResDialog.ISO_LANGUAGE], _isoLanguagesManager.GetIsoLanguageByCode(e.Value.ToString()).Name);
				}
			}
		}

		#endregion

		#region Windows-Designer generated code.

		/// <summary>
		///  Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._buttonApply = new System.Windows.Forms.Button();
            this._jvGridControl = new Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl();
            this._jvGridView = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
            this._repositoryItemComboBoxIsoLanguages = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this._repositoryItemComboBoxIsoCodes = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this._memoEditManual = new DevExpress.XtraEditors.MemoEdit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemComboBoxIsoLanguages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemComboBoxIsoCodes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._memoEditManual.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _buttonApply
            // 
            this._buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonApply.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonApply.Location = new System.Drawing.Point(331, 270);
            this._buttonApply.Name = "_buttonApply";
            this._buttonApply.Size = new System.Drawing.Size(75, 23);
            this._buttonApply.TabIndex = 7;
            this._buttonApply.Text = "Apply";
            this._buttonApply.UseVisualStyleBackColor = true;
            this._buttonApply.Click += new System.EventHandler(this.ButtonApplyClick);
            // 
            // _jvGridControl
            // 
            this._jvGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._jvGridControl.EmbeddedNavigator.Enabled = false;
            this._jvGridControl.Location = new System.Drawing.Point(12, 81);
            this._jvGridControl.MainView = this._jvGridView;
            this._jvGridControl.Name = "_jvGridControl";
            this._jvGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemComboBoxIsoLanguages,
            this._repositoryItemComboBoxIsoCodes});
            this._jvGridControl.Size = new System.Drawing.Size(394, 183);
            this._jvGridControl.TabIndex = 8;
            this._jvGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._jvGridView});
            // 
            // _jvGridView
            // 
            this._jvGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
            this._jvGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this._jvGridView.CustomizationFormOwner = null;
            this._jvGridView.GridControl = this._jvGridControl;
            this._jvGridView.Name = "_jvGridView";
            this._jvGridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this._jvGridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this._jvGridView.OptionsCustomization.AllowColumnMoving = false;
            this._jvGridView.OptionsCustomization.AllowFilter = false;
            this._jvGridView.OptionsCustomization.AllowGroup = false;
            this._jvGridView.OptionsCustomization.AllowQuickHideColumns = false;
            this._jvGridView.OptionsMenu.EnableGroupPanelMenu = false;
            this._jvGridView.OptionsView.EnableAppearanceEvenRow = true;
            this._jvGridView.OptionsView.ShowGroupPanel = false;
            this._jvGridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.JVGridViewRowCellStyle);
            this._jvGridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.JVGridViewPopupMenuShowing);
            this._jvGridView.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.JVGridViewValidatingEditor);
            // 
            // _repositoryItemComboBoxIsoLanguages
            // 
            this._repositoryItemComboBoxIsoLanguages.AutoHeight = false;
            this._repositoryItemComboBoxIsoLanguages.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._repositoryItemComboBoxIsoLanguages.Name = "_repositoryItemComboBoxIsoLanguages";
            this._repositoryItemComboBoxIsoLanguages.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // _repositoryItemComboBoxIsoCodes
            // 
            this._repositoryItemComboBoxIsoCodes.AutoHeight = false;
            this._repositoryItemComboBoxIsoCodes.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._repositoryItemComboBoxIsoCodes.Name = "_repositoryItemComboBoxIsoCodes";
            this._repositoryItemComboBoxIsoCodes.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // _memoEditManual
            // 
            this._memoEditManual.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._memoEditManual.EditValue = "To ensure conformity with ISO 639-1 language codes, you have to synchronize your re" +
    "source languages for the resource file \'{0}\' with the mentioned ISO standard.";
            this._memoEditManual.Enabled = false;
            this._memoEditManual.Location = new System.Drawing.Point(12, 12);
            this._memoEditManual.Name = "_memoEditManual";
            this._memoEditManual.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this._memoEditManual.Size = new System.Drawing.Size(394, 63);
            this._memoEditManual.TabIndex = 9;
            this._memoEditManual.TabStop = false;
            // 
            // DlgSynchronizeLanguages
            // 
            this.AcceptButton = this._buttonApply;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(418, 305);
            this.ControlBox = false;
            this.Controls.Add(this._memoEditManual);
            this.Controls.Add(this._jvGridControl);
            this.Controls.Add(this._buttonApply);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DlgSynchronizeLanguages";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Synchronize Resource Languages";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgSynchronizeLanguages_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemComboBoxIsoLanguages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemComboBoxIsoCodes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._memoEditManual.Properties)).EndInit();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _buttonApply;
        private JVGridControl _jvGridControl;
        private JVGridView _jvGridView;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox _repositoryItemComboBoxIsoLanguages;
        private DevExpress.XtraEditors.MemoEdit _memoEditManual;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox _repositoryItemComboBoxIsoCodes;
        #endregion
    }
}
