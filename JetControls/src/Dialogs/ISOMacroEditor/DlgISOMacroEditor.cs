/*
 * Presents an ISO command, passed in as XML, in a property grid for editing and hands the edited
 * command back as XML. The constructor keeps the XML and looks up the project's object pool.
 * OnLoad checks the pool and the platform, parses the "Command" element into an ISOCommand and
 * sets the title from the platform's command template. It then fills the grid through
 * ISOCommandPropertyTableBuilder. Each grid edit goes to
 * ISOCommandParamSettingHelper.OnParamChanged, which writes the converted value into the same
 * ISOCommand and refreshes the choice lists of parameters that depend on it. OK writes that
 * command into a fresh "Command" element, which is read through Result.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
// DataTypes 
using Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer;
using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.RowBuffer;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties;
// Project
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Controls.Configuration;
// ProjectManager
using Solnolia.JetComponentFactory.Base;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs.EditLineArt;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using DevExpress.XtraVerticalGrid.Events;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Color;

namespace Solnolia.Controls.Dialogs.ISOMacroEditor
{
	/// <summary>
	/// This dialog can be shown to edit an working set master's macro object.
	/// You can use it to edit macros for state of objects, intern use of macros or funktion keys.
	/// 
	/// This dialog doesn't do any changes on the pool. 
	/// </summary>
    [ComVisible(false)]
    public class DlgISOCommandEditor : StorableForm
    {

        /// <summary>
        /// Looks up the object pool by the project's Guid but does not reject a null pool here;
        /// OnLoad does that, so construction succeeds for a project without a pool.
        /// </summary>
        public DlgISOCommandEditor(JVProjectItem project, string inParam)
        {		
            // since 0.4.3 the inParam is a xml string
            _inParam = inParam;

            this._projectItem = project;
			ObjectPoolManager mngmt = NativeComponents.GetObjectPoolMgr();
			this._objectPool = mngmt.GetProjectObjectPool(_projectItem.Guid);

			// Must run before OnLoad, which uses _propertyGridParams created here.
			InitializeComponent();

			//do not show dialog in taskbar
			this.ShowInTaskbar = false;
		}
		/// <summary>
		/// The order of checks matters: the pool check runs before base.OnLoad, so Load handlers
		/// never see an invalid project. An empty parameter, or any failure while parsing or
		/// building the grid, closes the dialog with Cancel instead of throwing.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if( this._objectPool == null)
			{
				throw new ArgumentException("Invalid ProjectPtr Parameter!");
			}
			
			base.OnLoad(e);

			_propertyGridParams.HidePropertyDescriptionControl = true;

			// Routes every cell edit to the helper, which mutates _populatedCommand in place;
			// without this the grid would change but OK would serialize the unedited command.
			_propertyGridParams.PropGrid.CellValueChanged += new CellValueChangedEventHandler(_propertyGridParams_PropertyValueChanged);

			//Check whether project-platform is iso platform:
			if( !PlatformIdentification.IsISOPlatform(_projectItem.Platform, true))
			{
				throw new System.ApplicationException("DlgISOMacroEditor can only edit ISO-Platforms");
			}

			// With an empty parameter the dialog cancels itself during load, so the caller gets
			// DialogResult.Cancel and Result stays "".
			if (_inParam.Length <= 0)
			{
				this.btnCancel_Click(this, EventArgs.Empty);
			}
			else
			{
				XmlDocument doc = new XmlDocument();
				try
				{
					// Malformed XML makes LoadXml throw XmlException, which the catch below turns
					// into Cancel.
					doc.LoadXml(_inParam);

					if (doc.DocumentElement == null)
					{
						throw new System.Exception("Invalid Dialog Parameter!");
					}

					// The XPath is relative to the document, so it only matches when "Command" is
					// the root element.
					XmlNode node = doc.SelectSingleNode("Command");


					// This instance is the one the grid edits change and the one btnOK_Click
					// serializes.
					_populatedCommand = ISOCommand.CreateFromMacroCode(node, _projectItem.Platform);

					JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(_projectItem.Platform);
					ISOCommandTemplate template;
					// The title changes only when the template lookup succeeds and returns an
					// object; otherwise the designer's "Edit Commands" stays. For example, a
					// template named Name with SubID -1 gives "Edit Name()", and with SubID 2 and
					// SubName Sub it gives "Edit Name.Sub()".
					if ((platformTemplate.GetISOCommandTemplate(_populatedCommand.ID, _populatedCommand.SubID, out template)) && (template != null))
					{
						if (template.SubID > -1)
						{
							this.Text = String.Format("Edit {0}.{1}()", template.Name, template.SubName);
						}
						else
						{
							this.Text = String.Format("Edit {0}()", template.Name);
						}
					}

					// The grid shows one row per command parameter, built from the parsed command
					// and the project's pool.
					PropertyTable propTable = ISOCommandPropertyTableBuilder.BuildPropTable(_populatedCommand, _projectItem);

					_propertyGridParams.PropGridSetObject(propTable);
				}
				catch
				{
					// Every exception in the try block lands here, including "Invalid Dialog
					// Parameter!", and closes the dialog as cancelled without telling the user.
					this.btnCancel_Click(this, EventArgs.Empty);
				}
			}
		}


		/// <summary>
		/// Passes the grid and the command along, so the helper can both store the value and
		/// replace choice lists in the grid's current table.
		/// </summary>
		void _propertyGridParams_PropertyValueChanged(object s, CellValueChangedEventArgs e)
		{
			ISOCommandParamSettingHelper.OnParamChanged(s, e, _propertyGridParams, _populatedCommand, _projectItem);
		}


		/// <summary>
		/// Also called from OnLoad to abort loading; setting DialogResult before Close is what the
		/// caller sees.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Requires a successful OnLoad, since _populatedCommand is dereferenced. The output gets
		/// the same "Command" root that OnLoad reads, so Result can be fed back in as the next
		/// input parameter.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			XmlDocument doc = new XmlDocument();
			XmlNode node = doc.CreateElement("Command");
			doc.AppendChild(node);

			this._populatedCommand.SaveToXml(node);

			this._sResult = doc.OuterXml;

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

        /// <summary>
        /// This member can only used if the DialogResult was OK!
        /// Returns the maipulated command as xml string
        /// </summary>
		public string Result
		{
			// Starts as "" and is set only in btnOK_Click, so after Cancel it returns the empty
			// string.
			get 
			{
				return this._sResult;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this._propertyGridParams = new Solnolia.Controls.UserControls.PropertyGrid.JVPropertyGridControl();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(413, 377);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 16;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(494, 377);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 17;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _propertyGridParams
            // 
            this._propertyGridParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._propertyGridParams.Location = new System.Drawing.Point(12, 12);
            this._propertyGridParams.Name = "_propertyGridParams";
            this._propertyGridParams.Size = new System.Drawing.Size(457, 346);
            this._propertyGridParams.TabIndex = 18;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(475, 12);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 19;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(475, 41);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 19;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // DlgISOCommandEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(562, 370);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this._propertyGridParams);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgISOCommandEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Edit Commands";
            this.ResumeLayout(false);

        }
		#endregion

		private readonly JVProjectItem _projectItem;
		/// <summary>
		/// Kept only so that OnLoad can refuse a project for which the manager returned no pool.
		/// </summary>
		private readonly ObjectPool _objectPool;
		
		/// <summary>
		/// Null until OnLoad parses the parameter; the grid handler and OK both dereference it.
		/// </summary>
		private ISOCommand _populatedCommand;

		/// <summary>
		/// Holds the XML string given to the constructor.
		/// </summary>
		private readonly string _inParam = "";
		private string _sResult = "";

        private System.ComponentModel.IContainer components;
        private Button buttonOK;
        private Button buttonCancel;
        private JVPropertyGridControl _propertyGridParams;
        private Button btnOK;
        private Button btnCancel;
    }

    /// <summary>
    /// Turns a grid cell edit into the string form stored in an ISOCommandParam. It also rebuilds
    /// the choice lists of other parameters whose DependsOnParam names the edited one.
    /// </summary>
    [ComVisible(false)]
    public class ISOCommandParamSettingHelper
    {
        /// <summary>
        /// Finds the edited row's descriptor, converts the value by the row's property type and
        /// stores it as a string on the matching parameters. Then, for each dependent parameter, it
        /// rebuilds the object list from the pool and pushes it into the grid's table.
        /// </summary>
        public static void OnParamChanged(Object s, CellValueChangedEventArgs e, JVPropertyGridControl propertyGrid, ISOCommand populatedCommand, JVProjectItem project)
        {
            UserControls.PropertyGrid.DynamicProperties.PropertyBag.PropertySpecDescriptor propDescriptor = null;
            try
            {
                // If the descriptor cannot be found, the exception is swallowed and the edit is
                // not stored in the command.
                propDescriptor = propertyGrid.
                    FindPropertySpecDescriptor(propertyGrid.PropGridSelectedObject as PropertyTable, e.Row);
            }
            catch (Exception)
            {
                return;
            }

            if (propDescriptor != null)
            {
                Row row = propDescriptor.PropertySpec.Row;
                object objValue = e.Value;
                switch (row.Type)
                {
                    // Colours are stored as integers: a System.Drawing.Color becomes a Win32
                    // COLORREF through ColorTranslator.ToWin32, and a JetColor becomes its RGB
                    // int. Any other value passes through unchanged.
                    case PropertyType.TYPE_COLOR:
                        if (objValue is System.Drawing.Color)
                        {
                            Color winColor = (Color)objValue;
                            objValue = ColorTranslator.ToWin32(winColor);
                        }
                        else if (objValue is JetColor)
                        {
                            JetColor color = objValue as JetColor;
                            objValue = color.GetRgbInt32();
                        }
                        break;
                    case PropertyType.TYPE_16_BIT_LINESTYLE:
                        // The grid shows a line style as a string of '0'/'1' characters, where
                        // character i sets bit i. A string of the wrong length leaves every bit
                        // clear and so stores 0.
                        BitArray bits = new BitArray((int)EditLineArtControl.MaxBits, false);
                        string sPatter = (string)objValue;
                        char[] bitpatter = sPatter.ToCharArray();
                        if (bitpatter.Length == bits.Length)
                        {
                            for (int i = 0; i < bits.Length; i++)
                            {
                                bits.Set(i, bitpatter[i] == '1');
                            }
                        }
                        int[] array = new int[1];
                        // CopyTo packs bit 0 as the least significant bit. For example, a pattern
                        // starting "11" followed only by zeros becomes 3.
                        bits.CopyTo(array, 0);
                        objValue = array[0];
                        break;
                    case PropertyType.TYPE_FONT:
                        break;
                    default:
                        break;
                }

                // Stores the value on every parameter with the descriptor's name; duplicate names
                // all receive it.
                foreach (ISOCommandParam param in populatedCommand.ListCommandParams)
                {
                    if (param.Name == propDescriptor.Name)
                    {
                        param.Value = objValue.ToString();
                    }
                }
                // Also stores the value by position, taking row.Dispid as an index into
                // ListCommandParams; the Count check skips this when the index is out of range.
                if (populatedCommand.ListCommandParams.Count > row.Dispid)
                {
                    // value
                    ISOCommandParam param = populatedCommand.ListCommandParams[row.Dispid];
                    param.Value = objValue.ToString();

                    // dependsOn - List ist reaktivieren
                    foreach (ISOCommandParam childParam in populatedCommand.ListCommandParams)
                    {
                        // Only other parameters declaring this one as their parent are refreshed;
                        // the edited parameter itself is excluded.
                        if( (childParam != param) && (childParam.DependsOnParam == param.Name))
                        {
                            // Parses the parent's object ID from the new value; a negative ID
                            // leaves parentObject null below.
                            int parentObjID = JVCSUtils.GetObjectIDFromTagString(param.Value);
                            ObjectFactorySearchType jvsType = default(ObjectFactorySearchType);
                            if (ISOParamTypeConverter.ConvertToJVSSearchType(childParam.Type, ref jvsType))
                            {
                                // The list always begins with the "NULL - none" entry, even when
                                // no pool is available.
                                childParam.EnumString = "NULL - none\n";

                                ObjectPool pool = Model.Instance.GetObjectPool(project);
                                if (pool != null)
                                {
                                    ObjectPoolItem parentObject = null;
                                    if (parentObjID >= 0)
                                    {
                                        parentObject = pool.GetObjectPoolItemById((uint)parentObjID); 
                                    }
                                    List<ObjectPoolItem> listObjects = pool.GetEnumMacroComponents(
                                        populatedCommand.ID, jvsType, parentObject);
                                    childParam.EnumString += Model.Instance.GetEnumStringOfSortedObjectPoolItems(listObjects);
                                }
                                // Removing the outer newlines keeps the split below free of empty
                                // entries. Without a pool the list is just "NULL - none".
                                childParam.EnumString = childParam.EnumString.Trim(new char[] { '\n' });

                                // update the target proptable
                                PropertyTable table = propertyGrid.PropGridSelectedObject as PropertyTable;
                                if (table != null)
                                {
                                    List<String> listStrings = new List<string>(childParam.EnumString.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries));
                                    // The path "Parameter.<name>" must match the category name
                                    // BuildPropTable used, or the table finds no row to update.
                                    String sPropPath = string.Format("{0}.{1}", ISOCommandPropertyTableBuilder.CategoryParameter, childParam.Name);
                                    table.UpdateValuesCollection(sPropPath, 
                                        new System.ComponentModel.TypeConverter.StandardValuesCollection(
                                            listStrings));
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    [ComVisible(false)]
    public class ISOCommandPropertyTableBuilder
    {
        /// <summary>
        /// Shared with ISOCommandParamSettingHelper for building property paths; changing it after
        /// a table is built breaks that lookup.
        /// </summary>
        public static string CategoryParameter = "Parameter";
        /// <summary>
        /// Builds a single category of rows, one per parameter in list order. Each row's grid type
        /// comes from the parameter type, and object-reference parameters get a choice list drawn
        /// from the project's pool.
        /// </summary>
        public static PropertyTable BuildPropTable(
            ISOCommand command, JVProjectItem projectItem)
        {
            RowBuffer rowBuffer = new RowBuffer();
            int iCatUI = rowBuffer.CategoryBuffer.AddCategory(CategoryParameter);

            int iRowPos = 0;
            foreach (ISOCommandParam param in command.ListCommandParams)
            {
                // Parameter types not listed in the switch are edited as plain text with no flags.
                PropertyType propType = PropertyType.TYPE_TEXT;
                PropertyFlags flag = PropertyFlags.FLAG_NONE;
                switch (param.Type)
                {
                    // Every object-reference type becomes an object enum shown as text; its
                    // entries are filled in below.
                    case ISOCommandParam.ParamType.TypeAlarmMask:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeDataMask:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeFillAttributes:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeInputAttributes:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeInputList:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeInputNumber:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeInputString:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeLanguageCodes:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeLineAttributes:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeLinkList:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeNumberVariable:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeObjectLabel:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeObjectLabelReferenceList:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeObjectLabelReferenceListExtended:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeObjectPointer:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeOutputList:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeOutputNumber:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeOutputString:
                        propType = PropertyType.TYPE_ENUM_OBJECTS;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeStringEnum:
                        // A fixed enum whose choices come from the parameter's own EnumString,
                        // without an object lookup.
                        propType = PropertyType.TYPE_ENUM;
                        flag = PropertyFlags.FLAG_ENUM_AS_TEXT;
                        break;
                    case ISOCommandParam.ParamType.TypeBoolean:
                        propType = PropertyType.TYPE_BOOL;
                        break;
                    case ISOCommandParam.ParamType.TypeXColour:
                        propType = PropertyType.TYPE_COLOR;
                        // Colours are edited against the ISO 256-colour palette.
                        flag = PropertyFlags.FLAG_COLOR_ISO_256;
                        break;
                    case ISOCommandParam.ParamType.TypeSingle:
                        propType = PropertyType.TYPE_REAL;
                        break;
                    case ISOCommandParam.ParamType.TypeInteger:
                        propType = PropertyType.TYPE_INT32;
                        break;
                    case ISOCommandParam.ParamType.TypeLineAttributesBitmap:
                        propType = PropertyType.TYPE_16_BIT_LINESTYLE;
                        break;
                }

                // Each parameter has its own try block, so one failure traces an error and drops
                // only that row.
                try
                {
                    // Test for available lists
                    param.EnumIsObjectID = false;

                    // -1 means no parent object; the parent ID comes from the last parameter whose
                    // name equals DependsOnParam.
                    int iParentObjID = -1;
                    Object projID = null;
                    ObjectFactorySearchType jvsType = default(ObjectFactorySearchType);
                    // Only parameter types that convert to a search type get an object list and a
                    // project ID.
                    if (ISOParamTypeConverter.ConvertToJVSSearchType(param.Type, ref jvsType))
                    {
                        if (!string.IsNullOrEmpty(param.DependsOnParam))
                        {
                            foreach (ISOCommandParam parentParam in command.ListCommandParams)
                            {
                                if (parentParam.Name == param.DependsOnParam)
                                {
                                    iParentObjID = JVCSUtils.GetObjectIDFromTagString(parentParam.Value);
                                }
                            }
                        }

                        // Builds the list the same way ISOCommandParamSettingHelper does, so
                        // initial and refreshed lists match.
                        param.EnumString = "NULL - none\n";
                        ObjectPool pool = Model.Instance.GetObjectPool(projectItem);
                        if (pool != null)
                        {
                            ObjectPoolItem parentObject = null;
                            if (iParentObjID >= 0)
                            {
                                parentObject = pool.GetObjectPoolItemById((uint)iParentObjID);
                            }
                            List<ObjectPoolItem> listObjects = pool.GetEnumMacroComponents(
                                command.ID, jvsType, parentObject);
                            param.EnumString += Model.Instance.GetEnumStringOfSortedObjectPoolItems(listObjects);
                        }
                        param.EnumString = param.EnumString.Trim(new char[] { '\n' });
                        param.EnumIsObjectID = true;

                        // A value without " - " is taken as a bare object ID and replaced by the
                        // first list entry whose tag resolves to that ID. For example, "5" becomes
                        // the entry for object 5; with no match the value stays as it is.
                        if (!param.Value.Contains(" - "))
                        {
                            int iValue = JVConvert.toInt(param.Value);
                            string[] arrPerms = param.EnumString.Split(new char[] { '\n' });
                            foreach (string perm in arrPerms)
                            {
                                int iObjID = JVCSUtils.GetObjectIDFromTagString(perm);
                                if (iObjID == iValue)
                                {
                                    param.Value = perm;
                                    break;
                                }
                            }
                        }
                        // The project ID is attached only to object-list rows and is null when
                        // there is no project item.
                        projID = (projectItem != null) ? projectItem.Guid.ToString() : null;
                    }

                    String value = param.Value;
                    // Reverses the helper's packing: the integer is expanded into
                    // EditLineArtControl.MaxBits characters, bit 0 first, so 3 becomes "11"
                    // followed by zeros.
                    if (propType == PropertyType.TYPE_16_BIT_LINESTYLE)
                    {
                        int[] array = new int[] { JVConvert.toInt(param.Value) };
                        BitArray bits = new BitArray(array);
                        value = "";
                        for (int i = 0; i < EditLineArtControl.MaxBits; i++)
                        {
                            value += (bits[i] ? "1" : "0");
                        }
                    }
                    // iRowPos advances only when a row is actually added, so positions stay
                    // contiguous across the rows that were built.
                    rowBuffer.AddRow(
                        new Row(iCatUI, param.Name, param.Name, propType, param.EnumString, value, iRowPos++, flag, "", projID));
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
            // projectItem's Guid is dereferenced here, so the builder needs a non-null project
            // item.
            return PropertyTableBuilder.FromBuffer(rowBuffer, null, projectItem.Guid);
        }
    }
}
