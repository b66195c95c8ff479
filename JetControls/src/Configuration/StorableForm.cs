/*
 * Stores a form's last location and size in XmlConfig.Dialogs and restores them when the form next
 * loads. StorableForm reads the StartPosition record on load and places the window only if the
 * saved rectangle lies fully inside the virtual screen; otherwise it centers the window on its
 * parent. A second check moves any window whose top-left corner is on no monitor back to centered.
 * On close it writes the current bounds under the same key and saves the store at once.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Components.Configuration;

using System.Runtime.InteropServices;

namespace Solnolia.Controls.Configuration
{
    /// <summary>
    /// Serializable record of a window's saved position and size, used as the payload for
    /// XmlConfig.Dialogs.
    /// </summary>
    [Serializable, ComVisible(false)]
    [XmlRoot(Namespace = "", IsNullable = true)]
    public class StartPosition
    {
        [XmlElement]
        public Point Location
        {
            get;
            set;
        }
        [XmlElement]
        public System.Drawing.Size Size
        {
            get;
            set;
        }

        /// <summary>
        /// True only when both parts are zero, so a window saved at (0,0) with a real size still
        /// counts as stored data.
        /// </summary>
        public bool IsEmpty()
        {
            return Location.IsEmpty && Size.IsEmpty;
        }
    }


    [ComVisible(false)]
    public class StorableForm : Form
    {
        /// <summary>
        /// The key is the runtime type's full name, encoded by XmlConvert.EncodeName so it is a
        /// valid XML name; each subclass therefore gets its own stored entry unless it overrides
        /// this.
        /// </summary>
        protected virtual string GetXmlConfigName() { return XmlConvert.EncodeName(GetType().FullName); }
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // StartPosition here is the data class, because it is used as a type; the next
                // line's StartPosition is the inherited Form property.
                StartPosition deserializedData = XmlConfig.Dialogs.Deserialize<StartPosition>(GetXmlConfigName());

                // Centering is the default, so a missing record, an empty record or one that does
                // not fit leaves the window centered.
                StartPosition = FormStartPosition.CenterParent;
                if (deserializedData != null && !deserializedData.IsEmpty())
                {
                    System.Drawing.Rectangle screen = SystemInformation.VirtualScreen;
                    System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(deserializedData.Location, deserializedData.Size);
                    // Rectangle.Contains needs the whole saved rectangle inside the virtual
                    // screen, e.g. a window at (1800,0) sized 300x200 on a 1920-wide desktop fails
                    // and stays centered.
                    if (screen.Contains(bounds))
                    {
                        StartPosition = FormStartPosition.Manual;
                        Location = deserializedData.Location;
                        Size = deserializedData.Size;
                    }
                }
            }
            catch
            {
                // Exceptions from loading are rethrown at run time but swallowed in the designer.
                if (!DesignMode) throw;
            }

            bool formIsInAnyScreen = false;
            foreach (Screen screen in Screen.AllScreens)
            {
                System.Drawing.Rectangle bounds = screen.Bounds;
                // The check rectangle keeps its top-left corner and loses 10 px of width and
                // height, e.g. a 1920x1080 screen at (0,0) accepts X only up to 1909 and Y only up
                // to 1069.
                bounds.Size = new System.Drawing.Size(bounds.Size.Width - 10, bounds.Size.Height - 10); //for mistakes in calculation don't let it be too small

                if (bounds.Contains(this.Location))
                {
                    formIsInAnyScreen = true;
                    break;
                }
            }
            // A location outside every shrunken screen falls back to centering, even when the
            // earlier step chose manual placement.
            if (!formIsInAnyScreen) this.StartPosition = FormStartPosition.CenterParent;

            base.OnLoad(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // The current bounds are written on every close and saved straight away, so the next
            // OnLoad of this form type reads them.
            XmlConfig.Dialogs.Serialize(GetXmlConfigName(),
                new StartPosition
                {
                    Location = Location,
                    Size = Size
                });
            XmlConfig.Dialogs.Save();
            base.OnClosed(e);
        }
    }
}
