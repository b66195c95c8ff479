/*
 * Shows every culture that has a name and a two-letter language code in a grid with a checkbox
 * column, so several can be ticked and read back as a semicolon list of culture names. InitData
 * builds the table and ticks the codes passed in. The checkbox column is unbound, so its values
 * live in SelectedRows through the CustomUnboundColumnData handler, and SelectedLanguages is built
 * from that list. Enter closes the hosting popup when one row is selected, and grouping entries
 * are removed from the column context menu.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.XtraGrid;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;

namespace Solnolia.Controls.UserControls.ISOLanguageAndCountry
{
    public partial class UCSelectISOLanguageAndCountry : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds only the incoming list written through the SelectedLanguages setter.
        /// SelectLanguages reads it, but the getter does not.
        /// </summary>
        string _selectedLanguages;

        #endregion


        #region Public Properties

        public string SelectedLanguages
        {
            get
            {
                // Joins the code of each ticked row in the order the rows were ticked. For
                // example, ticking "de-DE" and then "fr" gives "de-DE;fr", and ticking nothing
                // gives an empty string.
                StringBuilder sb = new StringBuilder();

                foreach (object row in SelectedRows)
                {
                    DataRowView dataRow = row as DataRowView;
                    if (dataRow != null)
                    {
                        sb.Append(dataRow.Row[ResXML.CODE]);
                        sb.Append(';');
                    }
                }
                return sb.ToString().TrimEnd( ';' );
            }
             private set
            {
                _selectedLanguages = value;
            }
        }

        /// <summary>
        /// Holds the row objects whose checkbox is ticked. The grid reads and writes this list
        /// through JVGridViewCustomUnboundColumnData.
        /// </summary>
        private ArrayList SelectedRows { get; set; }

        #endregion

        #region Constructor

        public UCSelectISOLanguageAndCountry()
        {
            // These are shared static localizers, so every DevExpress grid and editor in the
            // process uses the new instances. They are set before the grid is built.
            GridLocalizer.Active = new GridLocalizer();
            Localizer.Active = new Localizer();

            InitializeComponent();

            SelectedRows = new ArrayList();
        }

        #endregion

        #region Public Methods

        public void InitData(string selectedLanguages)
        {
            DataTable dtLanguage = new DataTable( ResXML.LANGUAGE );
            dtLanguage.Columns.Add( ResXML.NAME, typeof( string ) );
            dtLanguage.Columns.Add( ResXML.CODE, typeof( string ) );
            dtLanguage.Columns.Add( ResXML.USERDEFINED, typeof( bool ) );


            CultureInfo[] infos = CultureInfo.GetCultures( CultureTypes.AllCultures );

            foreach (CultureInfo cultureInfo in infos)
            {
                // Skips the invariant culture, whose Name is empty, and any culture whose
                // two-letter code field holds more than two letters.
                if ((cultureInfo.Name == string.Empty) || (cultureInfo.TwoLetterISOLanguageName.Length > 2))
                {
                    continue;
                }

                DataRow row = dtLanguage.NewRow();
                row[ResXML.NAME] = cultureInfo.EnglishName;
                row[ResXML.CODE] = cultureInfo.Name;
                row[ResXML.USERDEFINED] = false;

                dtLanguage.Rows.Add( row );
            }



            DataSet dataSet = new DataSet();
            dataSet.Tables.Add( dtLanguage );


            // The incoming list must be stored before SelectLanguages runs, because that method
            // reads this field rather than the grid.
            SelectedLanguages = selectedLanguages;

            DataViewManager dataViewManager = new DataViewManager( dataSet );
            this._jvGridControl.DataSource = dataViewManager.CreateDataView( dataSet.Tables[ResXML.LANGUAGE] );

            // Ticking has to run after the data source is set, because LocateByValue can only find
            // rows that already exist.
            this.SelectLanguages();
            _jvGridView.BestFitColumns();
        }

        #endregion

        #region Event Handlers

        protected override bool ProcessDialogKey( Keys keyData )
        {
            if (keyData == Keys.Return)
            {
                // Enter closes the popup only when exactly one real row is selected. In every
                // case, the key is still passed on to the base handler.
                int[] selectedRows = _jvGridView.GetSelectedRows();
                if (selectedRows.Length == 1 && selectedRows[0] >= 0)
                {
                    PopupContainerControl popupContainerControl = this.Parent as PopupContainerControl;
                    if (popupContainerControl != null)
                    {
                        popupContainerControl.OwnerEdit.ClosePopup();
                    }
                }
            }

            return base.ProcessDialogKey( keyData );
        }

        private void SelectLanguages()
        {
            GridColumn selectedColumn = _jvGridView.Columns[ResXML.SELECTED];

            // Each code, such as "en-US", is looked up in the Code column. Setting the cell to
            // true goes through the unbound handler, which adds the row to SelectedRows.
            string[] languages = _selectedLanguages.Split( new[] { ';' }, StringSplitOptions.RemoveEmptyEntries );
            foreach (string language in languages)
            {
                int rowHandle = _jvGridView.LocateByValue( ResXML.CODE, language );
                _jvGridView.SetRowCellValue( rowHandle, selectedColumn, true );
            }
        }

        private void RemoveContextMenuItems( PopupMenuShowingEventArgs e )
        {
            if (e.Menu == null)
            {
                return;
            }


            // Iterate through the Items collection in reverse order and remove
            // items which shall not be displayed
            for (int i = e.Menu.Items.Count - 1; i >= 0; i--)
            {
                GridStringId id = (GridStringId)e.Menu.Items[i].Tag;

                switch (id)
                {
                    case GridStringId.MenuColumnGroup:
                    case GridStringId.MenuColumnUnGroup:
                    case GridStringId.MenuColumnGroupBox:
                        // When a removed item starts a group, the next item takes over the
                        // separator, so the group break stays in the menu.
                        if (e.Menu.Items[i].BeginGroup && e.Menu.Items.Count > i + 1)
                        {
                            e.Menu.Items[i + 1].BeginGroup = true;
                        }

                        e.Menu.Items.Remove( e.Menu.Items[i] );
                        break;
                }
            }
        }

        private void JVGridViewCustomUnboundColumnData( object sender, CustomColumnDataEventArgs e )
        {
            // IsGetData means the grid is asking whether the row is ticked. Otherwise the user
            // changed the checkbox, and e.Value holds the new state.
            if (e.IsGetData)
            {
                e.Value = SelectedRows.Contains( e.Row );
            }
            else if (!(bool)e.Value)
            {
                SelectedRows.Remove( e.Row );
            }
            else
            {
                SelectedRows.Add( e.Row );
            }
        }

        private void JVGridViewPopupMenuShowing( object sender, PopupMenuShowingEventArgs e )
        {
            RemoveContextMenuItems( e );
        }

        #endregion
    }
}
