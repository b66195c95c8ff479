/*
 * Hosts six stacked, hidden sub-editors (text, text list, image, image list, SVG, SVG list) and
 * shows the one matching the edited value, either as a standalone dialog through Initialize or
 * inside a property grid through Init. Every Init path first picks the active editor into
 * _iUcEditCustomProperty and fills _resourceId and _propertyValue, then enables and shows that
 * editor, writes the resource ID box and hands the value to the editor's own Init. Text editors
 * report their length back through UpdateLength, and their Ok event closes the hosting popup.
 * Result reads from whichever editor was picked. When the control is laid out, the hosting form is
 * resized to a saved or derived size, and list-editor sizes are saved whenever that form
 * deactivates.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;

using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.PropertyGrid;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.Dialogs.DlgTextListInput;
using Solnolia.Controls.Properties;
using Solnolia.Controls.UserControls.CustomProperty.Image;
using Solnolia.Controls.UserControls.CustomProperty.SVG;
using Solnolia.Controls.UserControls.CustomProperty.Text;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties.PropertyBag;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.Controls.UserControls.CustomProperty
{
  /// <summary>
  /// Box with text, image or SVG editors for custom properties.
  /// </summary>
  [ComVisible(true)]
  [ProgId("JetControls.EditCustomProperty")]
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("B47030B3-CEF2-4989-B37D-9DBAA342432D")]
  public class UCEditCustomProperty : UserControl, ITextListInput
  {
    /// <summary>
    /// The editor currently shown; null until an Init path picks one, in which case Result is
    /// empty.
    /// </summary>
    private IUCEditCustomProperty _iUcEditCustomProperty;
    /// <summary>
    /// Value handed to the active editor's Init, read from the property table or passed in by
    /// Initialize.
    /// </summary>
    private string _propertyValue;

    /// <summary>
    /// Starts as the "none" marker, so a path that never sets it counts as having no resource ID.
    /// </summary>
    private string _resourceId = ResXML.RESOURCE_NULL_NONE;
    /// <summary>
    /// Set only by Initialize; makes EnterPressed ignore the editor's Ok event.
    /// </summary>
    private Boolean _isDialog;
    /// <summary>
    /// Shown instead of _resourceId only for the "Input Dialog_Label" property; set only by
    /// InitGrid mode 0 and InitEdit.
    /// </summary>
    private string _resourceIdInputDialog = ResXML.RESOURCE_NULL_NONE;
    /// <summary>
    /// Copied from Init and passed on to the sub-editor's Init on the property-grid paths.
    /// </summary>
    private Boolean _disableCopyAndPaste;

    private System.ComponentModel.IContainer components;
    private TextEdit _textEditResourceId;
    private LabelControl _labelControlResourceId;
    private TextEdit _textEditLength;
    private LabelControl _labelControlLength;
    private UcEditText _ucEditText;
    private UCEditImage _ucEditImage;
    private UcEditTextList _ucEditTextList;
    private UCEditImageList _ucEditImageList;
    private UCEditSvg _ucEditSVG;
    private UCEditSvgList _ucEditSVGList;

    /// <summary>
    /// Gets the result.
    /// </summary>
    /// <value>
    /// The result.
    /// </value>
    public string Result
    {
      get
      {
        // Before any Init has chosen an editor there is nothing to read, so an empty string is
        // returned instead of throwing.
        if (_iUcEditCustomProperty == null)
        {
          return string.Empty;
        }
        return _iUcEditCustomProperty.Result;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UCEditCustomProperty"/> class.
    /// </summary>
    public UCEditCustomProperty()
    {
      // InitializeComponent builds all sub-editors hidden and disabled; OnLayout resizes the
      // hosting form once a parent form exists.
      _propertyValue = null;
      InitializeComponent();
      Layout += OnLayout;
    }

    private void OnLayout(object sender, LayoutEventArgs e)
    {
      // Layout events with no affected control carry no size to adapt to.
      if (e.AffectedControl == null)
      {
        return;
      }
      Size defaultModalDialogSize;
      // List editors get a size remembered in user settings, which the Deactivate handler below
      // keeps up to date.
      if (e.AffectedControl is UCEditImageList)
      {
        defaultModalDialogSize = Settings.Default.UITypeEditorImageList;
      }
      else if (e.AffectedControl is UCEditSvgList)
      {
        defaultModalDialogSize = Settings.Default.UITypeEditorSVGList;
      }
      else
      {
        // Other editors use their current bounds, with at least 200 px height so the form is never
        // squeezed below that.
        defaultModalDialogSize = e.AffectedControl.Bounds.Size;
        if (defaultModalDialogSize.Height < 200)
        {
          defaultModalDialogSize.Height = 200;
        }
      }
      Form form = null;
      // The form is found through the affected component; when it is not a UserControl or has no
      // parent form yet, nothing is resized.
      UserControl uc = e.AffectedComponent as UserControl;
      if (uc != null)
      {
        form = uc.ParentForm;
      }
      if (form == null)
      {
        return;
      }
      // Each deactivation stores the form size for the list editor in use and saves settings; for
      // other editors settings are saved unchanged.
      form.Deactivate += (sender2, e2) =>
      {
        if (ReferenceEquals(_iUcEditCustomProperty, _ucEditSVGList))
        {
          Settings.Default.UITypeEditorSVGList = ((Form)sender2).Size;
        }
        else if (ReferenceEquals(_iUcEditCustomProperty, _ucEditImageList))
        {
          Settings.Default.UITypeEditorImageList = ((Form)sender2).Size;
        }
        Settings.Default.Save();
      };
      Rectangle bounds = form.Bounds;
      // Differences of 10 px or less are ignored. Otherwise X moves by the growth, keeping the
      // right edge fixed: a 400 px wide form with a 500 px target gets X reduced by 100 and width
      // 500.
      if (Math.Abs(bounds.Width - defaultModalDialogSize.Width) > 10)
      {
        bounds.X -= defaultModalDialogSize.Width - bounds.Width;
        bounds.Width = defaultModalDialogSize.Width;
      }
      // Height changes keep the top edge, so the form grows or shrinks downward.
      if (Math.Abs(bounds.Height - defaultModalDialogSize.Height) > 10)
      {
        bounds.Height = defaultModalDialogSize.Height;
      }

      form.SetBounds(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
    }
    /// <summary>
    /// Inits this box as a dialog.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="resourceId">The resource identifier.</param>
    /// <param name="resourceType">Type of the resource.</param>
    public void Initialize(string text, string resourceId, ResourceType resourceType)
    {
      // Dialog mode: the editor's Ok event is not subscribed here, and EnterPressed returns early.
      _isDialog = true;
      _resourceId = resourceId;
      _propertyValue = text;

      switch (resourceType)
      {
        case ResourceType.TEXT:
          // Only the text editors raise LengthChanged, so only TEXT and TEXTLIST wire the length
          // box.
          _iUcEditCustomProperty = _ucEditText;
          AttachToLengthChangedEvent();
          break;
        case ResourceType.TEXTLIST:
          _iUcEditCustomProperty = _ucEditTextList;
          AttachToLengthChangedEvent();
          break;
        case ResourceType.IMAGE:
          _iUcEditCustomProperty = _ucEditImage;
          break;
        case ResourceType.IMAGELIST:
          _iUcEditCustomProperty = _ucEditImageList;
          break;
        case ResourceType.SVG:
          _iUcEditCustomProperty = _ucEditSVG;
          break;
        case ResourceType.SVGLIST:
          _iUcEditCustomProperty = _ucEditSVGList;
          break;
        // An unknown resource type leaves the previous editor, which on a fresh instance is null
        // and ends the method at the cast check.
        default:
          break;
      }

      UserControl ctrl = _iUcEditCustomProperty as UserControl;
      if (ctrl == null)
      {
        return;
      }
      ctrl.Enabled = true;
      ctrl.Visible = true;

      // A resource ID counts only when it is non-empty and differs from the "none" marker; the ID
      // box then shows the marker.
      Boolean hasResourceId = !string.IsNullOrEmpty(_resourceId) && !ResXML.RESOURCE_NULL_NONE.Equals(_resourceId);
      _textEditResourceId.Text = hasResourceId ? _resourceId : ResXML.RESOURCE_NULL_NONE;
      // Passes true where the property-grid paths pass _disableCopyAndPaste, and an empty project
      // Guid.
      _iUcEditCustomProperty.Init(_propertyValue, hasResourceId, true, Guid.Empty);
    }

    /// <summary>
    /// Gets the result of the edit.
    /// </summary>
    /// <returns></returns>
    public string GetResult()
    {
      return Result;
    }

    /// <summary>
    /// Inits this box for a property.
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="propertyDescriptor"></param>
    /// <param name="disableCopyAndPaste"></param>
    public void Init(object instance, System.ComponentModel.PropertyDescriptor propertyDescriptor, Boolean disableCopyAndPaste)
    {
      _disableCopyAndPaste = disableCopyAndPaste;
      // Property-table objects get per-object-type editors; otherwise only a "Comment" property or
      // a StringVariableItem instance gets the plain text editor, and anything else leaves no
      // editor and an empty Result.
      if (instance is IPropertyTable)
      {
        Init(instance as IPropertyTable, propertyDescriptor as PropertySpecDescriptor);
      }
      else
      {
        if (propertyDescriptor.Name.Equals("Comment"))
        {
          // A null item makes Init(object) skip the variable block, so the resource ID keeps its
          // current value.
          Init(null);
        }
        else
        {
          if (instance is StringVariableItem)
          {
            Init(instance);
          }
        }
      }
    }

    private void Init(object item)
    {
      // Always the single-line text editor, which raises LengthChanged and has the timer started
      // below.
      _iUcEditCustomProperty = _ucEditText;
      AttachToLengthChangedEvent();
      StringVariableItem variable = item as StringVariableItem;
      if (variable != null)
      {
        _resourceId = variable.ResourceID;
        _textEditResourceId.Text = _resourceId;
      }

      UserControl ctrl = _iUcEditCustomProperty as UserControl;
      if (ctrl == null)
      {
        return;
      }
      ctrl.Enabled = true;
      ctrl.Visible = true;

      Boolean hasResourceId = !string.IsNullOrEmpty(_resourceId) && !ResXML.RESOURCE_NULL_NONE.Equals(_resourceId);
      // Hands the variable object itself, possibly null, rather than a string value.
      _iUcEditCustomProperty.Init(variable, hasResourceId, _disableCopyAndPaste, Guid.Empty);
      _iUcEditCustomProperty.Ok += EnterPressed;
      if (!(ctrl is IUCEditCustomPropertyText))
      {
        return;
      }
      (ctrl as IUCEditCustomPropertyText).StartTimer();
    }

    private void Init(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      // The comment property is handled the same way for every object type, so it is checked
      // before the object type is looked up.
      if (propertyDescriptor.PropertySpec.UniqueID.Equals("Object.Object_Comment"))
      {
        InitComment(propertyTable, propertyDescriptor);
      }
      else
      {
        // The type name is read from "Object.Object_Type" and falls back to "Object.Type" when
        // that is missing or empty.
        string objectType = propertyTable.GetProperty("Object.Object_Type") as string;
        if (string.IsNullOrEmpty(objectType))
        {
          objectType = propertyTable.GetProperty("Object.Type") as string;
        }
        switch (ObjectTypeConverter.GetObjectType(objectType))
        {
          case ObjectType.Button:
            InitButton(propertyTable, propertyDescriptor);
            break;
          case ObjectType.TextControl:
            InitText(propertyTable, propertyDescriptor);
            break;
          case ObjectType.Image:
          case ObjectType.FileViewer:
          case ObjectType.FileViewer_WPF:
            InitImage(propertyTable, propertyDescriptor);
            break;
          case ObjectType.Svg:
            InitSvg(propertyTable, propertyDescriptor);
            break;
          case ObjectType.DataGrid:
            InitGrid(propertyTable, propertyDescriptor);
            break;
          case ObjectType.ComboBox:
            InitComboBox(propertyTable, propertyDescriptor);
            break;
          case ObjectType.ListBox:
            InitListBox(propertyTable, propertyDescriptor);
            break;
          case ObjectType.EditControl:
            InitEdit(propertyTable, propertyDescriptor);
            break;
          case ObjectType.StringVariable:
            InitStringVariable(propertyTable, propertyDescriptor);
            break;
          case ObjectType.OutputString:
            InitOutputString(propertyTable, propertyDescriptor);
            break;
          case ObjectType.InputString:
            InitInputString(propertyTable, propertyDescriptor);
            break;
          case ObjectType.QRCodeGenerator:
            InitQrCodeControl(propertyTable, propertyDescriptor);
            break;
          // Object types without a case leave the editor unchanged, normally null, so the method
          // returns at the cast check with nothing shown.
          default:
            break;
        }
      }

      UserControl ctrl = _iUcEditCustomProperty as UserControl;
      if (ctrl == null)
      {
        return;
      }
      ctrl.Enabled = true;
      ctrl.Visible = true;
      // The label box shows the input-dialog ID for that one property, but hasResourceId below is
      // still computed from _resourceId.
      _textEditResourceId.Text = propertyDescriptor.PropertySpec.UniqueID.Equals("Input Dialog.Input Dialog_Label") ? _resourceIdInputDialog : _resourceId;
      Boolean hasResourceId = !string.IsNullOrEmpty(_resourceId) && !ResXML.RESOURCE_NULL_NONE.Equals(_resourceId);
      _iUcEditCustomProperty.Ok += EnterPressed;
      // Subscribed to Ok before Init; the project Guid comes from the property table, unlike the
      // empty Guid used by the other paths.
      _iUcEditCustomProperty.Init(_propertyValue, hasResourceId, _disableCopyAndPaste, propertyTable.ProjectGuid);
      if (!(ctrl is IUCEditCustomPropertyText))
      {
        return;
      }
      (ctrl as IUCEditCustomPropertyText).StartTimer();
    }


    /// <summary>
    /// Returns the first character of the object's type property as a digit: a value starting with
    /// '3' gives 3. A missing or empty value, or object types with no case here, give -1, and
    /// Char.GetNumericValue yields -1 for a non-digit first character.
    /// </summary>
    private int GetControlMode(IPropertyTable propertyTable, ObjectType objectType)
    {
      string type = null;
      switch (objectType)
      {
        case ObjectType.TextControl:
          type = propertyTable.GetProperty("Text.Text_Control Type") as string;
          break;
        case ObjectType.Image:
          type = propertyTable.GetProperty("Image.Image_Image Type") as string;
          break;
        case ObjectType.Svg:
          type = propertyTable.GetProperty("SVG Control.SVG Control_SVG Type") as string;
          break;
        case ObjectType.DataGrid:
          type = propertyTable.GetProperty("Grid Cells.Grid Cells_Cell Type") as string;
          break;
        case ObjectType.ComboBox:
          type = propertyTable.GetProperty("Grid Cells.Grid Cells_Cell Type") as string;
          break;
        case ObjectType.ListBox:
          type = propertyTable.GetProperty("Control Style.Control Style_List Type") as string;
          break;
        default:
          break;
      }
      if (type != null && !String.IsNullOrEmpty(type))
      {
        return (int)Char.GetNumericValue(type[0]);
      }
      return -1;
    }

    private void InitText(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceId = propertyTable.GetProperty("Text.Text_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;
      int controlType = GetControlMode(propertyTable, ObjectType.TextControl);
      switch (controlType)
      {
        // Mode 1 selects the list editor; every other mode, including -1, uses single text.
        case 1:
          _iUcEditCustomProperty = _ucEditTextList;
          break;
        default:
          _iUcEditCustomProperty = _ucEditText;
          break;
      }
      AttachToLengthChangedEvent();
    }

    private void InitImage(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      // Image and SVG paths do not wire LengthChanged, so the length box stays empty for them.
      _resourceId = propertyTable.GetProperty("Image.Image_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;
      int controlType = GetControlMode(propertyTable, ObjectType.Image);
      switch (controlType)
      {
        case 1:
          _iUcEditCustomProperty = _ucEditImageList;
          break;
        default:
          _iUcEditCustomProperty = _ucEditImage;
          break;
      }
    }

    private void InitSvg(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceId = propertyTable.GetProperty("SVGControl.SVGControl_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;
      int controlType = GetControlMode(propertyTable, ObjectType.Svg);
      switch (controlType)
      {
        case 1:
          _iUcEditCustomProperty = _ucEditSVGList;
          break;
        default:
          _iUcEditCustomProperty = _ucEditSVG;
          break;
      }
    }

    private void InitGrid(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;

      switch (GetControlMode(propertyTable, ObjectType.DataGrid))
      {
        // -1 means no cell type was found; the column-header resource ID is used then.
        case -1:
          _resourceId = propertyTable.GetProperty("Grid Col Header.Grid Col Header_Resource ID") as string;
          _iUcEditCustomProperty = _ucEditText;
          break;
        case 0:
          // Only mode 0 also reads the input-dialog resource ID for the label swap above.
          _resourceIdInputDialog = propertyTable.GetProperty("Input Dialog.Input Dialog_Resource ID") as string;
          _resourceId = propertyTable.GetProperty("Grid Cells.Grid Cells_Resource ID") as string;
          _iUcEditCustomProperty = _ucEditText;
          break;
        case 1:
          _resourceId = propertyTable.GetProperty("Grid Cells.Grid Cells_Resource ID") as string;
          _iUcEditCustomProperty = _ucEditText;
          break;
        case 3:
          _resourceId = propertyTable.GetProperty("Grid Cells.Grid Cells_Resource ID") as string;
          _iUcEditCustomProperty = _ucEditTextList;
          break;
        case 4:
          _resourceId = propertyTable.GetProperty("Grid Cells.Grid Cells_Resource ID") as string;
          // Mode 4 keeps single-line text for the "Grid Cells_Text" property and uses the list
          // editor for any other property.
          if (propertyDescriptor.PropertySpec.Name.Equals("Grid Cells_Text"))
          {
            _iUcEditCustomProperty = _ucEditText;
          }
          else
          {
            _iUcEditCustomProperty = _ucEditTextList;
          }
          break;
        // Other modes, such as 2, pick no editor, so the previous choice or null remains.
        default:
          break;
      }
      AttachToLengthChangedEvent();
    }

    private void AttachToLengthChangedEvent()
    {
      // Adds another UpdateLength handler each time it runs, so calling it more than once on the
      // same editor makes UpdateLength run more than once per change.
      if (_iUcEditCustomProperty is IUCEditCustomPropertyText)
      {
        (_iUcEditCustomProperty as IUCEditCustomPropertyText).LengthChanged += UpdateLength;
      }
    }

    private void InitButton(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceId = propertyTable.GetProperty("Control Style.Control Style_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;

      _iUcEditCustomProperty = _ucEditText;
      AttachToLengthChangedEvent();
    }

    private void InitComboBox(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceId = propertyTable.GetProperty("Control Style.Control Style_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;

      // Combo boxes always edit a list of texts; no mode is read for them.
      _iUcEditCustomProperty = _ucEditTextList;
      AttachToLengthChangedEvent();
    }

    private void InitListBox(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceId = propertyTable.GetProperty("Control Style.Control Style_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;

      int controlType = GetControlMode(propertyTable, ObjectType.ListBox);
      switch (controlType)
      {
        // List boxes map mode 1 to images, mode 2 to SVGs and everything else, including -1, to
        // texts.
        case 1:
          _iUcEditCustomProperty = _ucEditImageList;
          break;
        case 2:
          _iUcEditCustomProperty = _ucEditSVGList;
          break;
        default:
          _iUcEditCustomProperty = _ucEditTextList;
          break;
      }
    }

    private void InitEdit(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceIdInputDialog = propertyTable.GetProperty("Input Dialog.Input Dialog_Resource ID") as string;
      _resourceId = propertyTable.GetProperty("Control Style.Control Style_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;
      _iUcEditCustomProperty = _ucEditText;
      AttachToLengthChangedEvent();
    }

    private void InitStringVariable(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceId = propertyTable.GetProperty("String Variable.String Variable_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;
      _iUcEditCustomProperty = _ucEditText;
      AttachToLengthChangedEvent();
    }

    private void InitOutputString(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceId = propertyTable.GetProperty("OutputString.OutputString_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;
      _iUcEditCustomProperty = _ucEditText;
      AttachToLengthChangedEvent();
    }

    private void InitInputString(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceId = propertyTable.GetProperty("InputString.InputString_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;
      _iUcEditCustomProperty = _ucEditText;
      AttachToLengthChangedEvent();
    }

    private void InitQrCodeControl(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _resourceId = propertyTable.GetProperty("QRCode.QRCode_Resource ID") as string;
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;
      _iUcEditCustomProperty = _ucEditText;
    }

    private void InitComment(IPropertyTable propertyTable, PropertySpecDescriptor propertyDescriptor)
    {
      _propertyValue = propertyTable.GetProperty(propertyDescriptor.PropertySpec.UniqueID) as string;
      _iUcEditCustomProperty = _ucEditText;
      AttachToLengthChangedEvent();
    }

    private void UpdateLength(object sender, LengthChangedArgs e)
    {
      // Invariant culture keeps the number free of culture-specific formatting; null arguments
      // clear the box.
      _textEditLength.Text = (e != null) ? e.Length.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
    }

    private void EnterPressed(object sender, EventArgs e)
    {
      // A dialog closes through its own buttons, so Ok only closes the popup in property-grid use.
      if (_isDialog)
      {
        return;
      }
      IUCEditCustomPropertyText ctrl = sender as IUCEditCustomPropertyText;
      if (ctrl != null)
      {
        // The sender's timer is stopped before closing, so it does not keep running once the popup
        // is gone.
        ctrl.StopTimer();
      }

      // Only when this control sits in a DevExpress popup container with an owner edit is that
      // popup closed.
      var container = Parent as DevExpress.XtraEditors.PopupContainerControl;
      if (container != null && container.OwnerEdit != null)
      {
        container.OwnerEdit.ClosePopup();
      }
    }

    /// <summary>
    /// Processes a dialog key.
    /// </summary>
    /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys" /> values that represents the key to process.</param>
    /// <returns>
    /// true if the key was processed by the control; otherwise, false.
    /// </returns>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      // Escape stops the text editor's timer but is still passed to the base handling, so the
      // popup can close normally.
      if (keyData.Equals(Keys.Escape))
      {
        IUCEditCustomPropertyText ctrl = _iUcEditCustomProperty as IUCEditCustomPropertyText;
        if (ctrl != null)
        {
          ctrl.StopTimer();
        }
      }
      return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // components is only disposed when disposing from managed code and when it was created.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Places all six sub-editors at the same spot below the header row, disabled and hidden; the
    /// Init paths enable and show exactly the one chosen. The resource ID and length boxes are
    /// read-only and out of the tab order, and the length box uses a numeric "d" mask.
    /// </summary>
    private void InitializeComponent()
    {
      _textEditResourceId = new TextEdit();
      _labelControlResourceId = new LabelControl();
      _textEditLength = new TextEdit();
      _labelControlLength = new LabelControl();
      _ucEditImageList = new UCEditImageList();
      _ucEditImage = new UCEditImage();
      _ucEditSVG = new UCEditSvg();
      _ucEditText = new UcEditText();
      _ucEditTextList = new UcEditTextList();
      _ucEditSVGList = new UCEditSvgList();
      ((System.ComponentModel.ISupportInitialize)_textEditResourceId.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize)_textEditLength.Properties).BeginInit();
      SuspendLayout();
      // 
      // _textEditResourceId
      // 
      _textEditResourceId.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      _textEditResourceId.Location = new Point(90, 4);
      _textEditResourceId.Margin = new Padding(4);
      _textEditResourceId.Name = "_textEditResourceId";
      _textEditResourceId.Properties.ReadOnly = true;
      _textEditResourceId.Size = new Size(240, 22);
      _textEditResourceId.TabIndex = 1;
      _textEditResourceId.TabStop = false;
      // 
      // _labelControlResourceId
      // 
      _labelControlResourceId.Location = new Point(7, 7);
      _labelControlResourceId.Margin = new Padding(4);
      _labelControlResourceId.Name = "_labelControlResourceId";
      _labelControlResourceId.Size = new Size(69, 16);
      _labelControlResourceId.TabIndex = 0;
      _labelControlResourceId.Text = "Resource ID";
      // 
      // _textEditLength
      // 
      _textEditLength.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      _textEditLength.Location = new Point(392, 4);
      _textEditLength.Margin = new Padding(4);
      _textEditLength.Name = "_textEditLength";
      _textEditLength.Properties.Mask.BeepOnError = true;
      _textEditLength.Properties.Mask.EditMask = "d";
      _textEditLength.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      _textEditLength.Properties.ReadOnly = true;
      _textEditLength.Size = new Size(71, 22);
      _textEditLength.TabIndex = 3;
      _textEditLength.TabStop = false;
      // 
      // _labelControlLength
      // 
      _labelControlLength.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      _labelControlLength.Location = new Point(340, 7);
      _labelControlLength.Margin = new Padding(4);
      _labelControlLength.Name = "_labelControlLength";
      _labelControlLength.Size = new Size(38, 16);
      _labelControlLength.TabIndex = 2;
      _labelControlLength.Text = "Length";
      // 
      // _ucEditImageList
      // 
      _ucEditImageList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _ucEditImageList.AutoSize = true;
      _ucEditImageList.Enabled = false;
      _ucEditImageList.Location = new Point(0, 36);
      _ucEditImageList.Margin = new Padding(5);
      _ucEditImageList.MinimumSize = new Size(10, 10);
      _ucEditImageList.Name = "_ucEditImageList";
      _ucEditImageList.Size = new Size(467, 254);
      _ucEditImageList.TabIndex = 7;
      _ucEditImageList.Visible = false;
      // 
      // _ucEditImage
      // 
      _ucEditImage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _ucEditImage.Enabled = false;
      _ucEditImage.Location = new Point(0, 36);
      _ucEditImage.Margin = new Padding(5);
      _ucEditImage.MinimumSize = new Size(10, 10);
      _ucEditImage.Name = "_ucEditImage";
      _ucEditImage.Size = new Size(467, 254);
      _ucEditImage.TabIndex = 6;
      _ucEditImage.Visible = false;
      // 
      // _ucEditSVG
      // 
      _ucEditSVG.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _ucEditSVG.Enabled = false;
      _ucEditSVG.Location = new Point(0, 36);
      _ucEditSVG.Margin = new Padding(5);
      _ucEditSVG.MinimumSize = new Size(10, 10);
      _ucEditSVG.Name = "_ucEditSVG";
      _ucEditSVG.Size = new Size(467, 254);
      _ucEditSVG.TabIndex = 6;
      _ucEditSVG.Visible = false;
      // 
      // _ucEditText
      // 
      _ucEditText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _ucEditText.Enabled = false;
      _ucEditText.Location = new Point(0, 36);
      _ucEditText.Margin = new Padding(5);
      _ucEditText.MinimumSize = new Size(10, 10);
      _ucEditText.Name = "_ucEditText";
      _ucEditText.Size = new Size(467, 254);
      _ucEditText.TabIndex = 4;
      _ucEditText.Visible = false;
      // 
      // _ucEditTextList
      // 
      _ucEditTextList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _ucEditTextList.Enabled = false;
      _ucEditTextList.Location = new Point(0, 36);
      _ucEditTextList.Margin = new Padding(5);
      _ucEditTextList.MinimumSize = new Size(10, 10);
      _ucEditTextList.Name = "_ucEditTextList";
      _ucEditTextList.Size = new Size(467, 254);
      _ucEditTextList.TabIndex = 5;
      _ucEditTextList.Visible = false;
      // 
      // _ucEditSVGList
      // 
      _ucEditSVGList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _ucEditSVGList.AutoSize = true;
      _ucEditSVGList.Enabled = false;
      _ucEditSVGList.Location = new Point(0, 36);
      _ucEditSVGList.Margin = new Padding(5);
      _ucEditSVGList.MinimumSize = new Size(10, 10);
      _ucEditSVGList.Name = "_ucEditSVGList";
      _ucEditSVGList.Size = new Size(467, 254);
      _ucEditSVGList.TabIndex = 6;
      _ucEditSVGList.Visible = false;
      // 
      // UCEditCustomProperty
      // 
      AutoScaleMode = AutoScaleMode.Inherit;
      Controls.Add(_ucEditSVGList);
      Controls.Add(_ucEditImageList);
      Controls.Add(_textEditResourceId);
      Controls.Add(_labelControlResourceId);
      Controls.Add(_textEditLength);
      Controls.Add(_labelControlLength);
      Controls.Add(_ucEditImage);
      Controls.Add(_ucEditSVG);
      Controls.Add(_ucEditText);
      Controls.Add(_ucEditTextList);
      Margin = new Padding(4);
      MinimumSize = new Size(10, 10);
      Name = "UCEditCustomProperty";
      Size = new Size(467, 289);
      ((System.ComponentModel.ISupportInitialize)_textEditResourceId.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize)_textEditLength.Properties).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
