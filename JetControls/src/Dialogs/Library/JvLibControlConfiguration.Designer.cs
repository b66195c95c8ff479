namespace Solnolia.Controls.Dialogs.Library
{
    using System;
    using System.Windows.Forms;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;

    public partial class JvLibControlConfiguration
    {
        ///<summary>
        /// Required designer variable.
        ///</summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textBoxCompany;
        private System.Windows.Forms.TextBox textBoxAuthor;
        private System.Windows.Forms.TextBox textBoxControlDescription;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxUserType;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxComponentName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblLabelName;
        private System.Windows.Forms.Label lblLabelType;
        private System.Windows.Forms.PictureBox pictureBoxControl;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBoxDefaultKW;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panelNav;
        private System.Windows.Forms.Label labelNav;
        private System.Windows.Forms.Button buttonNavBack;
        private System.Windows.Forms.Button buttonNavForward;
        private System.Windows.Forms.TextBox textBoxUserKW;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private Panel ComboBoxTreePanel;
        private Label lblLibrary;
        private const string StrXmlControlName = "ObjectName";
        private const string StrXmlControlClass = "Class";
        private const string StrXmlControlType = "Name";
        private const string StrXmlToLevelId = "TopLevelID";

        private static readonly char[] CArrDelim = new char[]
        {
            '\u0009',   // HORIZONTAL TABULATION
            '\u000A',   // LINE FEED
            '\u000B',   // VERTICAL TABULATION
            '\u000C',   // FORM FEED
            '\u000D',   // CARRIAGE RETURN
            '\u2000',   // EN QUAD
            '\u2001',   // EM QUAD
            '\u00A0',   // NO-BREAK SPACE
            '\u2002',   // EN SPACE
            '\u2003',   // EM SPACE
            '\u2004',   // THREE-PER-EM SPACE
            '\u2005',   // FOUR-PER-EM SPACE
            '\u2006',   // SIX-PER-EM SPACE
            '\u2007',   // FIGURE SPACE
            '\u2008',   // PUNCTUATION SPACE
            '\u2009',   // THIN SPACE
            '\u200A',   // HAIR SPACE
            '\u200B',   // ZERO WIDTH SPACE
            '\u3000',   // IDEOGRAPHIC SPACE
            '\uFEFF',   // ZERO WIDTH NO-BREAK SPACE
        };

        private static global::System.Drawing.Image ScaleToFixedSize(global::System.Drawing.Image image, int nMaxHeight, int nMaxWidth)
        {
            if (nMaxHeight < 1 || nMaxWidth < 1)
            {
                global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "ScaleToFixedSize() => invalid paramter");
                return image;
            }

            if (image.Height <= nMaxHeight && image.Width <= nMaxWidth)
            {
                return image;
            }

            int originalWidth  = image.Width;
            int originalHeight = image.Height;

            int startX = 0;
            int startY = 0;
            var widthRatio = (float)nMaxWidth / (float)originalWidth;
            var heightRatio = (float)nMaxHeight / (float)originalHeight;
            float scaleRatio;
            if (heightRatio < widthRatio)
            {
                scaleRatio = heightRatio;
                startX = (int)((nMaxWidth - (originalWidth * scaleRatio)) / 2);
            }
            else
            {
                scaleRatio = widthRatio;
                startY = (int)((nMaxHeight - (originalHeight * scaleRatio)) / 2);
            }

            var newWidth = (int)(originalWidth * scaleRatio);
            if (newWidth == 0)
            {
                newWidth = 1;
            }

            var newHeight = (int)(originalHeight * scaleRatio);
            if (newHeight == 0)
            {
                newHeight = 1;
            }

            // create an empty Bitmap image
            var bitmap = new global::System.Drawing.Bitmap(nMaxWidth, nMaxHeight, global::System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            //set resolution
            bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            // turn our Bitmap into a canvas for URDrawing
            var g = global::System.Drawing.Graphics.FromImage(bitmap);

            // Clear the canvas
            g.Clear(global::System.Drawing.Color.WhiteSmoke);

            g.InterpolationMode = global::System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            
            // draw the stretched Image onto the Bitmap
            g.DrawImage(image, new global::System.Drawing.Rectangle(startX, startY, newWidth, newHeight), new global::System.Drawing.Rectangle(0, 0, originalWidth, originalHeight), global::System.Drawing.GraphicsUnit.Pixel);

            //clean up
            g.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Cleans up all multi-line text and returns a "joined" string where all lines are seperated with Environment.NewLine.
        /// <para>
        /// Removes from all lines:</para>
        /// <para> * leading and trailing white space characters,</para>
        /// <para> * \t, \x0B, \f, \v characters,</para>
        /// <para> * empty lines</para>
        /// </summary>
        /// <param name="input">multi-line string</param>
        /// <returns>string where all lines are seperated with Environment.NewLine</returns>
        private static string TrimMultiLineTextToString(string input)
        {
            if (input == null)
            {
                return string.Empty;
            }

            string result = input.Trim();
            string[] lines = result.Split(CArrDelim, StringSplitOptions.RemoveEmptyEntries);

            int count = lines.Length;
            if (count < 1)
            {
                return string.Empty;
            }
            if (count == 1)
            {
                return lines[0];
            }

            var sb = new System.Text.StringBuilder(count * 10);

            for (int i = 0; i < count; i++)
            {
                sb.AppendLine(lines[i]);
            }

            result = sb.ToString();

            return result;
        }

        /// <summary>
        /// Creates a suitable Name and a UserType for a JVS- or JVC-Object
        /// </summary>
        /// <param name="control">library JVLibControl</param>
        /// <param name="name">the name, when parameter names has a value</param>
        /// <param name="controlType">the controlType (ObjectType)</param>
        /// <returns>true when suitable name and controlType (OjectType) is found, else false</returns>
        private static bool CreateDefaultNameAndUserType(JVLibControl control, out string name, out string controlType)
        {
            controlType = string.Empty;
            name        = string.Empty;
            
            if (control == null)
            {
                return false;
            }

            var xmlDoc = new System.Xml.XmlDocument();

            try
            {
                xmlDoc.LoadXml(control.ControlData.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if (xmlDoc.DocumentElement == null || xmlDoc.DocumentElement.Name != "JVS-Control")
                {
                    global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "Invalid xml-Document. Execution aborted.");
                    return false;
                }

                int nID;
                if (int.TryParse(xmlDoc.DocumentElement.GetAttribute(StrXmlToLevelId), out nID))
                {
                    var topLevelObjectElement = (System.Xml.XmlElement)xmlDoc.DocumentElement.SelectSingleNode("Objects/Object[@JVS-ID=" + nID + "]");
                    if (topLevelObjectElement == null)
                    {
                        global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "JVLoadLibobject(nID=" + nID + "): Cannot find TopLevel object!");
                        return false;
                    }

                    var propertySheetElement = (System.Xml.XmlElement)topLevelObjectElement.SelectSingleNode("PropertySheet");

                    name = topLevelObjectElement.GetAttribute(StrXmlControlName);
                    if (propertySheetElement != null)
                    {
                        controlType = propertySheetElement.GetAttribute(StrXmlControlType);
                    }
                    else
                    {
                        controlType = topLevelObjectElement.GetAttribute(StrXmlControlClass);
                        if (controlType.Length > 1)
                        {
                            controlType = controlType.Substring(1);
                        }
                    }

                    if (string.IsNullOrEmpty(name))
                    {
                        name = global::Solnolia.Controls.Properties.Resources.LibConfiguration_DefaultComponentTypeName;
                    }
                    if (string.IsNullOrEmpty(controlType))
                    {
                        controlType = global::Solnolia.Controls.Properties.Resources.LibConfiguration_DefaultComponentType;
                    }
                }
                else
                {
                    global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "JVLoadLibControl(nID=" + nID + "): Cannot find TopLevel object!");
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "Cannot create Name or ObjectType" + Environment.NewLine + e);
                return false;
            }
        }

        /// <summary>
        /// Saves the default Name and UserType property inside the ControlData (xml) structure.
        /// <para>Reason: The name and userType are defined in the xml structure and contains the correct and default Name and controlType (UserType)</para>
        /// </summary>
        private static bool SaveDefaultNameAndUserType(JVLibControl control, string name, string userType)
        {
            if (control == null)
            {
                return true;
            }
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(userType) || control.ControlData == null)
            {
                global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "SaveDefaultNameAndUserType: One or more parameters are null or empty");
                return false;
            }

            var xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(control.ControlData);

            try
            {
                if (xmlDoc.DocumentElement == null || xmlDoc.DocumentElement.Name != "JVS-Control")
                {
                    global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "SaveDefaultNameAndUserType: Invalid xml-Document. Saving aborted.");
                    return false;
                }

                int nID;
                if (int.TryParse(xmlDoc.DocumentElement.GetAttribute(StrXmlToLevelId), out nID))
                {
                    var topLevelObjectElement = xmlDoc.DocumentElement.SelectSingleNode("Objects/Object[@JVS-ID=" + nID + "]") as System.Xml.XmlElement;
                    if (topLevelObjectElement == null)
                    {
                        global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "JVLoadLibControl(nID=" + nID + "): Cannot find TopLevel Object!");
                        return false;
                    }

                    // save name
                    topLevelObjectElement.SetAttribute(StrXmlControlName, name);

                    var sb = new System.Text.StringBuilder();
                    using (var sw = new System.IO.StringWriter(sb))
                    {
                        xmlDoc.Save(sw);
                        sw.Flush();
                        sw.Close();
                    }
                    
                    //update ControlData
                    control.ControlData = sb.ToString();

                    return true;
                }

                global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "JVLoadLibControl(nID=" + nID + "): Cannot find TopLevel Object!");
                return false;
            }
            catch (Exception e)
            {
                global::Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(global::Solnolia.Common.Contracts.Enum.JVTraceEventType.Fault, 1, "Cannot create Name or ObjectType" + Environment.NewLine + e);
                return false;
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxCompany = new System.Windows.Forms.TextBox();
            this.textBoxAuthor = new System.Windows.Forms.TextBox();
            this.textBoxControlDescription = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxUserType = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxComponentName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblLabelName = new System.Windows.Forms.Label();
            this.lblLabelType = new System.Windows.Forms.Label();
            this.pictureBoxControl = new System.Windows.Forms.PictureBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxDefaultKW = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxUserKW = new System.Windows.Forms.TextBox();
            this.panelNav = new System.Windows.Forms.Panel();
            this.labelNav = new System.Windows.Forms.Label();
            this.buttonNavBack = new System.Windows.Forms.Button();
            this.buttonNavForward = new System.Windows.Forms.Button();
            this.ComboBoxTreePanel = new System.Windows.Forms.Panel();
            this.lblLibrary = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxControl)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panelNav.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxCompany
            // 
            this.textBoxCompany.AllowDrop = true;
            this.textBoxCompany.Location = new System.Drawing.Point(84, 118);
            this.textBoxCompany.Name = "textBoxCompany";
            this.textBoxCompany.Size = new System.Drawing.Size(302, 20);
            this.textBoxCompany.TabIndex = 7;
            this.textBoxCompany.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            // 
            // textBoxAuthor
            // 
            this.textBoxAuthor.AllowDrop = true;
            this.textBoxAuthor.Location = new System.Drawing.Point(84, 92);
            this.textBoxAuthor.Name = "textBoxAuthor";
            this.textBoxAuthor.Size = new System.Drawing.Size(302, 20);
            this.textBoxAuthor.TabIndex = 5;
            this.textBoxAuthor.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            // 
            // textBoxControlDescription
            // 
            this.textBoxControlDescription.AcceptsReturn = true;
            this.textBoxControlDescription.Location = new System.Drawing.Point(84, 144);
            this.textBoxControlDescription.Multiline = true;
            this.textBoxControlDescription.Name = "textBoxControlDescription";
            this.textBoxControlDescription.Size = new System.Drawing.Size(302, 94);
            this.textBoxControlDescription.TabIndex = 9;
            this.textBoxControlDescription.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(11, 121);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(54, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "C&ompany:";
            // 
            // textBoxUserType
            // 
            this.textBoxUserType.AllowDrop = true;
            this.textBoxUserType.Location = new System.Drawing.Point(84, 66);
            this.textBoxUserType.Name = "textBoxUserType";
            this.textBoxUserType.Size = new System.Drawing.Size(302, 20);
            this.textBoxUserType.TabIndex = 3;
            this.textBoxUserType.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 95);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "&Author:";
            // 
            // textBoxComponentName
            // 
            this.textBoxComponentName.AllowDrop = true;
            this.textBoxComponentName.Location = new System.Drawing.Point(84, 12);
            this.textBoxComponentName.Name = "textBoxComponentName";
            this.textBoxComponentName.Size = new System.Drawing.Size(302, 20);
            this.textBoxComponentName.TabIndex = 1;
            this.textBoxComponentName.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 147);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "&Description:";
            // 
            // lblLabelName
            // 
            this.lblLabelName.AutoSize = true;
            this.lblLabelName.Location = new System.Drawing.Point(11, 15);
            this.lblLabelName.Name = "lblLabelName";
            this.lblLabelName.Size = new System.Drawing.Size(38, 13);
            this.lblLabelName.TabIndex = 0;
            this.lblLabelName.Text = "&Name:";
            // 
            // lblLabelType
            // 
            this.lblLabelType.AutoSize = true;
            this.lblLabelType.Location = new System.Drawing.Point(11, 69);
            this.lblLabelType.Name = "lblLabelType";
            this.lblLabelType.Size = new System.Drawing.Size(34, 13);
            this.lblLabelType.TabIndex = 2;
            this.lblLabelType.Text = "&Type:";
            // 
            // pictureBoxControl
            // 
            this.pictureBoxControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxControl.Location = new System.Drawing.Point(3, 16);
            this.pictureBoxControl.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBoxControl.MinimumSize = new System.Drawing.Size(120, 0);
            this.pictureBoxControl.Name = "pictureBoxControl";
            this.pictureBoxControl.Size = new System.Drawing.Size(181, 207);
            this.pictureBoxControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxControl.TabIndex = 24;
            this.pictureBoxControl.TabStop = false;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(429, 481);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 25);
            this.buttonOK.TabIndex = 11;
            this.buttonOK.Text = "&Save";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(510, 481);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.TabIndex = 12;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(277, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Default User Keywords:";
            // 
            // listBoxDefaultKW
            // 
            this.listBoxDefaultKW.BackColor = System.Drawing.SystemColors.Control;
            this.listBoxDefaultKW.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxDefaultKW.FormattingEnabled = true;
            this.listBoxDefaultKW.HorizontalScrollbar = true;
            this.listBoxDefaultKW.Location = new System.Drawing.Point(3, 23);
            this.listBoxDefaultKW.Name = "listBoxDefaultKW";
            this.listBoxDefaultKW.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.listBoxDefaultKW.Size = new System.Drawing.Size(277, 179);
            this.listBoxDefaultKW.Sorted = true;
            this.listBoxDefaultKW.TabIndex = 1;
            this.listBoxDefaultKW.TabStop = false;
            this.listBoxDefaultKW.UseTabStops = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.pictureBoxControl);
            this.groupBox1.Location = new System.Drawing.Point(404, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(187, 226);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Preview";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(12, 251);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(579, 211);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.listBoxDefaultKW, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(283, 205);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Controls.Add(this.label8, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.textBoxUserKW, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(292, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(284, 205);
            this.tableLayoutPanel3.TabIndex = 3;
            // 
            // label8
            // 
            this.label8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label8.Location = new System.Drawing.Point(3, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(278, 20);
            this.label8.TabIndex = 0;
            this.label8.Text = "&User Defined User Keywords:";
            // 
            // textBoxUserKW
            // 
            this.textBoxUserKW.AcceptsReturn = true;
            this.textBoxUserKW.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxUserKW.Location = new System.Drawing.Point(3, 23);
            this.textBoxUserKW.Multiline = true;
            this.textBoxUserKW.Name = "textBoxUserKW";
            this.textBoxUserKW.Size = new System.Drawing.Size(278, 179);
            this.textBoxUserKW.TabIndex = 1;
            // 
            // panelNav
            // 
            this.panelNav.Anchor = ((AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panelNav.Controls.Add(this.labelNav);
            this.panelNav.Controls.Add(this.buttonNavBack);
            this.panelNav.Controls.Add(this.buttonNavForward);
            this.panelNav.Location = new System.Drawing.Point(12, 470);
            this.panelNav.Name = "panelNav";
            this.panelNav.Size = new System.Drawing.Size(400, 46);
            this.panelNav.TabIndex = 14;
            this.panelNav.Visible = false;
            // 
            // labelNav
            // 
            this.labelNav.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelNav.Location = new System.Drawing.Point(84, 9);
            this.labelNav.Name = "labelNav";
            this.labelNav.Size = new System.Drawing.Size(229, 29);
            this.labelNav.TabIndex = 1;
            this.labelNav.Text = "20/352 Objects";
            this.labelNav.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonNavBack
            // 
            this.buttonNavBack.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.buttonNavBack.Location = new System.Drawing.Point(6, 11);
            this.buttonNavBack.Name = "buttonNavBack";
            this.buttonNavBack.Size = new System.Drawing.Size(75, 25);
            this.buttonNavBack.TabIndex = 0;
            this.buttonNavBack.Text = "<<<";
            this.buttonNavBack.UseVisualStyleBackColor = true;
            // 
            // buttonNavForward
            // 
            this.buttonNavForward.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right)));
            this.buttonNavForward.Location = new System.Drawing.Point(319, 11);
            this.buttonNavForward.Name = "buttonNavForward";
            this.buttonNavForward.Size = new System.Drawing.Size(75, 25);
            this.buttonNavForward.TabIndex = 2;
            this.buttonNavForward.Text = ">>>";
            this.buttonNavForward.UseVisualStyleBackColor = true;
            // 
            // ComboBoxTreePanel
            // 
            this.ComboBoxTreePanel.Location = new System.Drawing.Point(84, 39);
            this.ComboBoxTreePanel.Name = "ComboBoxTreePanel";
            this.ComboBoxTreePanel.Size = new System.Drawing.Size(302, 100);
            this.ComboBoxTreePanel.TabIndex = 2;
            this.ComboBoxTreePanel.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            // 
            // lblLibrary
            // 
            this.lblLibrary.AutoSize = true;
            this.lblLibrary.Location = new System.Drawing.Point(10, 44);
            this.lblLibrary.Name = "lblLibrary";
            this.lblLibrary.Size = new System.Drawing.Size(41, 13);
            this.lblLibrary.TabIndex = 15;
            this.lblLibrary.Text = "Library:";
            // 
            // JvLibControlConfiguration
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(603, 520);
            this.Controls.Add(this.lblLibrary);
            this.Controls.Add(this.panelNav);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxCompany);
            this.Controls.Add(this.textBoxAuthor);
            this.Controls.Add(this.textBoxControlDescription);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.textBoxUserType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxComponentName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblLabelName);
            this.Controls.Add(this.lblLabelType);
            this.Controls.Add(this.ComboBoxTreePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(566, 536);
            this.Name = "JvLibControlConfiguration";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Object Configuration";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxControl)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.panelNav.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
