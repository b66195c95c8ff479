/*
 * Modal editor for one ISO command that is passed in as an XML string with a Command root. The
 * constructor looks up the project's object pool. OnLoad checks the pool and the platform
 * (throwing on failure), builds an ISOCommand from the XML, takes the title from the platform's
 * command template, and fills the property grid. Grid edits go through
 * ISOCommandParamSettingHelper into that command. OK serialises the command back into Command XML
 * in Result; an empty input or any load failure closes the dialog with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs.ISOMacroEditor;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceView.Dialogs.ISOMacroEditor
{
	/// <summary>
	/// Dieser Dialog kann zum editieren von ISO Commands benutzt werden.
	/// </summary>
	[ComVisible(false)]
	public class DlgISOCommandEditor : Controls.Configuration.StorableForm
	{
		readonly JVProjectItem _projectItem;

		readonly ObjectPool _objectPool;
		
		readonly string _inParam = string.Empty;

		/// <summary>
		/// The command is edited in place: OnLoad creates it, grid edits change it, and BtnOkClick
		/// serialises it.
		/// </summary>
		ISOCommand _populatedCommand;
		
		/// <summary>
		/// Result stays empty unless OK was pressed.
		/// </summary>
		string _result = string.Empty;

#region main
		/// <summary>
		/// Eintrittspunkt im Dialog.
		/// </summary>
		/// <param name="project"></param>
		/// <param name="inParam"></param>
		public DlgISOCommandEditor(JVProjectItem project, string inParam)
		{
			_inParam = inParam;
			_projectItem = project;
			ObjectPoolManager mgr = NativeComponents.GetObjectPoolMgr();
			// The pool may be null here; that is checked in OnLoad, not in the constructor.
			_objectPool = mgr.GetProjectObjectPool(_projectItem.Guid);
			InitializeComponent();
			ShowInTaskbar = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			if (_objectPool == null)
			{
				throw new ArgumentException("Invalid ProjectPtr Parameter!");
			}

			base.OnLoad(e);

			_propertyGridParams.HidePropertyDescriptionControl = true;
			// The handler is attached before the platform check and before the parse, so it is in
			// place whichever path OnLoad takes.
			_propertyGridParams.PropGrid.CellValueChanged += PropertyGridParamsPropertyValueChanged;

			if (!PlatformIdentification.IsISOPlatform(_projectItem.Platform, true))
			{
				throw new System.ApplicationException("DlgISOMacroEditor can only edit ISO-Platforms");
			}
			
			// An empty input closes the dialog at once with DialogResult Cancel.
			if (_inParam.Length <= 0)
			{
				BtnCancelClick(this, EventArgs.Empty);
				return;
			}

			// aka. Ein ISO-Kommando soll ediert werden.
			var inParamDoc = new XmlDocument();
			// Any exception inside this block, including the one thrown below, is caught and
			// turned into a Cancel close.
			try
			{
				inParamDoc.LoadXml(_inParam);
				if (inParamDoc.DocumentElement == null)
				{
					throw new System.Exception("Invalid Dialog Parameter!");
				}

				// The XPath is relative to the document, so it finds the node only when the root
				// element is named Command.
				var commandNode = inParamDoc.SelectSingleNode("Command");
				_populatedCommand = ISOCommand.CreateFromMacroCode(commandNode, _projectItem.Platform);
				
				// The title is changed only when a template is found; otherwise it stays "Edit
				// Commands".
				if (JVPlatformMgr.GetPlatformTemplate(_projectItem.Platform).GetISOCommandTemplate(_populatedCommand.ID, _populatedCommand.SubID, out var template) && null != template)
				{
					// A SubID of -1 or below means there is no sub command: Name "A" with SubName
					// "B" gives "Edit A.B()", and a Name of "A" alone gives "Edit A()".
					if (template.SubID > -1)
					{
						Text = string.Format("Edit {0}.{1}()", template.Name, template.SubName);
					}
					else
					{
						Text = string.Format("Edit {0}()", template.Name);
					}
				}

				PropertyTable propertyTable = ISOCommandPropertyTableBuilder.BuildPropTable(_populatedCommand, _projectItem);

				_propertyGridParams.PropGridSetObject(propertyTable);
			}
			catch
			{
				BtnCancelClick(this, EventArgs.Empty);
				return;
			}
		}
		private void PropertyGridParamsPropertyValueChanged(object s, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
		{
			ISOCommandParamSettingHelper.OnParamChanged(s, e, _propertyGridParams, _populatedCommand, _projectItem);
		}
#endregion main
	
#region event handler
		/// <summary>
		/// Abbrechen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnCancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Übernehmen / Editieren / Hinzufügen eines Kommandos.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnOkClick(object sender, EventArgs e)
		{
			var outParamDoc = new XmlDocument();

			XmlNode commandNode = outParamDoc.CreateElement("Command");
			outParamDoc.AppendChild(commandNode);
			// The Command element is attached to the document before the command writes its
			// contents into it.
			_populatedCommand.SaveToXml(commandNode);

			_result = outParamDoc.OuterXml;

			DialogResult = DialogResult.OK;
			Close();
		}
#endregion event handler

#region properties
		public string Result
		{
			get {return _result;}
		}
#endregion properties
		
#region Constructor / Desctructor
		protected override void Dispose(bool disposing)
		{
			if (disposing && null != components)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
#endregion Constructor / Desctructor

#region Windows Form Designer generated code
		private IContainer components;
		private Button buttonOK;
		private Button buttonCancel;
		private JVPropertyGridControl _propertyGridParams;
		private Button btnOK;
		private Button btnCancel;

		/// <summary>
		/// Enter and Escape go to btnOK and btnCancel, whose Click handlers set Result and
		/// DialogResult.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this._propertyGridParams = new JVPropertyGridControl();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(551, 464);
			this.buttonOK.Margin = new Padding(4, 4, 4, 4);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(100, 28);
			this.buttonOK.TabIndex = 16;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(659, 464);
			this.buttonCancel.Margin = new Padding(4, 4, 4, 4);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(100, 27);
			this.buttonCancel.TabIndex = 17;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// _propertyGridParams
			// 
			this._propertyGridParams.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._propertyGridParams.Location = new Point(16, 15);
			this._propertyGridParams.Margin = new Padding(5, 5, 5, 5);
			this._propertyGridParams.Name = "_propertyGridParams";
			this._propertyGridParams.Size = new Size(609, 426);
			this._propertyGridParams.TabIndex = 18;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(633, 15);
			this.btnOK.Margin = new Padding(4, 4, 4, 4);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(100, 28);
			this.btnOK.TabIndex = 19;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.BtnOkClick);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(633, 50);
			this.btnCancel.Margin = new Padding(4, 4, 4, 4);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(100, 28);
			this.btnCancel.TabIndex = 19;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.BtnCancelClick);
			// 
			// DlgISOCommandEditor
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(749, 455);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this._propertyGridParams);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Margin = new Padding(4, 4, 4, 4);
			this.Name = "DlgISOCommandEditor";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Edit Commands";
			this.ResumeLayout(false);
		}
#endregion Windows Form Designer generated code
		
	}
}
