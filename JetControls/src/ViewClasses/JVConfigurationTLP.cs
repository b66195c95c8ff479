/*
 * Builds a configuration form in a table layout where each data row is a description label
 * followed by an editing control. Group header rows indent the rows that come after them. AddRow
 * and StartGroupRow append controls in insertion order and add one RowStyle per row, whose height
 * grows with the number of text lines. EndGroupRow closes one indentation level, so it should be
 * paired with StartGroupRow like brackets. ReturnRows and RemoveRow both depend on that control
 * order to find each row's value or controls, and every cell is painted with a dotted gray border.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DevExpress.XtraVerticalGrid.Events;
using Solnolia.Common.Contracts.RegistryUtils;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Controls.ViewClasses
{
    /// <summary>
    /// Column count and widths come only from the styles passed to the constructor, while group
    /// headers span two columns and RemoveRow counts two controls per row.
    /// </summary>
    public class JVConfigurationTLP : TableLayoutPanel
    {
        #region Attributes
        /// <summary>
        /// Solid pen in the window color, drawn beneath the dotted border in OnCellPaint.
        /// </summary>
        private static readonly Pen BackgroundColor = new Pen(SystemColors.Window);
        private static readonly Padding JVMargin = new Padding(1);
        private static readonly Padding JVNullMargin = new Padding(0);
        private static readonly Padding GroupRowMargin = new Padding(1);
        /// <summary>
        /// Pixel height of one text line: 15 scaled by the DPI factor and rounded to nearest, e.g.
        /// a factor of 1.25 gives 15*1.25+0.5 = 19.25, truncated to 19. JVExtendedTextBox also uses
        /// it for its button column width.
        /// </summary>
        public static readonly int RowHeigth = (int)((15 * RegistryUtils.Instance.AppliedDpiFactor()) + 0.5);
        private static readonly FontFamily TextFontType = new FontFamily("Arial");
        private static readonly FontStyle TextFontStyle = FontStyle.Regular;
        private static readonly float TextFontSize = 8.25f;
        private static readonly GraphicsUnit TextFontGraficsUnit = GraphicsUnit.Point;
        /// <summary>
        /// Shared by every panel; the static constructor builds it from the fields above, whose
        /// initializers run before the constructor body.
        /// </summary>
        private static Font TextFont = null;

        /// <summary>
        /// One pen shared by all instances; the static constructor makes it dotted, so changing it
        /// affects every panel.
        /// </summary>
        private static Pen JVCellBorderColor = new Pen(Color.Gray);
        private static readonly DashStyle JVCellBorderStyle = DashStyle.Dot;

        private int m_VisibleRows = -1;
        private ToolTip m_ToolTip;
        /// <summary>
        /// Current group nesting depth: StartGroupRow increments it, EndGroupRow decrements it.
        /// </summary>
        private int m_GroupShift = 0;
        /// <summary>
        /// Indentation prefix, two spaces per open group, prepended to header and description
        /// texts.
        /// </summary>
        private string m_strGroupShift = string.Empty;
        #endregion

        #region ctors

        static JVConfigurationTLP()
        {
            // Font and dash style are set once per process, before any instance paints or adds
            // rows.
            TextFont = new Font(TextFontType, TextFontSize, TextFontStyle, TextFontGraficsUnit);
            JVCellBorderColor.DashStyle = JVCellBorderStyle;
        }

        public JVConfigurationTLP(Size size, ColumnStyle[] columnStyleList)
        {
            this.Padding = System.Windows.Forms.Padding.Empty;
            this.Margin = System.Windows.Forms.Padding.Empty;
            // With AddRows, controls added past the declared rows extend the grid instead of
            // raising an error.
            GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddRows;
            CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.None;

            // A null or empty list leaves the columns unconfigured here.
            if (columnStyleList != null)
            {
                if (columnStyleList.Length > 0)
                {
                    this.ColumnCount = columnStyleList.Length;
                    foreach (ColumnStyle style in columnStyleList)
                    {
                        this.ColumnStyles.Add(style);
                    }
                }
            }

            // The panel is one pixel smaller than requested in both directions; the visible row
            // count rounds up so a partly shown row counts, e.g. height 100 with RowHeigth 15
            // gives 99/15 = 6.6, so 7.
            this.Size = new Size(size.Width - 1, size.Height - 1);
            float rvTemp = ((float)this.Size.Height / (float)JVConfigurationTLP.RowHeigth);
            this.m_VisibleRows = (int)Math.Ceiling(rvTemp);
            // Starts at one; each AddRow and StartGroupRow adds one and RemoveRow takes one away.
            this.RowCount = 1;

            this.m_ToolTip = new ToolTip();
        }
        #endregion

        #region methods

        public void RemoveRow(int rowIndex)
        {
            
            if (rowIndex < 0) { return; }
            // The row is ignored unless at least its first control exists. With only one control
            // left, only that control is removed.
            if (this.Controls.Count < ((rowIndex * 2)+1)) { return; }
            
            // Row i is taken to own controls 2i and 2i+1. After the first RemoveAt the second
            // control shifts down into the same index, so that index is removed twice, e.g. row 1
            // removes index 2 two times.
            this.Controls.RemoveAt(rowIndex * 2);
            if (this.Controls.Count > (rowIndex * 2)) { this.Controls.RemoveAt(rowIndex * 2); }

            RowCount--;
            
        }

        /// <summary>
        /// Reads column 1 top to bottom and returns the parallel name and value arrays. The count
        /// returned matches both arrays.
        /// </summary>
        public int ReturnRows(out string[] names, out object[] values)
        {
            names = null;
            values = null;
            // nrCount only presizes the lists; the counts returned come from the controls actually
            // read.
            int nrCount = this.RowCount + 1; //+1 because the first row is a header

            if (nrCount == 0)
            {
                return 0;
            }
            List<string> tmpNameList = new List<string>(nrCount);
            List<object> tmpDataList = new List<object>(nrCount);

            // Running column position in the current row; a control whose span wraps it back to 0
            // completes the row.
            int column = 0;
            foreach (Control ctrl in Controls)
            {
                // The rows fill in the order their controls were added, and the control that ends a
                // row covers column 1 (a spanned group header too). GetControlFromPosition finds
                // under Mono only controls placed at a position.
                column = (column + GetColumnSpan(ctrl)) % ColumnCount;
                // With two columns a description (span 1) moves the column to 1 and is skipped,
                // and its value control moves it to 0 and is read. A spanned group header goes 0+2
                // -> 0, is read, and is then dropped below by its span.
                if (column != 0) { continue; }

                // Exact type match: subclasses of CheckBox or JVExtendedTextBox fall through to
                // the Text branch.
                if (ctrl.GetType().Equals(typeof(CheckBox)) == true)
                {
                    tmpDataList.Add(((CheckBox)ctrl).Checked);
                }
                else if (ctrl.GetType().Equals(typeof(JVExtendedTextBox)) == true)
                {
                    // Reports the button-produced data, which falls back to the box's default
                    // data, not the typed text.
                    tmpDataList.Add(((JVExtendedTextBox)ctrl).OnButtonClickedData);
                }
                else
                {
                    if (this.GetColumnSpan(ctrl) > 1)
                    {
                        continue; // This is a help information line without content and 2 column span
                    }

                    bool boolHelper; //if a Tag of type bool is available ...
                    // StartGroupRow gives its labels a Tag of true, so a group description that
                    // closes a header row is skipped here and not reported as a value.
                    if (((ctrl.Tag != null) && (JVConvert.TryConvertTo<bool>(ctrl.Tag, out boolHelper))) && (boolHelper == true))
                    {
                        continue;// ... it is a helptext without user value -> dublicate and no own information
                    }

                    tmpDataList.Add(ctrl.Text);
                }
                // Name and value are added together only after every skip, which keeps both arrays
                // the same length. The name is the value control's Name, not the description text.
                tmpNameList.Add(ctrl.Name);
            }
            names = tmpNameList.ToArray();
            values = tmpDataList.ToArray();

            return tmpNameList.Count;
        }

        /// <summary>
        /// Appends a bold header row, optionally with a description label in the second column,
        /// then opens one nesting level and returns the new depth.
        /// </summary>
        public int StartGroupRow(string label, string toolTipDescr, string description = null)
        {
            RowStyle rStyle = new RowStyle(SizeType.Absolute, JVConfigurationTLP.RowHeigth);

            // Text is indented by the current prefix but Name keeps the raw label; Tag = true
            // marks the label as holding no value.
            Label newProHeader = new Label()
            {
                Text = m_strGroupShift + label,
                Name = label,
                BorderStyle = BorderStyle.None,
                BackColor = System.Drawing.Color.Transparent,
                Margin = GroupRowMargin,
                Padding = System.Windows.Forms.Padding.Empty,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font(JVConfigurationTLP.TextFont, FontStyle.Bold),
                Dock = DockStyle.Fill,
                Tag = true
            };

            Label newProDescr = null;

            if (description != null)
            {
                newProDescr = new Label()
                {
                    Text = description,
                    Name = description,
                    BorderStyle = BorderStyle.None,
                    BackColor = System.Drawing.Color.Transparent,
                    Margin = GroupRowMargin,
                    Padding = System.Windows.Forms.Padding.Empty,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Font = new Font(JVConfigurationTLP.TextFont, FontStyle.Bold),
                    Dock = DockStyle.Fill,
                    Tag = true
                };
            }
            // Splitting on both newline characters and dropping empty entries counts non-empty
            // lines, e.g. "A\r\nB" gives 2 and a height of 2*RowHeigth. The condition below holds
            // only for more than one line, and the description's lines are not counted.
            string[] lines = newProHeader.Text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            int countLines = lines.Length;
            if (countLines > 0)
            {
                if (rStyle.Height < (rStyle.Height * countLines))
                {
                    rStyle.Height = (rStyle.Height * countLines);
                }
            }
            this.RowStyles.Add(rStyle);
            this.Controls.Add(newProHeader);
            // Without a description the header spans both columns, so the row is still filled by
            // one control.
            if (newProDescr == null)
            {
                this.SetColumnSpan(newProHeader, 2);
            }
            else
            {
                this.Controls.Add(newProDescr);
            }
            RowCount++;

            if (!string.IsNullOrEmpty(toolTipDescr))
            {
                m_ToolTip.SetToolTip(newProHeader, toolTipDescr);
            }
            
            // The level rises after the header is added, so the header itself carries only its
            // parent's indentation.
            m_GroupShift++;
            m_strGroupShift += "  ";

            return m_GroupShift;
        }

        /// <summary>
        /// Closes one nesting level and returns the new depth. Extra calls push the depth below
        /// zero while the prefix stays empty; AddRow then adds no indent, and later StartGroupRow
        /// calls count up from the negative value.
        /// </summary>
        public int EndGroupRow()
        {
            m_GroupShift--;
            
            if (string.IsNullOrEmpty(m_strGroupShift)==false)
            {
                // Drops the last two spaces, matching the two added by each StartGroupRow.
                m_strGroupShift = m_strGroupShift.Substring(0, m_strGroupShift.Length - 2);
            }
            
            return m_GroupShift;
        }

        /// <summary>
        /// Appends a description label and the given control as one row. The control's exact
        /// runtime type must match type, so subclasses are rejected. Returns -1 on null, a mismatch
        /// or an unknown type; otherwise returns RowCount after the row is added.
        /// </summary>
        public int AddRow<ControlType>(SupportedRowControls type, ControlType control, string label, string toolTipDescr)
        {
            Control newControl = null;
            if (control == null) { return -1; }

            // One RowStyle is handed to the control's initializer and then to InitDescription, and
            // each may multiply its height by a line count.
            RowStyle rStyle = new RowStyle(SizeType.Absolute, JVConfigurationTLP.RowHeigth);
            Label newDescription;

            switch (type)
            {
                case SupportedRowControls.LabelRow:
                    if (control.GetType().Equals(typeof(Label)) == false)
                    {
                        return -1;
                    }
                    Label labelCtrl = (Label)((object)control);
                    InitLabel(labelCtrl, rStyle);
                    newControl = labelCtrl;
                    break;
                case SupportedRowControls.TextBoxRow:
                    if (control.GetType().Equals(typeof(TextBox)) == false)
                    {
                        return -1;
                    }
                    TextBox textBoxCtrl = (TextBox)((object)control);
                    InitTextBox(textBoxCtrl, rStyle);
                    newControl = textBoxCtrl;
                    break;
                case SupportedRowControls.CheckBoxRow:
                    if (control.GetType().Equals(typeof(CheckBox)) == false)
                    {
                        return -1;
                    }
                    CheckBox checkBoxCtrl = (CheckBox)((object)control);
                    InitCheckBox(checkBoxCtrl, rStyle);
                    newControl = checkBoxCtrl;
                    break;
                case SupportedRowControls.ComboBoxRow:
                    if (control.GetType().Equals(typeof(ComboBox)) == false)
                    {
                        return -1;
                    }
                    ComboBox comboBoxCtrl = (ComboBox)((object)control);
                    InitComboBox(comboBoxCtrl, rStyle);
                    newControl = comboBoxCtrl;
                    break;
                case SupportedRowControls.ExtendedTextBox:
                    if (control.GetType().Equals(typeof(JVExtendedTextBox)) == false)
                    {
                        return -1;
                    }
                    JVExtendedTextBox jvTextBoxCtrl = (JVExtendedTextBox)((object)control);
                    InitExtendedTextBox(jvTextBoxCtrl, rStyle);
                    newControl = jvTextBoxCtrl;
                    break;

                case SupportedRowControls.JVComboBox:
                    if (control.GetType().Equals(typeof(JVComboBox)) == false)
                    {
                        return -1;
                    }
                    JVComboBox jvComboBoxCtrl = (JVComboBox)((object)control);
                    InitJVComboBox(jvComboBoxCtrl, rStyle);
                    newControl = jvComboBoxCtrl;
                    break;
                default:
                    return -1;
            }
            // Runs after the control's initializer, so it multiplies the height that step left: a
            // two-line Label value with a two-line description gives 4*RowHeigth. A
            // JVExtendedTextBox was sized before this step.
            newDescription = InitDescription(label, rStyle);
            if (newDescription == null)
            {
                return -1;
            }

            // Only a positive depth indents; the description text is then the prefix followed by
            // the label.
            if( m_GroupShift > 0)
            {
                newDescription.Text = m_strGroupShift + newDescription.Text;
            }
            this.RowStyles.Add(rStyle);
            // Both controls get the shared static font, replacing any font the caller set.
            newDescription.Font = TextFont;
            newControl.Font = TextFont;

            // Description before control: RemoveRow and ReturnRows both depend on this order.
            this.Controls.Add(newDescription);
            this.Controls.Add(newControl);
            RowCount++;
            
            newDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            newControl.Dock = System.Windows.Forms.DockStyle.Fill;

            // The same tooltip text goes on both controls of the row, so hovering either one shows
            // it.
            if (!string.IsNullOrEmpty(toolTipDescr))
            {
                m_ToolTip.SetToolTip(newDescription, toolTipDescr);
                m_ToolTip.SetToolTip(newControl, toolTipDescr);
            }

            return RowCount;
        }
        #endregion

        #region Overrides
        protected override void OnCellPaint(TableLayoutCellPaintEventArgs e)
        {
            base.OnCellPaint(e);
            // The solid window-colored line lies under the dotted gray one, so the gaps between
            // dots show the window color.
            e.Graphics.DrawRectangle(BackgroundColor, e.CellBounds);
            e.Graphics.DrawRectangle(JVCellBorderColor, e.CellBounds);
        }
        #endregion

        #region InternalMethods
        /// <summary>
        /// Builds the row's description label and scales the shared row height by its number of
        /// non-empty lines.
        /// </summary>
        private Label InitDescription(string descr, RowStyle rowStyle)
        {
            Label newDescription = new Label();
            newDescription.Margin = JVConfigurationTLP.JVMargin;
            newDescription.Padding = System.Windows.Forms.Padding.Empty;
            newDescription.BackColor = System.Drawing.Color.Transparent;
            newDescription.BorderStyle = BorderStyle.None;
            newDescription.Text = descr;
            string[] lines = newDescription.Text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            int countLines = lines.Length;
            if (countLines > 0)
            {
                if (rowStyle.Height < (rowStyle.Height * countLines))
                {
                    rowStyle.Height = (rowStyle.Height * countLines);
                }
            }
            return newDescription;
        }

        private void InitLabel(Label newControl, RowStyle rowStyle)
        {
            newControl.BorderStyle = BorderStyle.None;
            newControl.BackColor = System.Drawing.Color.Transparent;
            newControl.Margin = JVConfigurationTLP.JVMargin;
            newControl.Padding = System.Windows.Forms.Padding.Empty;

            // Reads the caller's existing Text, so a label's text must be set before AddRow for
            // the row to be sized by it.
            string[] lines = newControl.Text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            int countLines = lines.Length;
            if (countLines > 0)
            {
                if (rowStyle.Height < (rowStyle.Height * countLines))
                {
                    rowStyle.Height = (rowStyle.Height * countLines);
                }
            }
        }

        private void InitTextBox(TextBox newControl, RowStyle rowStyle)
        {
            newControl.TextAlign = HorizontalAlignment.Center;
            newControl.BorderStyle = BorderStyle.None;
            newControl.BackColor = System.Drawing.SystemColors.Window;
            newControl.Margin = JVConfigurationTLP.JVMargin;
            newControl.Padding = System.Windows.Forms.Padding.Empty;
            
            // Multiline lets the box be docked to a row taller than one text line.
            newControl.Multiline = true;
            newControl.WordWrap = true;
            // Lines counts empty lines too, unlike the Split used for labels, so "a\r\n\r\nb"
            // gives 3 times the row height.
            var lines = newControl.Lines;
            var countLines = lines.Length;
            if (countLines > 0)
            {
                if (rowStyle.Height < (rowStyle.Height * countLines))
                {
                    rowStyle.Height = (rowStyle.Height * countLines);
                }
            }
        }

        /// <summary>
        /// Leaves the row height alone; check box and combo box rows grow only through a multi-line
        /// description.
        /// </summary>
        private void InitCheckBox(CheckBox newControl, RowStyle rowStyle)
        {
            newControl.CheckAlign = ContentAlignment.MiddleCenter;
            newControl.BackColor = System.Drawing.Color.Transparent;
            newControl.Margin = JVConfigurationTLP.JVMargin;
            newControl.Padding = System.Windows.Forms.Padding.Empty;
        }

        private void InitComboBox(ComboBox newControl, RowStyle rowStyle)
        {
            
            newControl.BackColor = System.Drawing.SystemColors.Window;
            newControl.Margin = JVConfigurationTLP.JVMargin;
            newControl.Padding = System.Windows.Forms.Padding.Empty;

        }

        private void InitExtendedTextBox(JVExtendedTextBox newControl, RowStyle rowStyle)
        {
            // Receives the height as scaled so far, before InitDescription; the margin below
            // leaves right and bottom at zero, unlike JVMargin.
            newControl.SetRowHeigth((int)rowStyle.Height);
            newControl.BorderStyle = BorderStyle.None;
            newControl.Margin = new Padding(1, 1, 0, 0);
            newControl.BackColor = System.Drawing.Color.Transparent;
            newControl.Padding = System.Windows.Forms.Padding.Empty;
        }

        private void InitJVComboBox(JVComboBox newControl, RowStyle rowStyle)
        {
            newControl.BorderStyle = BorderStyle.None;
            newControl.Margin = JVConfigurationTLP.JVMargin;
            newControl.Padding = System.Windows.Forms.Padding.Empty;
            newControl.BackColor = Color.Transparent;
        }

        #endregion
    }
}
