using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using System;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Controls.Dialogs.ButtonHotKeys
{
  public class UCSelectHotkey : UserControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;


    public PlatformType Platform
    {
      get
      {
        if (DesignMode)
        {
          return PlatformType.T42_User;
        }
        else if (m_PlatformTemplate == null)
        {
          m_PlatformTemplate = JVPlatformMgr.GetPlatformTemplate(m_PlatformType);
        }

        return m_PlatformType;
      }

      set
      {
        if (DesignMode)
          return;

        m_PlatformType = value;
        if (m_PlatformType != PlatformType.Invalid)
        {
          m_PlatformTemplate = JVPlatformMgr.GetPlatformTemplate(m_PlatformType);
        }
        else
        {
          m_PlatformTemplate = null;
        }
        
        InitKeyCodes();
      }
    }


    public Hotkey Hotkey { get; set; }

    protected JVPlatformTemplate m_PlatformTemplate = null;
    protected PlatformType m_PlatformType = PlatformType.T150_Internal;
    protected string m_sCurrentFlag = "None";


    public UCSelectHotkey()
    {
      InitializeComponent();
    }

    public UCSelectHotkey(Hotkey hotkey)
    {
      InitializeComponent();
      Hotkey = hotkey;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      InitControls();
    }

    protected void InitControls()
    {
      InitKeyCodes();

      if (Hotkey == null || Hotkey.Value == 0)
      {
        _comboKeyFlags.SelectedIndex = 0;
        _comboKeyCode.SelectedIndex = 0;
        return;
      }

      if (m_PlatformTemplate != null)
      {
        JVKeyFlag keyFlag = m_PlatformTemplate.FindKeyFlagByName(Hotkey.FlagName);
        if (keyFlag != null && keyFlag.IsValid)
        {
          JVKeyCode keyCode = m_PlatformTemplate.FindKeyCodeByKeyName(Hotkey.KeyCodeName, keyFlag.Value);
          if (keyCode != null && keyCode.IsValid)
          {
            int iSel = 0;
            foreach (object item in _comboKeyFlags.Properties.Items)
            {
              if (JVConvert.toString(item) == keyFlag.Name)
              {
                break;
              }

              iSel++;
            }

            _comboKeyFlags.SelectedIndex = iSel;

            iSel = 0;
            bool bFound = false;
            foreach (object item in _comboKeyCode.Properties.Items)
            {
              if (JVConvert.toString(item) == keyCode.Name)
              {
                bFound = true;
                break;
              }

              iSel++;
            }

            if (bFound)
            {
              _comboKeyCode.SelectedIndex = iSel;
            }
            else
            {
              _comboKeyCode.SelectedIndex = 0;
            }
          }
        }
      }


      if (_comboKeyFlags.SelectedIndex < 0)
      {
        _comboKeyFlags.SelectedIndex = 0;
      }

      if (_comboKeyCode.SelectedIndex < 0)
      {
        _comboKeyCode.SelectedIndex = 0;
      }

    }

    protected void InitKeyCodes()
    {
      if (Platform == PlatformType.Invalid)
        return;

      JVPlatformTemplate platform = JVPlatformMgr.GetPlatformTemplate(Platform);

      if (platform == null)
        return;


      // KeyCode
      _comboKeyCode.Properties.Items.Clear();
      _comboKeyCode.Properties.Items.Add("None");
      foreach (JVKeyCode keyCode in platform.GetKeyCodes())
      {
        if (!keyCode.IsFnFlag && keyCode.Value > -1)
        {
          _comboKeyCode.Properties.Items.Add(keyCode.Name);
        }
      }

      // KeyFlag
      _comboKeyFlags.Properties.Items.Clear();
      foreach (JVKeyFlag keyFlag in platform.GetKeyFlags())
      {
        _comboKeyFlags.Properties.Items.Add(keyFlag.Name);
      }
    }


    private void _comboKeyFlags_SelectedIndexChanged (object sender, EventArgs e)
    {
      string sFlag = _comboKeyFlags.Text;
      if ((sFlag == "Fn" && m_sCurrentFlag != "Fn")
        || (sFlag != "Fn" && m_sCurrentFlag == "Fn"))
      {
        string sKeyCode;
        sKeyCode = _comboKeyCode.Text;

        _comboKeyCode.Properties.Items.Clear();
        if (sFlag == "Fn")
        {
          _comboKeyCode.Properties.Items.Add("None");
          foreach (JVKeyCode keyCode in m_PlatformTemplate.GetKeyCodes())
          {
            if (keyCode.IsFnFlag && keyCode.Value > -1)
            {
              _comboKeyCode.Properties.Items.Add(keyCode.Name);
            }
          }
        }
        else
        {
          _comboKeyCode.Properties.Items.Add("None");
          foreach (JVKeyCode keyCode in m_PlatformTemplate.GetKeyCodes())
          {
            if (!keyCode.IsFnFlag && keyCode.Value > -1)
            {
              _comboKeyCode.Properties.Items.Add(keyCode.Name);
            }
          }
        }

        int iSel = 0;
        bool bFound = false;
        foreach (object item in _comboKeyCode.Properties.Items)
        {
          if (JVConvert.toString(item) == sKeyCode)
          {
            bFound = true;
            break;
          }

          iSel++;
        }

        if (bFound)
        {
          _comboKeyCode.SelectedIndex = iSel;
        }
        else
        {
          _comboKeyCode.SelectedIndex = 0;
        }

        m_sCurrentFlag = sFlag;
      }

      RefreshHotKey();
    }

    private void _comboKeyCode_SelectedIndexChanged (object sender, EventArgs e)
    {
      RefreshHotKey();
    }

    private void RefreshHotKey()
    {
      if (_comboKeyCode == null || _comboKeyCode == null)
        return;

      Hotkey = new Hotkey(JVPlatformTemplate.CreateHotkeyString(_comboKeyCode.Text, _comboKeyFlags.Text), Platform);
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.label2 = new System.Windows.Forms.Label();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.label3 = new System.Windows.Forms.Label();
      this._comboKeyFlags = new DevExpress.XtraEditors.ComboBoxEdit();
      this._comboKeyCode = new DevExpress.XtraEditors.ComboBoxEdit();
      ((System.ComponentModel.ISupportInitialize)(this._comboKeyFlags.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._comboKeyCode.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(13, 40);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(56, 13);
      this.label2.TabIndex = 0;
      this.label2.Text = "Key Code:";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(13, 14);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(51, 13);
      this.label3.TabIndex = 7;
      this.label3.Text = "Key Flag:";
      // 
      // _comboKeyFlags
      // 
      this._comboKeyFlags.Location = new System.Drawing.Point(67, 11);
      this._comboKeyFlags.Name = "_comboKeyFlags";
      this._comboKeyFlags.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this._comboKeyFlags.Properties.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5"});
      this._comboKeyFlags.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this._comboKeyFlags.Size = new System.Drawing.Size(66, 20);
      this._comboKeyFlags.TabIndex = 9;
      this._comboKeyFlags.SelectedIndexChanged += new System.EventHandler(this._comboKeyFlags_SelectedIndexChanged);
      // 
      // _comboKeyCode
      // 
      this._comboKeyCode.Location = new System.Drawing.Point(67, 37);
      this._comboKeyCode.Name = "_comboKeyCode";
      this._comboKeyCode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this._comboKeyCode.Properties.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5"});
      this._comboKeyCode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this._comboKeyCode.Size = new System.Drawing.Size(66, 20);
      this._comboKeyCode.TabIndex = 9;
      this._comboKeyCode.SelectedIndexChanged += new System.EventHandler(this._comboKeyCode_SelectedIndexChanged);
      // 
      // UCSelectHotkey
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this._comboKeyCode);
      this.Controls.Add(this._comboKeyFlags);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Name = "UCSelectHotkey";
      this.Size = new System.Drawing.Size(148, 67);
      ((System.ComponentModel.ISupportInitialize)(this._comboKeyFlags.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._comboKeyCode.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Label label3;
    private ComboBoxEdit _comboKeyFlags;
    private ComboBoxEdit _comboKeyCode;

  }
}
