#region

using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;

using Solnolia.Controls.DevExpressExtensions.Utils;
using Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository;

#endregion

namespace Solnolia.Controls.UserControls.ObjectPoolItemTextListBox
{
    /// <summary>
    /// Die Liste der Prozessvariablen um die Icons erweitern
    /// </summary>        
    public partial class ObjectPoolItemTextListBox : UserControl
    {
        /// <summary>
        /// Die Referenz auf die Listbox
        /// </summary>
        public ListBoxControl ListBoxControl { get { return _listBoxControl; } }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ObjectPoolItemTextListBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nach dem Laden der Form die Eventhandler starten.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Subscribed here rather than in the constructor, so handlers are attached each time
            // OnLoad runs; if the control is loaded again they are attached a second time.
            this._listBoxControl.MouseClick += OnListBoxControlMouseClick;

            // The controller must be assigned to the list before its events can fire for list
            // items.
            this._listBoxControl.ToolTipController = this._toolTipController;
            this._toolTipController.ToolTipType = ToolTipType.SuperTip;
            this._toolTipController.GetActiveObjectInfo += OnToolTipControllerGetActiveObjectInfo;
            this._toolTipController.CalcSize += OnToolTipControllerCalcSize;        
        }

        /// <summary> 
        /// Berechne die Größe des Icons.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnToolTipControllerCalcSize(object sender, ToolTipControllerCalcSizeEventArgs e)
        {
            Image image = null;
            // Only tooltips built by OnToolTipControllerGetActiveObjectInfo carry a SuperTip with
            // an image; anything else keeps the default size.
            if (e.ShowInfo == null || e.ShowInfo.SuperTip == null)
                return; 

            if (e.ShowInfo.SuperTip.Items.Count > 0)
            {
                var item = e.ShowInfo.SuperTip.Items[0] as ToolTipItem;
                if (item != null)
                    image = item.Image;
            }
            // The tooltip is sized to the image exactly, e.g. a 32x32 icon gives a 32x32 tooltip,
            // which is why margins and spacing are set to zero.
            if (image != null)
                e.Size = image.Size;
           
        }

        /// <summary> 
        /// Füge das originale Icon zu dem Tooltip hinzu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnToolTipControllerGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            var i = this._listBoxControl.IndexFromPoint(e.ControlMousePosition);
            // IndexFromPoint returns a negative value when the mouse is below the last item, so no
            // tooltip is shown there.
            if (i < 0)
                return;

            var obj = this._listBoxControl.Items[i];
            var args = new ImageNeededEventArgs(obj);
            this.OnImageNeeded(args);
            // When no ImageNeeded handler supplies an image, e.Info stays unset and no tooltip
            // appears for this item.
            if (args.Image != null)
            {
                var item = new ToolTipItem();
                item.Image = args.Image;
                item.ImageToTextDistance = 0;

                var toolTip = new SuperToolTipWithoutMargins();
                toolTip.Items.Add(item);
                toolTip.DistanceBetweenItems = 0;

                // The item itself is the tooltip object, so moving within the same item keeps the
                // tooltip instead of reopening it.
                var info = new ToolTipControlInfo(obj, obj.ToString());
                info.SuperTip = toolTip;
                e.Info = info;
            }
        }

        /// <summary> 
        /// Schließe das Popup.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnListBoxControlMouseClick(object sender, MouseEventArgs e)
        {
            // Only closes when hosted directly inside a popup container that has an owning editor.
            if (this.Parent is PopupContainerControl popup && popup.OwnerEdit != null)
            {
                popup.OwnerEdit.ClosePopup();
            }
        }

        /// <summary> 
        /// Der Listbox muss ein Icon zugewiesen werden.
        /// </summary>
        public event EventHandler<ImageNeededEventArgs> ImageNeeded;

        /// <summary> 
        /// Frage nach dem Icon.
        /// </summary>
        /// <param name="args"></param>
        public void OnImageNeeded(ImageNeededEventArgs args)
        {
            var eh = ImageNeeded;
            eh?.Invoke(this, args);
        }
    }
}

#pragma warning restore 1591
