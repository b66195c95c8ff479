/*
 * Edits the list of named XY graph items in a DevExpress grid bound to a local BindingList, and
 * reports the result as names keyed by id. The constructor copies the helper's items into
 * ListEntry rows, and the caller reads Result after Ok is raised. Key and navigator handlers add
 * uniquely named "GraphN" rows, add blank rows, and delete rows while keeping at least one.
 * ValidatingEditor rejects bad names. ShownEditor stores the inner mask box of the active cell
 * editor. The clipboard shortcuts work on that box, so a cell must have been opened for editing
 * before they run.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using Solnolia.Controls.DevExpressExtensions.XtraGrid;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper;
using System.ComponentModel;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraGrid.Localization;

namespace Solnolia.Controls.UserControls.XYGraph
{
  //-------------------------------------------------------------------------------------//
  public class XYGraphDataItemsTypeConverter : ExpandableObjectConverter
  {
    #region Overrides

    /// <summary>
    /// Gives a count summary for a property table shown as a string. For example, a count of 1
    /// gives "1 Item ...", 3 gives "3 Items ..." and 0 gives "0 Items ...". Any other value or
    /// destination type goes to the base converter.
    /// </summary>
    public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value, Type destType)
    {
      if( destType == typeof( string ) && value is XYGraphPropertyTable dataSet )
      {
        int dataItemCount = dataSet.XYGraphInstance.Count;

        if( dataItemCount == 1 )
        {
          return "1 Item ...";
        }
        else
        {
          return dataSet.XYGraphInstance.Count.ToString() + " Items ...";
        }
      }

      return base.ConvertTo( context, culture, value, destType );
    }

    #endregion Overrides
  }

  //-------------------------------------------------------------------------------------//
  public class XYGraphItemTypeConverter : ExpandableObjectConverter
  {
    #region Overrides

    /// <summary>
    /// Adds no behaviour of its own; the expandable display comes from ExpandableObjectConverter.
    /// </summary>
    public override Object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value, Type destType )
    {
      return base.ConvertTo( context, culture, value, destType );
    }

    #endregion Overrides
  }

  //-------------------------------------------------------------------------------------//
  class ListEntry
  {
    #region Constructors

    public ListEntry( string name,
                                      Guid   uniqeId )
    {
      Name = name;
      UniqeId = uniqeId;

      // Result keys its dictionary by this id, so a row created with Guid.Empty gets a fresh id.
      // Otherwise, two blank rows added through AddNewItem(true) would share a key.
      if( UniqeId.Equals( Guid.Empty ) )
        UniqeId = Guid.NewGuid();
    }

    #endregion Constructors

    #region Properties

    public string Name
    {
      get;
      set;
    }


    /// <summary>
    /// Keeps the id out of browsable property lists, which leaves Name as the visible, editable
    /// text.
    /// </summary>
    [Browsable( false )]
    public Guid   UniqeId
    {
      get;
      set;
    }

    #endregion Properties
  }

  //-----------------------------------------------------//
  public class UCXYGraphItemsEditor : UserControl
  {
    #region Fields

    /// <summary>
    /// Only the constructor that takes a property helper creates this list. With the parameterless
    /// constructor, it stays null.
    /// </summary>
    private readonly BindingList<ListEntry>   m_bindingList;

    /// <summary>
    /// Set each time a cell editor is shown. It is null when the active editor has no mask box
    /// child.
    /// </summary>
    private TextBoxMaskBox                     _textEditValueInnerTextBox;

    private IContainer                         components;

    private JVGridControl                      _jvGridControlList;

    private JVGridView                         _jvGridViewList;

    private RepositoryItemTextEdit             _repositoryItemTextEdit;

    #endregion Fields


    #region Events

    /// <summary>
    /// Raised when Return is pressed in the grid, after the pending cell edit has been ended.
    /// </summary>
    public event EventHandler<EventArgs>   Ok;

    #endregion Events


    #region Constructors

    public UCXYGraphItemsEditor()
    {
      // Active is static, so these assignments replace the default grid and editor localizers for
      // the whole process, not only for this control.
      DevExpress.XtraGrid.Localization.GridLocalizer.Active = new DevExpress.XtraGrid.Localization.GridLocalizer();
      DevExpress.XtraEditors.Controls.Localizer.Active = new DevExpress.XtraEditors.Controls.Localizer();

      InitializeComponent();
    }

    public UCXYGraphItemsEditor( XYGraphPropertyHelper propInstance )
    {
      DevExpress.XtraGrid.Localization.GridLocalizer.Active = new DevExpress.XtraGrid.Localization.GridLocalizer();
      DevExpress.XtraEditors.Controls.Localizer.Active = new DevExpress.XtraEditors.Controls.Localizer();

      InitializeComponent();

      // Edit, add and remove are allowed so that the grid's add and delete actions can change the
      // list.
      m_bindingList = new BindingList<ListEntry>
                                            {
                                              AllowEdit = true,
                                              AllowNew = true,
                                              AllowRemove = true
                                            };


      // Rows are copies, so editing them never changes propInstance. Callers take the outcome from
      // Result.
      foreach( var item in propInstance.ItemArray )
      {
        m_bindingList.Add( new ListEntry( item.Name, item.UniqeId ) );
      }

      _jvGridControlList.DataSource = m_bindingList;
      _jvGridViewList.OptionsSelection.EnableAppearanceFocusedRow = true;
      // Attaching the repository editor connects its KeyDown handler, which provides the clipboard
      // shortcuts inside the cell.
      _jvGridViewList.Columns[0].ColumnEdit = _repositoryItemTextEdit;
      _jvGridViewList.BestFitColumns();

      // Makes the first column editable; names are typed straight into the grid.
      _jvGridViewList.Columns[0].OptionsColumn.ReadOnly = false;

      // Append and Remove stay enabled but are intercepted in the navigator click handler. The
      // record-moving buttons are hidden.
      _jvGridControlList.EmbeddedNavigator.Buttons.Remove.Enabled = true;
      _jvGridControlList.EmbeddedNavigator.Buttons.Append.Enabled = true;
      _jvGridControlList.EmbeddedNavigator.Buttons.Edit.Enabled = true;
      _jvGridControlList.EmbeddedNavigator.Buttons.EndEdit.Enabled = true;
      _jvGridControlList.EmbeddedNavigator.Buttons.CancelEdit.Enabled = true;
      _jvGridControlList.EmbeddedNavigator.Buttons.Last.Visible = false;
      _jvGridControlList.EmbeddedNavigator.Buttons.First.Visible = false;
      _jvGridControlList.EmbeddedNavigator.Buttons.Next.Visible = false;
      _jvGridControlList.EmbeddedNavigator.Buttons.Prev.Visible = false;
      _jvGridControlList.EmbeddedNavigator.Buttons.NextPage.Visible = false;
      _jvGridControlList.EmbeddedNavigator.Buttons.PrevPage.Visible = false;

    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Builds a new dictionary on every read, in list order. Rows whose name is blank after
    /// trimming are skipped, and so is any name that repeats an earlier one ignoring case, so the
    /// first one wins. For example, rows "Graph1", "graph1" and " " give one entry, "Graph1", under
    /// the first row's id. Names are stored untrimmed.
    /// </summary>
    public Dictionary<Guid, string>  Result
    {
      get
      {
        List<string>  nameList = new List<string>();

        Dictionary<Guid, string>  result = new Dictionary<Guid, string>();

        foreach( var item in m_bindingList )
        {
          if( item.Name.Trim().Length < 1 )
            continue;

          if( nameList.Contains( item.Name.ToLower() ) )
            continue;

          result[item.UniqeId] = item.Name;

          nameList.Add( item.Name.ToLower() );
        }

        return result;
      }
    }

    #endregion Properties


    #region private methods

    /// <summary>
    /// Scans the active editor's child controls and returns the first mask box, or null. It
    /// requires an open cell editor, which is why it runs from ShownEditor.
    /// </summary>
    private TextBoxMaskBox FindTextBoxMaskBox()
    {
      for( int startIndex = 0; startIndex < _jvGridViewList.ActiveEditor.Controls.Count; startIndex++ )
      {
        if( _jvGridViewList.ActiveEditor.Controls[startIndex] is TextBoxMaskBox maskBox )
          return maskBox;
      }

      return null;
    }

    /// <summary>
    /// Does nothing when the selection is empty, since Clipboard.SetText does not accept an empty
    /// string.
    /// </summary>
    private void CopyToClipboard()
    {
      if( String.IsNullOrEmpty( _textEditValueInnerTextBox.MaskBoxSelectedText ) )
        return;

      Clipboard.SetText( _textEditValueInnerTextBox.MaskBoxSelectedText );
    }

    /// <summary>
    /// Copies the selection to the clipboard, then deletes it by replacing the selected text with
    /// an empty string.
    /// </summary>
    private void CutToClipboard()
    {
      if( String.IsNullOrEmpty( _textEditValueInnerTextBox.MaskBoxSelectedText ) )
        return;

      Clipboard.SetText( _textEditValueInnerTextBox.MaskBoxSelectedText );

      // update
      _textEditValueInnerTextBox.MaskBoxSelectedText = String.Empty;
    }

    /// <summary>
    /// Replaces the current selection with the clipboard's Unicode text. It returns when the
    /// clipboard holds no text.
    /// </summary>
    private void PasteFromClipboard()
    {
      if( !Clipboard.ContainsText() )
        return;

      _textEditValueInnerTextBox.MaskBoxSelectedText = Clipboard.GetData( System.Windows.Forms.DataFormats.UnicodeText ) as string;
    }

    /// <summary>
    /// With addEmpty true, appends a blank row; ListEntry gives it a new id. Otherwise, it searches
    /// for the first free name "Graph" plus a number, starting at 1 and comparing without case. For
    /// example, with rows "Graph1" and "graph2", it tries Graph1, then Graph2, and adds Graph3.
    /// </summary>
    private void AddNewItem( bool addEmpty )
    {
      if( addEmpty )
      {
        m_bindingList.Add( new ListEntry( String.Empty, Guid.Empty ) );

        return;
      }

      string  newPipeName = "Graph";
      int     nameIndex = 1;
      string  pipeName = "";
      bool    nameExists = true;

      while( nameExists )
      {
        // The post-increment makes the next pass of the loop try the following number.
        pipeName = newPipeName + nameIndex++;
        nameExists = false;

        foreach( var item in m_bindingList )
        {
          if( item.Name.Equals( pipeName, StringComparison.OrdinalIgnoreCase ) )
          {
            nameExists = true;

            break;
          }
        }
      }

      m_bindingList.Add( new ListEntry( pipeName, Guid.NewGuid() ) );
    }

    /// <summary>
    /// Handles Ctrl+A, C, X and V on the stored mask box. SuppressKeyPress stops the key from also
    /// reaching the text box as a typed character. All other keys pass through untouched.
    /// </summary>
    private void RepositoryItemTextEditKeyDown( object sender, System.Windows.Forms.KeyEventArgs e )
    {
      switch( e.KeyData )
      {
        case Keys.A | Keys.Control:
          _textEditValueInnerTextBox.MaskBoxSelectAll();
          e.SuppressKeyPress = true;
          break;

        case Keys.C | Keys.Control:
          this.CopyToClipboard();
          e.SuppressKeyPress = true;
          break;

        case Keys.X | Keys.Control:
          this.CutToClipboard();
          e.SuppressKeyPress = true;
          break;

        case Keys.V | Keys.Control:
          this.PasteFromClipboard();
          e.SuppressKeyPress = true;
          break;
      }
    }

    /// <summary>
    /// Append adds a uniquely named row instead of the grid's default new row. Remove is refused
    /// when only one row remains. Handled is set in both cases, so the navigator's own action does
    /// not run, and every other button keeps its default behaviour.
    /// </summary>
    private void GridControlListEmbeddedNavigatorButtonClick( object sender, NavigatorButtonClickEventArgs e )
    {
      switch( e.Button.ButtonType )
      {
        case NavigatorButtonType.Append:
          this.AddNewItem( false );
          e.Handled = true;
          break;

        case NavigatorButtonType.Remove:
          if( m_bindingList.Count > 1 )
          {
            _jvGridViewList.DeleteSelectedRows();
          }

          e.Handled = true;
          break;

        default:
          e.Handled = false;
          break;
      }
    }

    /// <summary>
    /// Insert adds a uniquely named row, and Delete removes the selected rows unless only one row
    /// remains. Down on the last data row appends a blank row. Handled stays unset there, so the
    /// grid still moves focus down.
    /// </summary>
    private void JVGridViewListKeyDown( object sender, System.Windows.Forms.KeyEventArgs e )
    {
      GridView gridView = sender as GridView;

      if( gridView == null )
        return;

      switch( e.KeyData )
      {
        case Keys.Insert:
          this.AddNewItem( false );
          e.Handled = true;
          break;

        // if focuser row is in last row add empty item
        case Keys.Down:
          // The row is compared with the last index of the bound list. For example, with 3 rows,
          // pressing Down on index 2 adds a fourth, blank row.
          int row = gridView.GetFocusedDataSourceRowIndex();

          if( row == ( m_bindingList.Count - 1 ) )
            this.AddNewItem( true );
          break;

        case Keys.Delete:
          if( m_bindingList.Count > 1 )
          {
            gridView.DeleteSelectedRows();
          }

          e.Handled = true;
          break;
      }
    }


    private void JVGridViewListKeyPress( object sender,
                                                                        KeyPressEventArgs e )
    {
      GridView gridView = sender as GridView;

      if( gridView == null )
        return;

      // The Return character is code 13, which equals Keys.Return, so this cast lets Enter be
      // detected from the typed character.
      Keys key = (Keys)Convert.ToInt32( e.KeyChar );

      if( key == Keys.Return )
      {
        this.OnOk( EventArgs.Empty );
        e.Handled = true;
      }
    }

    private void JVGridViewListShownEditor( object sender,
                                                                        EventArgs e )
    {
      // Captured again every time an editor opens, so the clipboard shortcuts always act on the
      // current cell's text box.
      _textEditValueInnerTextBox = this.FindTextBoxMaskBox();
    }

    private void JVGridViewListValidatingEditor( object sender,
                                                                                BaseContainerValidateEditorEventArgs e )
    {
      // Rejects blank names, names that match any other entry ignoring case, and names with
      // characters other than letters, digits and spaces. The separators ., _ and - are allowed
      // only between such runs, so "a.b" passes but "a..b" and ".a" fail.
      string name = e.Value.ToString();

      if( String.IsNullOrEmpty( name ) || name.Trim().Length < 1 )
      {
        e.Valid = false;

        return;
      }

      name = name.Trim();

      // The edited row's own entry is skipped, so a name committed unchanged, or with only its
      // case changed, is accepted.
      foreach( var item in m_bindingList )
      {
        // GetFocusedRow returns the bound ListEntry object, so this is a reference comparison
        // against the row being edited.
        if( item != _jvGridViewList.GetFocusedRow() && item.Name.Equals( name, StringComparison.OrdinalIgnoreCase ) )
        {
          e.Valid = false;

          return;
        }
      }

      Regex rgx = new Regex(@"^[A-Za-z0-9\s]+(?:[._-][A-Za-z0-9\s]+)*$");
      Match matchLetterNumber = rgx.Match(name);

      if(!matchLetterNumber.Success)
      {
        e.Valid = false;
      }
    }

    /// <summary>
    /// When Ok has subscribers, the EndEdit action first commits the open cell through validation.
    /// Handlers reading Result then see the typed value. With no subscribers, the edit is left
    /// open.
    /// </summary>
    private void OnOk( EventArgs args )
    {
      EventHandler<EventArgs>   evt = this.Ok;

      if( evt != null )
      {
        _jvGridControlList.EmbeddedNavigator.NavigatableControl.DoAction( NavigatorButtonType.EndEdit );
        evt( this, args );
      }
    }
    #endregion private methods


    #region Designer

    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null )
      {
        components.Dispose();
      }

      base.Dispose( disposing );
    }

    /// <summary>
    /// Creates the grid, its single view and the text repository item between BeginInit and
    /// EndInit, and attaches every handler used above. The repository item is registered with the
    /// grid so the constructor can assign it as the first column's editor.
    /// </summary>
    private void InitializeComponent()
    {
      _jvGridControlList = new JVGridControl();
      _jvGridViewList = new JVGridView();
      _repositoryItemTextEdit = new RepositoryItemTextEdit();
      ( (ISupportInitialize)_jvGridControlList ).BeginInit();
      ( (ISupportInitialize)_jvGridViewList ).BeginInit();
      ( (ISupportInitialize)_repositoryItemTextEdit ).BeginInit();
      this.SuspendLayout();
      //
      // _jvGridControlList
      //
      _jvGridControlList.Dock = DockStyle.Fill;
      _jvGridControlList.EmbeddedNavigator.Margin = new Padding( 4 );
      _jvGridControlList.EmbeddedNavigator.ButtonClick += new NavigatorButtonClickEventHandler( GridControlListEmbeddedNavigatorButtonClick );
      _jvGridControlList.Location = new System.Drawing.Point( 0, 0 );
      _jvGridControlList.MainView = _jvGridViewList;
      _jvGridControlList.Margin = new Padding( 4 );
      _jvGridControlList.Name = "_jvGridControlList";
      _jvGridControlList.RepositoryItems.AddRange( new RepositoryItem[] { _repositoryItemTextEdit } );
      _jvGridControlList.Size = new System.Drawing.Size( 384, 199 );
      _jvGridControlList.TabIndex = 1;
      _jvGridControlList.UseEmbeddedNavigator = true;
      _jvGridControlList.ViewCollection.AddRange( new BaseView[] { _jvGridViewList } );
      //
      // _jvGridViewList
      //
      _jvGridViewList.CustomizationFormOwner = null;
      _jvGridViewList.GridControl = _jvGridControlList;
      _jvGridViewList.Name = "_jvGridViewList";
      _jvGridViewList.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
      _jvGridViewList.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
      _jvGridViewList.OptionsBehavior.AutoSelectAllInEditor = false;
      _jvGridViewList.OptionsCustomization.AllowColumnMoving = false;
      _jvGridViewList.OptionsCustomization.AllowFilter = false;
      _jvGridViewList.OptionsCustomization.AllowGroup = false;
      _jvGridViewList.OptionsCustomization.AllowQuickHideColumns = false;
      _jvGridViewList.OptionsCustomization.AllowSort = false;
      _jvGridViewList.OptionsFilter.AllowColumnMRUFilterList = false;
      _jvGridViewList.OptionsFilter.AllowFilterEditor = false;
      _jvGridViewList.OptionsFilter.AllowFilterIncrementalSearch = false;
      _jvGridViewList.OptionsFilter.AllowMRUFilterList = false;
      _jvGridViewList.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = false;
      _jvGridViewList.OptionsFilter.FilterEditorUseMenuForOperandsAndOperators = false;
      _jvGridViewList.OptionsFilter.ShowAllTableValuesInCheckedFilterPopup = false;
      _jvGridViewList.OptionsMenu.EnableColumnMenu = false;
      _jvGridViewList.OptionsMenu.EnableFooterMenu = false;
      _jvGridViewList.OptionsMenu.EnableGroupPanelMenu = false;
      _jvGridViewList.OptionsMenu.ShowAddNewSummaryItem = DevExpress.Utils.DefaultBoolean.False;
      _jvGridViewList.OptionsMenu.ShowAutoFilterRowItem = false;
      _jvGridViewList.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
      _jvGridViewList.OptionsMenu.ShowGroupSortSummaryItems = false;
      _jvGridViewList.OptionsMenu.ShowSplitItem = false;
      _jvGridViewList.OptionsNavigation.AutoFocusNewRow = true;
      _jvGridViewList.OptionsSelection.EnableAppearanceFocusedCell = false;
      _jvGridViewList.OptionsSelection.EnableAppearanceFocusedRow = false;
      _jvGridViewList.OptionsSelection.MultiSelect = true;
      _jvGridViewList.OptionsView.AllowHtmlDrawGroups = false;
      _jvGridViewList.OptionsView.EnableAppearanceEvenRow = true;
      _jvGridViewList.OptionsView.RowAutoHeight = true;
      _jvGridViewList.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
      _jvGridViewList.OptionsView.ShowGroupPanel = false;
      _jvGridViewList.ShownEditor += new EventHandler( JVGridViewListShownEditor );
      _jvGridViewList.KeyDown += new KeyEventHandler( JVGridViewListKeyDown );
      _jvGridViewList.KeyPress += new KeyPressEventHandler( JVGridViewListKeyPress );
      _jvGridViewList.ValidatingEditor += new BaseContainerValidateEditorEventHandler( JVGridViewListValidatingEditor );
      //
      // _repositoryItemTextEdit
      //
      _repositoryItemTextEdit.AutoHeight = false;
      _repositoryItemTextEdit.Name = "_repositoryItemTextEdit";
      _repositoryItemTextEdit.KeyDown += new KeyEventHandler( RepositoryItemTextEditKeyDown );
      //
      // UCXYGraphItemsEditor
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add( _jvGridControlList );
      this.Name = "UCXYGraphItemsEditor";
      this.Size = new System.Drawing.Size( 384, 199 );
      ( (ISupportInitialize)_jvGridControlList ).EndInit();
      ( (ISupportInitialize)_jvGridViewList ).EndInit();
      ( (ISupportInitialize)_repositoryItemTextEdit ).EndInit();
      this.ResumeLayout( false );
    }

    #endregion Designer
  }
}
