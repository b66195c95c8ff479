/*
 * Shows a .NET dialog, chosen by a type name, inside a COM-created window, and remembers where
 * each dialog type was placed. A CreateAndShowDotNetDialog overload stores the name, and
 * optionally an item GUID, before handing over to the base loader. The overridden hooks then build
 * the matching user control and pass it the shared callback sink. They also size and place the
 * host form from the XML in Settings.Default.DialogSettings. When the form closes, a non-OK result
 * is reported to the sink as code 2, and the form's position and size are written back to the same
 * XML.
 */
using Solnolia.Common.COM;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Controls.GuiThread;
using Solnolia.JVDotNetApplications.Properties;
using System;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace Solnolia.JVDotNetApplications.Dialogs.Base
{
    [ComVisible(true)]
    [Guid("7A8B3AB2-49E2-4b92-9526-2CAD788E339E")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DlgLoader : ComWindowLoader, IDlgLoader
    {
        /// <summary>
        /// Selects the user control and forms the settings key "DlgPos_" + name; it is empty until
        /// a CreateAndShowDotNetDialog overload sets it.
        /// </summary>
        private string _dlgTypeName = string.Empty;
        /// <summary>
        /// Passed only to the SelectTag dialog's constructor; it stays Guid.Empty unless
        /// CreateAndShowDotNetDialogWithItemGuid sets it.
        /// </summary>
        private Guid _guidItem = Guid.Empty;
        /// <summary>
        /// Null when building the control threw; FormClosed checks this before reporting a close to
        /// the sink.
        /// </summary>
        private DlgUserControlBase _dlgControl;
        private IJVSCallbackSink _callbackSink;


        /// <summary>
        /// The sink is fetched first, and a missing one throws before the base is called. Any
        /// exception while building the control is only traced and leaves _dlgControl null. The
        /// finally block still calls the base with whatever dlgControl holds at that point.
        /// </summary>
        protected override void CreateAndInitUserDefinedControl(ref Control dlgControl)
        {
            _callbackSink = GuiThread.JVSCallbackSink;

            if (_callbackSink == null)
            {
                throw new ApplicationException("Cannot convert ComSink");
            }

            try
            {
                switch (_dlgTypeName)
                {
                    case "Baustelle":
                        _dlgControl = new DlgUCBaustelle();
                        break;
                    case "ISOFontStyle":
                        _dlgControl = new EventHandling.DlgISOFontStyle();
                        break;
                    case "SetProperties":
                        _dlgControl = new DlgProperties();
                        break;
                    case "SelectTag":
                        _dlgControl = new CommandParamSelection.DlgSelectTag(_guidItem);
                        break;
                    case "EditPolygonPoints":
                        _dlgControl = new DlgUCEditPolygonPoints();
                        break;
                    case "DlgExtendedInputAttributeValidationMap":
                        _dlgControl = new DlgExtendedInputAttributeValidationMap();
                        break;
                    // Unrecognised names still get a dialog: a placeholder control that is told
                    // the requested name.
                    default:
                        _dlgControl = new DlgUCUnknown();
                        ((DlgUCUnknown)_dlgControl).SetTypeString(_dlgTypeName);
                        break;
                }
                dlgControl = _dlgControl;
                // The control gets the sink after it has been handed out through dlgControl;
                // SetCallbackSink keeps only the first non-null sink it receives.
                _dlgControl.SetCallbackSink(_callbackSink);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                _dlgControl = null;
            }
            finally
            {
                base.CreateAndInitUserDefinedControl(ref dlgControl);
            }
        }

        /// <summary>
        /// The requested form type is ignored: the base is always asked for a borderless form,
        /// which is then made sizable here.
        /// </summary>
        protected override bool InitApplicationBaseForm(out IJVApplicationBaseForm form, string appText, ApplicationBaseFormTypes type)
        {
            if (!base.InitApplicationBaseForm(out form, appText, ApplicationBaseFormTypes.BorderNone))
            {
                return false;
            }

            form.GetWindowsForm().FormBorderStyle = FormBorderStyle.Sizable;
            form.GetWindowsForm().CancelButton = _dlgControl.CancelButton;
            form.GetWindowsForm().AcceptButton = _dlgControl.OKButton;
            _dlgControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _dlgControl.Dock = DockStyle.Fill;
            // Setting ClientSize and then reading Bounds turns a client size into an outer window
            // size. After both pairs, MinimumSize is the outer size for the control's own Size, so
            // the user can enlarge the window but not shrink it below that.
            form.GetWindowsForm().ClientSize = _dlgControl.MinimumSize;
            form.GetWindowsForm().MinimumSize = form.GetWindowsForm().Bounds.Size;
            form.GetWindowsForm().ClientSize = _dlgControl.Size;
            form.GetWindowsForm().MinimumSize = form.GetWindowsForm().Bounds.Size;

            form.GetWindowsForm().StartPosition = FormStartPosition.CenterScreen;
            Point ptPos = new Point(0, 0);
            Size szSize = new Size();
            // Saved placement is a list of Item elements with Name, x, y, cx and cy attributes, as
            // written by FormClosed. Any parse or conversion failure is swallowed and leaves the
            // defaults of (0,0) and an empty size.
            string xmlContent = Settings.Default.DialogSettings;
            if (xmlContent.Length > 0)
            {
                try
                {
                    XmlDocument d = new XmlDocument();
                    d.LoadXml(xmlContent);
                    string key = "DlgPos_" + _dlgTypeName;
                    if (d.DocumentElement != null)
                    {
                        XmlElement item = (XmlElement)d.DocumentElement.SelectSingleNode("Item[@Name='" + key + "']");
                        if (item != null)
                        {
                            ptPos.X = JVConvert.toInt(item.GetAttribute("x"));
                            ptPos.Y = JVConvert.toInt(item.GetAttribute("y"));
                            szSize.Width = JVConvert.toInt(item.GetAttribute("cx"));
                            szSize.Height = JVConvert.toInt(item.GetAttribute("cy"));
                        }
                    }
                }
                catch (Exception) { }
            }
            // A stored point of (0,0) counts as no position. Otherwise the form is centred when it
            // would start past the primary monitor's edge: on a 1920-wide screen with a saved
            // width of 600, x = 1400 exceeds 1320, so the form is centred.
            if (ptPos.IsEmpty || ptPos.X > (SystemInformation.PrimaryMonitorSize.Width - szSize.Width) || ptPos.Y > (SystemInformation.PrimaryMonitorSize.Height - szSize.Height))
            {
                form.GetWindowsForm().StartPosition = FormStartPosition.CenterScreen;
            }
            else
            {
                form.GetWindowsForm().StartPosition = FormStartPosition.Manual;
                form.GetWindowsForm().Location = ptPos;
            }
            // A saved size is applied even when the position falls back to centring; Windows Forms
            // keeps it no smaller than the MinimumSize set above.
            if (!szSize.IsEmpty)
            {
                form.GetWindowsForm().Width = szSize.Width;
                form.GetWindowsForm().Height = szSize.Height;
            }

            form.GetWindowsForm().Closed += new EventHandler(FormClosed);
            form.GetWindowsForm().Load += new EventHandler(FormLoad);
            return true;
        }

        /// <summary>
        /// The name is stored first because the overridden hooks read it when building and placing
        /// the dialog.
        /// </summary>
        public int CreateAndShowDotNetDialog(string dlgTypeName, IntPtr parentHwnd)
        {
            _dlgTypeName = dlgTypeName;
            return base.CreateAndShowDotNetDialog(parentHwnd);
        }
        public int CreateAndShowDotNetDialogWithComDataPtr(string dlgTypeName, IntPtr parentHwnd, IntPtr comDataPtr)
        {
            return CreateAndShowDotNetDialog(dlgTypeName, parentHwnd);
        }
        /// <summary>
        /// Stores the GUID for the SelectTag dialog, then follows the plain path.
        /// </summary>
        public int CreateAndShowDotNetDialogWithItemGuid(string dlgTypeName, IntPtr parentHwnd, Guid itemGuid)
        {
            _guidItem = itemGuid;
            return CreateAndShowDotNetDialog(dlgTypeName, parentHwnd);
        }

        /// <summary>
        /// Calls the sink's OnDlgLoaded when the host form raises Load; nothing happens when there
        /// is no sink.
        /// </summary>
        private void FormLoad(object sender, EventArgs e)
        {
            if (_callbackSink != null)
            {
                _callbackSink.OnDlgLoaded();
            }
        }

        private void FormClosed(object sender, EventArgs e)
        {
            // Any result other than OK, whether Cancel or the window's close box, is reported as
            // code 2. Nothing is sent when the control failed to build.
            if (_dlgControl != null && _callbackSink != null && ((Form)sender).DialogResult != DialogResult.OK)
            {
                //it can happen, that someone is using the close button
                _callbackSink.OnDlgClose(2 /*NO*/);
            }

            // Placement is saved only for a named dialog and for a sender whose type derives from
            // Form.
            if (_dlgTypeName.Length > 0 && sender != null && sender.GetType().IsSubclassOf(typeof(Form)))
            {
                string key = "DlgPos_" + _dlgTypeName;
                string xmlContent;
                XmlDocument d;
                XmlElement item;

                xmlContent = Settings.Default.DialogSettings;
                try
                {
                    d = new XmlDocument();
                    // With no saved settings, an empty DlgSettings root is used, so the first
                    // dialog that closes creates the document.
                    d.LoadXml((xmlContent.Length > 0) ? xmlContent : "<DlgSettings></DlgSettings>");
                    if (d.DocumentElement != null)
                    {
                        item = (XmlElement)d.DocumentElement.SelectSingleNode("Item[@Name='" + key + "']");
                        if (item == null)
                        {
                            item = d.CreateElement("Item");
                            item.SetAttribute("Name", key);
                            if (d.DocumentElement != null)
                            {
                                d.DocumentElement.AppendChild(item);
                            }
                        }
                        // Invariant culture keeps the numbers free of locale formatting, so
                        // InitApplicationBaseForm can read them back.
                        item.SetAttribute("x", ((Form)sender).Location.X.ToString(CultureInfo.InvariantCulture));
                        item.SetAttribute("y", ((Form)sender).Location.Y.ToString(CultureInfo.InvariantCulture));
                        item.SetAttribute("cx", ((Form)sender).Size.Width.ToString(CultureInfo.InvariantCulture));
                        item.SetAttribute("cy", ((Form)sender).Size.Height.ToString(CultureInfo.InvariantCulture));
                    }
                    if (d.DocumentElement != null)
                    {
                        // The whole document is written back and saved. Errors are swallowed, so a
                        // failed save only loses the remembered placement.
                        Settings.Default.DialogSettings = d.DocumentElement.OuterXml;
                    }
                    Settings.Default.Save();
                }
                catch (Exception) { }
            }
        }
    }
}
