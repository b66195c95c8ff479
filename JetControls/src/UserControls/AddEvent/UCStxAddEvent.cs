/*
 * A WinForms user control for adding an event to an object pool item: the user picks an event,
 * fills in its conditional parameter on one of several stacked panels, optionally picks a macro,
 * and the control then creates the event. Init must run first. It stores the project and target
 * object, fills the event and macro lists from the platform template and the project pool, and
 * shows the panel for the default event. Selecting an event swaps the visible panel, and each
 * panel's combo is filled lazily the first time it is shown. OnOkClicked reads the visible panel,
 * builds a parameter dictionary and a description string, rejects duplicates and stores the
 * created event in NewEvent.
 */
using Solnolia.Common;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.DataClasses;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.Controls.Properties;
using Solnolia.Controls.UserControls.Misc;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel.Workspace.TagDbItems;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.AddEvent;

[Guid("82445D7D-CFEC-499A-A698-058F9EC920C7")]
[ProgId("FenriTia.StxAddEvent")]
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UCStxAddEvent : UserControl
{
    private const string Any = "<Any>";
    /// <summary>
    /// Non-Fn key codes, filled once by FillLBKeyCodes; they are swapped back into comboBoxKeyCodes
    /// whenever the key flag returns from Fn to a normal flag.
    /// </summary>
    private readonly List<KeyCode> _listDefaultKeyCodes;
    /// <summary>
    /// Key codes flagged IsFnFlag; they only reach the combo while the selected key flag is named
    /// "fn".
    /// </summary>
    private readonly List<KeyCode> _listFnKeyCodes;
    /// <summary>
    /// Tracks which key code list currently fills comboBoxKeyCodes; it starts as Normal because
    /// FillLBKeyCodes loads the non-Fn codes.
    /// </summary>
    private KeyFlagType _currentKeyFlagType;
    private JVProjectItem _projectItem;
    /// <summary>
    /// Set only by Init for STX124MX and STX156H data masks, otherwise null; FillLBTags passes it
    /// to TagView.
    /// </summary>
    private JVFileItem _maskItem;
    /// <summary>
    /// The object that receives the event; OnOkClicked uses it for the duplicate check and for
    /// AddEvent.
    /// </summary>
    private ObjectPoolItem _objectPoolItem;
    private IContainer components;
    private Label label1;
    private ComboBox comboBoxKeyCodes;
    private Panel panelVariables;
    private TextBox tbVariable;
    private Button btnClearVariable;
    private Button btnBrowseVariable;
    private Label label8;
    private Label label2;
    private Panel panelKeyboard;
    private ComboBox comboBoxKeyFlags;
    private ComboBox comboBoxTags;
    private Label label6;
    private Panel panelTags;
    private HtmlPanel htmlPanelMacroPreview;
    private Label labelCodePreview;
    private ToolTip myToolTip;
    private Label label7;
    private ListBox listBoxMacros;
    private Label label5;
    private Label label4;
    private ListBox listBoxEvents;
    private Label labelNoParams;
    private Panel panelNoParams;
    private Panel panelPreview;
    private Panel panelSwipeDirections;
    private Label label9;
    private ComboBox comboBoxSwipeDirections;

    /// <summary>
    /// Raised when the macro list is double-clicked, so the host can treat it like pressing OK.
    /// </summary>
    public event EventHandler OkAction;

    public event EventHandler<EventArgs> DoubleClickedOnEvent;

    /// <summary>
    /// Stays null until OnOkClicked succeeds; the host reads it after a true result.
    /// </summary>
    public ObjectPoolItem NewEvent { get; private set; }

    public UCStxAddEvent()
    {
        this._currentKeyFlagType = KeyFlagType.Normal;
        this._listFnKeyCodes = new List<KeyCode>();
        this._listDefaultKeyCodes = new List<KeyCode>();
        this.NewEvent = null;
        this._maskItem = null;
        this.InitializeComponent();
    }

    /// <summary>
    /// The handler is copied to a local before the null check, so an unsubscribe between the check
    /// and the call cannot invoke null.
    /// </summary>
    private void OnDoubleClickedOnEvent(EventArgs args)
    {
        EventHandler<EventArgs> doubleClickedOnEvent = this.DoubleClickedOnEvent;
        if (doubleClickedOnEvent == null)
            return;
        doubleClickedOnEvent(this, args);
    }

    /// <summary>
    /// Returns the number of listed events. It returns 0 at once if the platform has no template or
    /// if any ID in possibleEventIDs has no event template.
    /// </summary>
    public int Init(
      JVProjectItem projectItem,
      ObjectPoolItem objectPoolItem,
      List<int> possibleEventIDs,
      int defaultEventID)
    {
        this._projectItem = projectItem;
        this._objectPoolItem = objectPoolItem;
        // The mask is matched by RawObjectPtr identity, and only when the object's type name is
        // "DataMask", compared without regard to case.
        if ((projectItem.PlatformType == PlatformType.STX124MX || projectItem.PlatformType == PlatformType.STX156H) && objectPoolItem.TypeName.Equals("DataMask", StringComparison.OrdinalIgnoreCase))
        {
            List<JVFileItem> allMasks = projectItem.GetAllMasks();
            foreach (JVFileItem jvFileItem in allMasks)
            {
                if (jvFileItem.ObjectPoolItem.RawObjectPtr == objectPoolItem.RawObjectPtr)
                {
                    this._maskItem = jvFileItem;
                    break;
                }
            }
        }
        JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(projectItem.PlatformType);
        if (platformTemplate == null)
            return 0;
        EventItem defaultEventItem = null;
        Dictionary<int, JVEventTemplate> eventTemplates = platformTemplate.EventTemplates.EventTemplates;
        foreach (int possibleEventId in possibleEventIDs)
        {
            JVEventTemplate jvEventTemplate;
            if (!eventTemplates.TryGetValue(possibleEventId, out jvEventTemplate))
                return 0;
            // An item is flagged default when its template ID equals defaultEventID. For example,
            // with IDs 3, 5 and 7 and a default of 5, the second item is flagged and selected.
            EventItem eventItem = new EventItem(jvEventTemplate, jvEventTemplate.ID == defaultEventID);
            if (eventItem.IsDefault)
                defaultEventItem = eventItem;
            this.listBoxEvents.Items.Add(eventItem);
        }
        // The selection is made by item rather than by index because listBoxEvents is Sorted and
        // insertion order is lost.
        if (defaultEventItem != null)
            this.listBoxEvents.SelectedItems.Add(defaultEventItem);
        // A parameterless MacroItem is always added before the project macros, so the list is
        // never empty.
        this.listBoxMacros.Items.Add(new MacroItem());
        Collection<ObjectPoolItem> allMacros = projectItem.ObjectPool.GetAllMacros();
        foreach (ObjectPoolItem raw in allMacros)
        {
            // Only the managed MacroItem type from the object pool qualifies, and items marked for
            // deletion are skipped; each one is wrapped in the list-item MacroItem.
            if (raw is Solnolia.JetComponentFactory.Managed.MacroItem macroItem && !((ObjectPoolItem)macroItem).MarkedToDelete)
            {
                MacroItem macroListItem = new MacroItem(macroItem);
                this.listBoxMacros.Items.Add(macroListItem);
            }
        }
        // Because the list is Sorted, index 0 is whichever entry sorts first, not necessarily the
        // parameterless one.
        if (this.listBoxMacros.Items.Count > 0)
            this.listBoxMacros.SelectedIndex = 0;
        // InitPanels must stack the panels before UpdateEventPanels shows one. With no default
        // event, UpdateEventPanels returns early and the no-parameter panel stays visible.
        this.InitPanels();
        this.UpdateEventPanels(defaultEventItem);
        return this.listBoxEvents.Items.Count;
    }

    /// <summary>
    /// Moves every parameter panel onto panelNoParams' position, because the designer lays them out
    /// apart; whichever panel is visible then fills the same slot.
    /// </summary>
    private void InitPanels()
    {
        this.panelNoParams.Visible = true;
        this.panelKeyboard.Visible = false;
        this.panelTags.Visible = false;
        this.panelVariables.Visible = false;
        this.panelSwipeDirections.Visible = false;
        this.panelKeyboard.Left = this.panelNoParams.Left;
        this.panelKeyboard.Top = this.panelNoParams.Top;
        this.panelTags.Left = this.panelNoParams.Left;
        this.panelTags.Top = this.panelNoParams.Top;
        this.panelVariables.Left = this.panelNoParams.Left;
        this.panelVariables.Top = this.panelNoParams.Top;
        this.panelSwipeDirections.Top = this.panelNoParams.Top;
        this.panelSwipeDirections.Left = this.panelNoParams.Left;
    }

    /// <summary>
    /// Runs once, guarded by the item count, and splits the platform key codes into the two lists.
    /// Only non-Fn codes go into the combo at first, matching the initial Normal state.
    /// </summary>
    private void FillLBKeyCodes()
    {
        if (this._projectItem == null || this.comboBoxKeyCodes.Items.Count > 0)
            return;
        JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(this._projectItem.PlatformType);
        foreach (JVKeyCode jvKeyCode in platformTemplate.GetKeyCodes())
        {
            KeyCode keyCode = new KeyCode(jvKeyCode);
            if (!jvKeyCode.IsFnFlag)
            {
                this.comboBoxKeyCodes.Items.Add(keyCode);
                this._listDefaultKeyCodes.Add(keyCode);
            }
            else
                this._listFnKeyCodes.Add(new KeyCode(jvKeyCode));
        }
        // With no key codes, nothing is selected and the method stops here.
        if (this.comboBoxKeyCodes.Items.Count <= 0)
            return;
        this.comboBoxKeyCodes.SelectedIndex = 0;
    }

    /// <summary>
    /// Setting SelectedIndex to 0 fires ComboBoxKeyFlagsSelectedIndexChanged, which switches the
    /// key code list if the first flag is named "fn". ShowPanel therefore calls FillLBKeyCodes
    /// first, so a key code is already selected when that handler runs.
    /// </summary>
    private void FillLBKeyFlags()
    {
        if (this._projectItem == null || this.comboBoxKeyFlags.Items.Count > 0)
            return;
        JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(this._projectItem.PlatformType);
        foreach (JVKeyFlag jvKeyFlag in platformTemplate.GetKeyFlags())
        {
            KeyFlag keyFlag = new KeyFlag(jvKeyFlag);
            this.comboBoxKeyFlags.Items.Add(keyFlag);
        }
        if (this.comboBoxKeyFlags.Items.Count <= 0)
            return;
        this.comboBoxKeyFlags.SelectedIndex = 0;
    }

    /// <summary>
    /// The first entry is an empty JVTag that OnOkClicked treats as "&lt;Any&gt;" by its index 0.
    /// The combo is not Sorted, so that entry stays first.
    /// </summary>
    private void FillLBTags()
    {
        if (this.comboBoxTags.Items.Count > 0)
            return;
        this.comboBoxTags.Items.Add(new JVTag());
        foreach (JVTag tag in new TagView(null, this._projectItem, this._maskItem, false).GetTags())
            this.comboBoxTags.Items.Add(tag);
        // The drop-down is widened to the widest tag name measured in the control's font. For
        // example, a width of 191 and a longest name measuring 240.6 give 240.
        int width = comboBoxTags.DropDownWidth;
        using Graphics graphics = Graphics.FromHwnd(this.Handle);
        foreach (JVTag item in this.comboBoxTags.Items)
        {
            int textWidth = (int)graphics.MeasureString(item.Name, this.Font).Width;
            if (width < textWidth)
                width = textWidth;
        }
        this.comboBoxTags.DropDownWidth = width;
        this.comboBoxTags.SelectedIndex = 0;
    }

    /// <summary>
    /// Exactly one panel is made visible in each case, and the panel's combo is filled on first use
    /// only.
    /// </summary>
    private void ShowPanel(PanelType pt)
    {
        switch (pt)
        {
            case PanelType.Keyboard:
                this.panelNoParams.Visible = false;
                this.panelKeyboard.Visible = true;
                this.panelTags.Visible = false;
                this.panelVariables.Visible = false;
                this.panelSwipeDirections.Visible = false;
                this.FillLBKeyCodes();
                this.FillLBKeyFlags();
                break;
            case PanelType.Tags:
                this.panelNoParams.Visible = false;
                this.panelKeyboard.Visible = false;
                this.panelTags.Visible = true;
                this.panelVariables.Visible = false;
                this.panelSwipeDirections.Visible = false;
                this.FillLBTags();
                break;
            case PanelType.Variables:
                this.panelNoParams.Visible = false;
                this.panelKeyboard.Visible = false;
                this.panelTags.Visible = false;
                this.panelVariables.Visible = true;
                this.panelSwipeDirections.Visible = false;
                break;
            case PanelType.SwipeDirection:
                this.panelNoParams.Visible = false;
                this.panelKeyboard.Visible = false;
                this.panelTags.Visible = false;
                this.panelVariables.Visible = false;
                this.panelSwipeDirections.Visible = true;
                this.FillComboSwipeDirections();
                break;
            default:
                this.panelNoParams.Visible = true;
                this.panelKeyboard.Visible = false;
                this.panelTags.Visible = false;
                this.panelVariables.Visible = false;
                this.panelSwipeDirections.Visible = false;
                break;
        }
    }

    /// <summary>
    /// The event description is flattened to one line for the tooltip. A point outside any item
    /// yields an empty string, which clears the tooltip.
    /// </summary>
    private void ListBoxEventsMouseMove(object sender, MouseEventArgs e)
    {
        string s = "";
        int index = this.listBoxEvents.IndexFromPoint(e.Location);
        if (index >= 0 && index < this.listBoxEvents.Items.Count)
            s = ((EventItem)this.listBoxEvents.Items[index]).Description.Trim().Replace("\r", "").Replace("\n", "");
        // MouseMove fires continuously, so the tooltip is only set when its text actually changes.
        if (this.myToolTip.GetToolTip(this.listBoxEvents) == s)
            return;
        this.myToolTip.SetToolTip(this.listBoxEvents, s);
    }

    private void ListBoxEventsSelectedIndexChanged(object sender, EventArgs e)
    {
        this.UpdateEventPanels(this.listBoxEvents.SelectedItem as EventItem);
    }

    /// <summary>
    /// The checks run in a fixed order (Tag, then Variable, then KeyCode with KeyFlag, then
    /// SwipeDirection). OnOkClicked uses the same order, so it always reads the panel shown here.
    /// An event with a KeyCode but no KeyFlag shows the no-parameter panel.
    /// </summary>
    private void UpdateEventPanels(EventItem eventItem)
    {
        if (eventItem == null)
            return;
        if (eventItem.HasConditionalParam(JVEventConditionalParameterType.Tag))
            this.ShowPanel(PanelType.Tags);
        else if (eventItem.HasConditionalParam(JVEventConditionalParameterType.Variable))
            this.ShowPanel(PanelType.Variables);
        else if (eventItem.HasConditionalParam(JVEventConditionalParameterType.KeyCode) && eventItem.HasConditionalParam(JVEventConditionalParameterType.KeyFlag))
            this.ShowPanel(PanelType.Keyboard);
        else if (eventItem.HasConditionalParam(JVEventConditionalParameterType.SwipeDirection))
            this.ShowPanel(PanelType.SwipeDirection);
        else
            this.ShowPanel(PanelType.None);
    }

    /// <summary>
    /// The full tag name is shown as a tooltip because it may be wider than the combo box.
    /// </summary>
    private void ComboBoxTagsSelectedIndexChanged(object sender, EventArgs e)
    {
        string s = "";
        JVTag selectedItem = (JVTag)this.comboBoxTags.SelectedItem;
        if (selectedItem != null)
            s = selectedItem.Name;
        this.myToolTip.SetToolTip(this.comboBoxTags, s);
    }

    private void ComboBoxKeyFlagsSelectedIndexChanged(object sender, EventArgs e)
    {
        KeyFlag selectedItem = (KeyFlag)this.comboBoxKeyFlags.SelectedItem;
        if (selectedItem == null)
            return;
        // A flag counts as Fn when its lowercased name is exactly "fn"; every other flag is
        // Normal.
        KeyFlagType keyFlagType = selectedItem.Name.ToLower() == "fn" ? KeyFlagType.Fn : KeyFlagType.Normal;
        // The key code list is rebuilt only on a change between Normal and Fn, not on every flag
        // change.
        if (this._currentKeyFlagType == keyFlagType)
            return;
        this._currentKeyFlagType = keyFlagType;
        // The selected key code is captured before Items.Clear discards the selection.
        KeyCode selectedKeyCode = (KeyCode)this.comboBoxKeyCodes.SelectedItem;
        int selectedIndex = 0;
        this.comboBoxKeyCodes.Items.Clear();
        // The rebuilt list keeps the key of the same name if it exists there, otherwise index 0.
        // For example, if "F1" was selected and the Fn list holds "F1" as its fourth entry, index
        // 3 is selected.
        if (this._currentKeyFlagType == KeyFlagType.Fn)
        {
            foreach (KeyCode fnKeyCode in this._listFnKeyCodes)
            {
                if (fnKeyCode.Name == selectedKeyCode.Name)
                    selectedIndex = this.comboBoxKeyCodes.Items.Count;
                this.comboBoxKeyCodes.Items.Add(fnKeyCode);
            }
        }
        else
        {
            foreach (KeyCode defaultKeyCode in this._listDefaultKeyCodes)
            {
                if (defaultKeyCode.Name == selectedKeyCode.Name)
                    selectedIndex = this.comboBoxKeyCodes.Items.Count;
                this.comboBoxKeyCodes.Items.Add(defaultKeyCode);
            }
        }
        this.comboBoxKeyCodes.SelectedIndex = selectedIndex;
    }

    /// <summary>
    /// tbVariable is read-only, so only this dialog and the clear button change it. The dialog is
    /// seeded with the current text and accepts any variable type.
    /// </summary>
    private void BtnBrowseVariableClick(object sender, EventArgs e)
    {
        DlgSelectSTXVariable dlgSelectStxVariable = new DlgSelectSTXVariable(this._projectItem, this.tbVariable.Text, (int)JVSVarType.Any);
        // If the dialog is cancelled or returns an empty value, the current variable is kept.
        if (dlgSelectStxVariable.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(dlgSelectStxVariable.ReturnValue))
            return;
        this.tbVariable.Text = dlgSelectStxVariable.ReturnValue;
        this.myToolTip.SetToolTip(this.tbVariable, dlgSelectStxVariable.ReturnValue);
    }

    /// <summary>
    /// An empty variable makes OnOkClicked refuse with a warning.
    /// </summary>
    private void BtnClearVariableClick(object sender, EventArgs e)
    {
        this.tbVariable.Text = "";
        this.myToolTip.SetToolTip(this.tbVariable, "");
    }

    /// <summary>
    /// Returns null when no project is set or no pool manager exists; otherwise looks the pool up
    /// by the project Guid.
    /// </summary>
    public ObjectPool GetObjectPool()
    {
        return this._projectItem == null || NativeComponents.GetObjectPoolMgr() == null ? null : NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(this._projectItem.Guid);
    }

    private void ListBoxMacrosSelectedIndexChanged(object sender, EventArgs e)
    {
        MacroItem selectedItem = (MacroItem)this.listBoxMacros.SelectedItem;
        this.htmlPanelMacroPreview.AutoScroll = false;
        // An entry whose ID is uint.MaxValue is treated as no macro, and the preview is cleared.
        if (selectedItem != null && this.listBoxMacros.SelectedIndex >= 0 && selectedItem.ID != uint.MaxValue)
        {
            this.htmlPanelMacroPreview.Text = selectedItem.GetHtmlForDialog();
            this.labelCodePreview.Text = selectedItem.Name;
        }
        else
        {
            this.htmlPanelMacroPreview.Text = string.Empty;
            this.labelCodePreview.Text = string.Empty;
        }
    }

    private void ListBoxMacrosMouseDoubleClick(object sender, MouseEventArgs e)
    {
        // Raised with empty arguments; what the double click does is left to the host.
        if (this.OkAction == null)
            return;
        this.OkAction(this, new EventArgs());
    }

    /// <summary>
    /// Returns false, leaving NewEvent unchanged, when no event is selected, when a parameter check
    /// fails or when the event already exists. An event without a conditional parameter gets an
    /// empty description and an empty parameter dictionary.
    /// </summary>
    internal bool OnOkClicked()
    {
        EventItem selectedItem = (EventItem)this.listBoxEvents.SelectedItem;
        if (selectedItem == null)
            return false;
        MacroItem selectedMacro = (MacroItem)this.listBoxMacros.SelectedItem;
        string eventDescription = string.Empty;
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        if (selectedItem.HasConditionalParam(JVEventConditionalParameterType.Tag))
        {
            JVEventConditionalParameter conditionalParam = selectedItem.GetConditionalParam(JVEventConditionalParameterType.Tag);
            // Index 0 is the empty JVTag added first by FillLBTags. For an event "E" with a
            // parameter "T", this gives the description "E[T=<Any>]".
            if (this.comboBoxTags.SelectedIndex == 0)
            {
                eventParams.Add(conditionalParam.Name, "<Any>");
                eventDescription = selectedItem.Name + "[" + conditionalParam.Name + "=<Any>]";
            }
            else
            {
                JVTag selectedTag = (JVTag)this.comboBoxTags.SelectedItem;
                eventParams.Add(conditionalParam.Name, selectedTag.ToString());
                eventDescription = selectedItem.Name + "[" + conditionalParam.Name + "=" + selectedTag?.ToString() + "]";
            }
        }
        else if (selectedItem.HasConditionalParam(JVEventConditionalParameterType.Variable))
        {
            JVEventConditionalParameter conditionalParam = selectedItem.GetConditionalParam(JVEventConditionalParameterType.Variable);
            // The variable text is resolved to an object ID, looked up in the project pool and
            // rewritten around that object's raw pointer. If any step yields nothing, text stays
            // empty and a failure message is shown.
            if (!string.IsNullOrEmpty(this.tbVariable.Text))
            {
                string text = string.Empty;
                CommunicationServiceUtils instance = CommunicationServiceUtils.Instance;
                uint objectId = instance.GetObjectIDFromTagString(this.tbVariable.Text);
                ObjectPool objectPool = this.GetObjectPool();
                if (objectPool != null)
                {
                    ObjectPoolItem objectPoolItemById = objectPool.GetObjectPoolItemById(objectId);
                    if (objectPoolItemById != null)
                    {
                        IntPtr rawObjectPtr = objectPoolItemById.RawObjectPtr;
                        text = instance.ReplaceObjectIDAndNameWithVarPointer(this.tbVariable.Text, rawObjectPtr);
                    }
                }
                if (string.IsNullOrEmpty(text))
                {
                    MessageBox.Show(Resources.UCStxAddEvent_System_failure_, Resources.MessageBox_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                eventParams.Add(conditionalParam.Name, text);
                // The description keeps the text the user sees, while the parameter value holds
                // the rewritten form.
                eventDescription = selectedItem.Name + "[" + conditionalParam.Name + "=" + this.tbVariable.Text + "]";
            }
            else
            {
                MessageBox.Show(Resources.UCStxAddEvent_Please_select_a_variable_, Resources.MessageBox_Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }
        else if (selectedItem.HasConditionalParam(JVEventConditionalParameterType.KeyCode) && selectedItem.HasConditionalParam(JVEventConditionalParameterType.KeyFlag))
        {
            JVEventConditionalParameter keyCodeParam = selectedItem.GetConditionalParam(JVEventConditionalParameterType.KeyCode);
            JVEventConditionalParameter keyFlagParam = selectedItem.GetConditionalParam(JVEventConditionalParameterType.KeyFlag);
            KeyCode selectedKeyCode = (KeyCode)this.comboBoxKeyCodes.SelectedItem;
            KeyFlag selectedKeyFlag = (KeyFlag)this.comboBoxKeyFlags.SelectedItem;
            eventParams.Add(keyCodeParam.Name, selectedKeyCode.ToString());
            eventParams.Add(keyFlagParam.Name, selectedKeyFlag.ToString());
            // For key code "k" and flag "f", this gives the description "E[KC=k,KF=f]", where KC
            // and KF are the parameter names.
            eventDescription = selectedItem.Name + "[" + keyCodeParam.Name + "=" + selectedKeyCode?.ToString() + "," + keyFlagParam.Name + "=" + selectedKeyFlag?.ToString() + "]";
        }
        else if (selectedItem.HasConditionalParam(JVEventConditionalParameterType.SwipeDirection))
        {
            JVEventConditionalParameter conditionalParam = selectedItem.GetConditionalParam(JVEventConditionalParameterType.SwipeDirection);
            EnumType<SwipeDirections> selectedSwipeDirection = (EnumType<SwipeDirections>)this.comboBoxSwipeDirections.SelectedItem;
            // The swipe direction is stored by its Description text, not by its enum value.
            eventParams.Add(conditionalParam.Name, selectedSwipeDirection.Description);
            eventDescription = selectedItem.Name + "[" + conditionalParam.Name + "=" + selectedSwipeDirection.Description + "]";
        }
        // uint.MaxValue stands for no macro, the same sentinel the preview handler checks.
        uint macroId = uint.MaxValue;
        if (selectedMacro != null)
            macroId = selectedMacro.ID;
        // Duplicates are found by comparing description strings for this object, so two events
        // collide only when their name and parameter text match.
        if (Model.Instance.ComSink.DoesEventExists(this._objectPoolItem.ObjectPool_.GetProjectGuid(), this._objectPoolItem.RawObjectPtr, eventDescription))
        {
            MessageBox.Show(Resources.UCStxAddEvent_Cannot_add_event__because_there_exists_an_event_with_the_same_conditional_parameter_already_, Resources.Add_Event, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return false;
        }
        // AddEvent receives the template ID, the parameter dictionary and the macro ID; its result
        // becomes NewEvent.
        this.NewEvent = this._objectPoolItem.AddEvent(selectedItem.ID, eventParams, macroId);
        return true;
    }

    /// <summary>
    /// Fills the combo once with every SwipeDirections value. Left is then selected through a fresh
    /// EnumType wrapper, which relies on EnumType's Equals matching the wrapper already in the
    /// list.
    /// </summary>
    private void FillComboSwipeDirections()
    {
        if (this.comboBoxSwipeDirections.Items.Count > 0)
            return;
        foreach (Enum swipeDirection in Enum.GetValues(typeof(SwipeDirections)))
            this.comboBoxSwipeDirections.Items.Add(new EnumType<SwipeDirections>((SwipeDirections)swipeDirection));
        if (this.comboBoxSwipeDirections.Items.Count <= 0)
            return;
        this.comboBoxSwipeDirections.SelectedItem = new EnumType<SwipeDirections>(SwipeDirections.Left);
    }

    /// <summary>
    /// DoubleClickedOnEvent is only raised when an event is actually selected.
    /// </summary>
    private void ListBoxEventsDoubleClick(object sender, EventArgs e)
    {
        EventItem selectedItem = (EventItem)this.listBoxEvents.SelectedItem;
        if (selectedItem == null)
            return;
        this.OnDoubleClickedOnEvent(new EventArgs());
    }

    /// <summary>
    /// components owns the tooltip, so it is disposed here along with the control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the parameter panels are placed apart here and only stacked later by
    /// InitPanels.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.label1 = new Label();
        this.comboBoxKeyCodes = new ComboBox();
        this.panelVariables = new Panel();
        this.tbVariable = new TextBox();
        this.btnClearVariable = new Button();
        this.btnBrowseVariable = new Button();
        this.label8 = new Label();
        this.label2 = new Label();
        this.panelKeyboard = new Panel();
        this.comboBoxKeyFlags = new ComboBox();
        this.comboBoxTags = new ComboBox();
        this.label6 = new Label();
        this.panelTags = new Panel();
        this.labelCodePreview = new Label();
        this.myToolTip = new ToolTip(this.components);
        this.label7 = new Label();
        this.listBoxMacros = new ListBox();
        this.label5 = new Label();
        this.label4 = new Label();
        this.listBoxEvents = new ListBox();
        this.labelNoParams = new Label();
        this.panelNoParams = new Panel();
        this.panelPreview = new Panel();
        this.htmlPanelMacroPreview = new HtmlPanel();
        this.panelSwipeDirections = new Panel();
        this.comboBoxSwipeDirections = new ComboBox();
        this.label9 = new Label();
        this.panelVariables.SuspendLayout();
        this.panelKeyboard.SuspendLayout();
        this.panelTags.SuspendLayout();
        this.panelNoParams.SuspendLayout();
        this.panelPreview.SuspendLayout();
        this.panelSwipeDirections.SuspendLayout();
        this.SuspendLayout();
        this.label1.Location = new Point(13, 15);
        this.label1.Name = "label1";
        this.label1.Size = new Size(53, 17);
        this.label1.TabIndex = 21;
        this.label1.Text = "KeyCode:";
        this.comboBoxKeyCodes.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxKeyCodes.FormattingEnabled = true;
        this.comboBoxKeyCodes.Location = new Point(83, 12);
        this.comboBoxKeyCodes.Name = "comboBoxKeyCodes";
        this.comboBoxKeyCodes.Size = new Size(95, 21);
        this.comboBoxKeyCodes.TabIndex = 0;
        this.panelVariables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        this.panelVariables.BorderStyle = BorderStyle.FixedSingle;
        this.panelVariables.Controls.Add(this.tbVariable);
        this.panelVariables.Controls.Add(this.btnClearVariable);
        this.panelVariables.Controls.Add(this.btnBrowseVariable);
        this.panelVariables.Controls.Add(this.label8);
        this.panelVariables.Location = new Point(345, 92);
        this.panelVariables.Name = "panelVariables";
        this.panelVariables.Size = new Size(225, 80);
        this.panelVariables.TabIndex = 56;
        this.panelVariables.Visible = false;
        this.tbVariable.BackColor = SystemColors.Window;
        this.tbVariable.Location = new Point(14, 36);
        this.tbVariable.Name = "tbVariable";
        this.tbVariable.ReadOnly = true;
        this.tbVariable.Size = new Size(162, 20);
        this.tbVariable.TabIndex = 26;
        this.btnClearVariable.ForeColor = Color.DarkRed;
        this.btnClearVariable.Location = new Point(198, 34);
        this.btnClearVariable.Name = "btnClearVariable";
        this.btnClearVariable.Size = new Size(18, 23);
        this.btnClearVariable.TabIndex = 25;
        this.btnClearVariable.Text = "X";
        this.btnClearVariable.UseVisualStyleBackColor = true;
        this.btnClearVariable.Click += new EventHandler(this.BtnClearVariableClick);
        this.btnBrowseVariable.Location = new Point(175, 34);
        this.btnBrowseVariable.Name = "btnBrowseVariable";
        this.btnBrowseVariable.Size = new Size(24, 23);
        this.btnBrowseVariable.TabIndex = 24;
        this.btnBrowseVariable.Text = "...";
        this.btnBrowseVariable.UseVisualStyleBackColor = true;
        this.btnBrowseVariable.Click += new EventHandler(this.BtnBrowseVariableClick);
        this.label8.Location = new Point(12, 18);
        this.label8.Name = "label8";
        this.label8.Size = new Size(110, 14);
        this.label8.TabIndex = 23;
        this.label8.Text = "Variable:";
        this.label2.Location = new Point(13, 45);
        this.label2.Name = "label2";
        this.label2.Size = new Size(53, 14);
        this.label2.TabIndex = 22;
        this.label2.Text = "KeyFlags";
        this.panelKeyboard.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        this.panelKeyboard.BorderStyle = BorderStyle.FixedSingle;
        this.panelKeyboard.Controls.Add(this.label2);
        this.panelKeyboard.Controls.Add(this.label1);
        this.panelKeyboard.Controls.Add(this.comboBoxKeyFlags);
        this.panelKeyboard.Controls.Add(this.comboBoxKeyCodes);
        this.panelKeyboard.Location = new Point(5, 45);
        this.panelKeyboard.Name = "panelKeyboard";
        this.panelKeyboard.Size = new Size(225, 80);
        this.panelKeyboard.TabIndex = 64;
        this.panelKeyboard.Visible = false;
        this.comboBoxKeyFlags.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxKeyFlags.FormattingEnabled = true;
        this.comboBoxKeyFlags.Location = new Point(83, 42);
        this.comboBoxKeyFlags.Name = "comboBoxKeyFlags";
        this.comboBoxKeyFlags.Size = new Size(95, 21);
        this.comboBoxKeyFlags.TabIndex = 1;
        this.comboBoxKeyFlags.SelectedIndexChanged += new EventHandler(this.ComboBoxKeyFlagsSelectedIndexChanged);
        this.comboBoxTags.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxTags.FormattingEnabled = true;
        this.comboBoxTags.Location = new Point(14, 37);
        this.comboBoxTags.Name = "comboBoxTags";
        this.comboBoxTags.Size = new Size(191, 21);
        this.comboBoxTags.TabIndex = 22;
        this.comboBoxTags.SelectedIndexChanged += new EventHandler(this.ComboBoxTagsSelectedIndexChanged);
        this.label6.Location = new Point(11, 18);
        this.label6.Name = "label6";
        this.label6.Size = new Size(34, 21);
        this.label6.TabIndex = 23;
        this.label6.Text = "Tag:";
        this.panelTags.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        this.panelTags.BorderStyle = BorderStyle.FixedSingle;
        this.panelTags.Controls.Add(this.comboBoxTags);
        this.panelTags.Controls.Add(this.label6);
        this.panelTags.Location = new Point(345, 7);
        this.panelTags.Name = "panelTags";
        this.panelTags.Size = new Size(225, 80);
        this.panelTags.TabIndex = 63;
        this.panelTags.Visible = false;
        this.labelCodePreview.Location = new Point(233, 207);
        this.labelCodePreview.Name = "labelCodePreview";
        this.labelCodePreview.Size = new Size(228, 14);
        this.labelCodePreview.TabIndex = 61;
        this.labelCodePreview.Text = "Preview:";
        this.label7.AutoSize = true;
        this.label7.Location = new Point(3, 207);
        this.label7.Name = "label7";
        this.label7.Size = new Size(124, 13);
        this.label7.TabIndex = 57;
        this.label7.Text = "Conditional Parameter(s):";
        this.listBoxMacros.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.listBoxMacros.FormattingEnabled = true;
        this.listBoxMacros.IntegralHeight = false;
        this.listBoxMacros.Location = new Point(236, 18);
        this.listBoxMacros.Name = "listBoxMacros";
        this.listBoxMacros.Size = new Size(360, 186);
        this.listBoxMacros.Sorted = true;
        this.listBoxMacros.TabIndex = 55;
        this.listBoxMacros.SelectedIndexChanged += new EventHandler(this.ListBoxMacrosSelectedIndexChanged);
        this.listBoxMacros.MouseDoubleClick += new MouseEventHandler(this.ListBoxMacrosMouseDoubleClick);
        this.label5.AutoSize = true;
        this.label5.Location = new Point(2, 2);
        this.label5.Name = "label5";
        this.label5.Size = new Size(43, 13);
        this.label5.TabIndex = 59;
        this.label5.Text = "Events:";
        this.label4.AutoSize = true;
        this.label4.Location = new Point(233, 2);
        this.label4.Name = "label4";
        this.label4.Size = new Size(45, 13);
        this.label4.TabIndex = 60;
        this.label4.Text = "Macros:";
        this.listBoxEvents.FormattingEnabled = true;
        this.listBoxEvents.IntegralHeight = false;
        this.listBoxEvents.Location = new Point(5, 18);
        this.listBoxEvents.Name = "listBoxEvents";
        this.listBoxEvents.Size = new Size(225, 186);
        this.listBoxEvents.Sorted = true;
        this.listBoxEvents.TabIndex = 54;
        this.listBoxEvents.SelectedIndexChanged += new EventHandler(this.ListBoxEventsSelectedIndexChanged);
        this.listBoxEvents.DoubleClick += new EventHandler(this.ListBoxEventsDoubleClick);
        this.listBoxEvents.MouseMove += new MouseEventHandler(this.ListBoxEventsMouseMove);
        this.labelNoParams.Location = new Point(3, 20);
        this.labelNoParams.Name = "labelNoParams";
        this.labelNoParams.Size = new Size(192, 33);
        this.labelNoParams.TabIndex = 21;
        this.labelNoParams.Text = "No conditional parameter available.";
        this.labelNoParams.TextAlign = ContentAlignment.MiddleCenter;
        this.panelNoParams.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        this.panelNoParams.BorderStyle = BorderStyle.FixedSingle;
        this.panelNoParams.Controls.Add(this.labelNoParams);
        this.panelNoParams.Location = new Point(5, 223);
        this.panelNoParams.Name = "panelNoParams";
        this.panelNoParams.Size = new Size(225, 80);
        this.panelNoParams.TabIndex = 58;
        this.panelPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.panelPreview.BorderStyle = BorderStyle.FixedSingle;
        this.panelPreview.Controls.Add(this.htmlPanelMacroPreview);
        this.panelPreview.Location = new Point(236, 223);
        this.panelPreview.Name = "panelPreview";
        this.panelPreview.Size = new Size(360, 80);
        this.panelPreview.TabIndex = 62;
        this.htmlPanelMacroPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.htmlPanelMacroPreview.AutoScroll = true;
        this.htmlPanelMacroPreview.AutoScrollMinSize = new Size(358, 0);
        this.htmlPanelMacroPreview.BackColor = SystemColors.Window;
        this.htmlPanelMacroPreview.Location = new Point(0, 0);
        this.htmlPanelMacroPreview.Name = "htmlPanelMacroPreview";
        this.htmlPanelMacroPreview.Size = new Size(358, 78);
        this.htmlPanelMacroPreview.TabIndex = 24;
        this.panelSwipeDirections.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        this.panelSwipeDirections.BorderStyle = BorderStyle.FixedSingle;
        this.panelSwipeDirections.Controls.Add(this.comboBoxSwipeDirections);
        this.panelSwipeDirections.Controls.Add(this.label9);
        this.panelSwipeDirections.Location = new Point(345, 178);
        this.panelSwipeDirections.Name = "panelSwipeDirections";
        this.panelSwipeDirections.Size = new Size(225, 80);
        this.panelSwipeDirections.TabIndex = 58;
        this.panelSwipeDirections.Visible = false;
        this.comboBoxSwipeDirections.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxSwipeDirections.FormattingEnabled = true;
        this.comboBoxSwipeDirections.Location = new Point(68, 25);
        this.comboBoxSwipeDirections.Name = "comboBoxSwipeDirections";
        this.comboBoxSwipeDirections.Size = new Size(131, 21);
        this.comboBoxSwipeDirections.TabIndex = 24;
        this.label9.Location = new Point(12, 28);
        this.label9.Name = "label9";
        this.label9.Size = new Size(110, 14);
        this.label9.TabIndex = 23;
        this.label9.Text = "Direction:";
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.panelSwipeDirections);
        this.Controls.Add(this.panelKeyboard);
        this.Controls.Add(this.panelVariables);
        this.Controls.Add(this.panelTags);
        this.Controls.Add(this.panelNoParams);
        this.Controls.Add(this.listBoxMacros);
        this.Controls.Add(this.listBoxEvents);
        this.Controls.Add(this.panelPreview);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.labelCodePreview);
        this.Controls.Add(this.label7);
        this.Name = nameof(UCStxAddEvent);
        this.Size = new Size(600, 305);
        this.panelVariables.ResumeLayout(false);
        this.panelVariables.PerformLayout();
        this.panelKeyboard.ResumeLayout(false);
        this.panelTags.ResumeLayout(false);
        this.panelNoParams.ResumeLayout(false);
        this.panelPreview.ResumeLayout(false);
        this.panelSwipeDirections.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Chooses which parameter panel ShowPanel makes visible; None shows the no-parameter panel.
    /// </summary>
    protected enum PanelType
    {
        None,
        Keyboard,
        Tags,
        Variables,
        SwipeDirection,
    }

    /// <summary>
    /// Names which key code list is loaded into comboBoxKeyCodes.
    /// </summary>
    protected enum KeyFlagType
    {
        Normal,
        Fn,
    }
}
