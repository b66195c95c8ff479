/*
 * An image combo box repository item that, while the popup list is open, shows a tool tip holding
 * only the image for the hovered entry. The items do not store the image: each hover raises
 * ImageNeeded, and a handler supplies it. On popup the tool-tip controller is attached to the
 * popup list box. GetActiveObjectInfo then builds the margin-free super tip, and CalcSize sizes it
 * to the image.
 */
namespace Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    using DevExpress.Utils;
    using DevExpress.Utils.ViewInfo;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Popup;
    using DevExpress.XtraEditors.Registrator;
    using DevExpress.XtraEditors.Repository;

    using Solnolia.Controls.DevExpressExtensions.Utils;

    [UserRepositoryItem("Register")]
    public sealed class RepositoryItemImageComboBoxWithTooltip : RepositoryItemImageComboBox
    {
        private ToolTipController _toolTipController;

        /// <summary>
        /// The controller the handlers were attached to in the constructor. It is kept apart from
        /// _toolTipController, which Assign may replace, so Dispose detaches from the right one.
        /// </summary>
        private readonly ToolTipController _handlerToolTipController;

        #region Constructors

        /// <summary>
        /// Uses the application-wide default controller, so the handlers see every tool tip that
        /// controller shows.
        /// </summary>
        public RepositoryItemImageComboBoxWithTooltip()
            : this(ToolTipController.DefaultController)
        {
        }

        public RepositoryItemImageComboBoxWithTooltip(ToolTipController toolTipController)
        {
            Popup += OnPopup;
            _toolTipController = toolTipController;
            _toolTipController.ToolTipType = ToolTipType.SuperTip;
            _toolTipController.GetActiveObjectInfo += OnTooltipControllerGetActiveObjectInfo;
            _toolTipController.CalcSize += OnToolTipControllerCalcSize;
            _handlerToolTipController = toolTipController;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Takes over the other item's controller for popups; this instance's handlers stay on the
        /// controller it was constructed with.
        /// </summary>
        public override void Assign(RepositoryItem item)
        {
            var itemWithTooltip = item as RepositoryItemImageComboBoxWithTooltip;
            if (item != null && itemWithTooltip != null)
            {
                _toolTipController = itemWithTooltip._toolTipController;
            }

            base.Assign(item);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Detaches the handlers from the controller this instance was built with.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _handlerToolTipController != null)
            {
                _handlerToolTipController.GetActiveObjectInfo -= OnTooltipControllerGetActiveObjectInfo;
                _handlerToolTipController.CalcSize -= OnToolTipControllerCalcSize;
            }

            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Sizes any super tip whose first item is a ToolTipItem with an image to that image's
        /// size, whatever control the tool tip belongs to.
        /// </summary>
        private void OnToolTipControllerCalcSize(object sender, ToolTipControllerCalcSizeEventArgs e)
        {
            Image image = null;
            if (e.ShowInfo == null || e.ShowInfo.SuperTip == null)
            {
                return;
            }

            if (e.ShowInfo.SuperTip.Items.Count > 0)
            {
                var tooltipItem = e.ShowInfo.SuperTip.Items[0] as ToolTipItem;
                if (tooltipItem != null)
                {
                    image = tooltipItem.Image;
                }
            }

            if (image != null)
            {
                e.Size = image.Size;
            }
        }

        #endregion Private Methods

        #region Private Methods

        private void OnPopup(object sender, EventArgs e)
        {
            var comboBoxEdit = sender as ImageComboBoxEdit;
            if (comboBoxEdit == null)
            {
                return;
            }

            // PopupForm is not public on PopupBaseEdit, so it is read by reflection; the cast
            // requires the popup to be a PopupListBoxForm.
            var propertyInfo = typeof(PopupBaseEdit).GetProperty("PopupForm", BindingFlags.NonPublic | BindingFlags.Instance);
            var popupForm = (PopupListBoxForm)propertyInfo.GetValue(comboBoxEdit, null);
            Control temporary = popupForm;
            // Walks up to the outermost parent and activates it when it is a Form and the
            // application has no active form.
            while (temporary.Parent != null)
            {
                temporary = temporary.Parent;
            }

            var temporaryForm = temporary as Form;
            if (temporaryForm != null && Form.ActiveForm == null)
            {
                temporaryForm.Activate();
            }

            popupForm.ListBox.ToolTipController = _toolTipController;
        }

        private void OnTooltipControllerGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            var listBox = e.SelectedControl as PopupListBox;
            if (listBox == null)
            {
                return;
            }

            // IndexFromPoint gives a negative value when the mouse is not over an entry, and then
            // no tool tip is offered.
            var index = listBox.IndexFromPoint(e.ControlMousePosition);
            if (index < 0)
            {
                return;
            }

            var comboBoxEdit = listBox.OwnerEdit as ImageComboBoxEdit;
            if (comboBoxEdit == null)
            {
                return;
            }

            ImageComboBoxItem item = comboBoxEdit.Properties.Items[index];
            var imageNeededArgs = new ImageNeededEventArgs(item);
            // A handler attached to ImageNeeded supplies the image; with no handler or a null
            // image, e.Info stays unset and no tool tip shows.
            OnImageNeeded(imageNeededArgs);
            if (imageNeededArgs.Image != null)
            {
                var tooltipItem = new ToolTipItem();
                tooltipItem.Image = imageNeededArgs.Image;
                tooltipItem.ImageToTextDistance = 0;

                var superTip = new SuperToolTipWithoutMargins();
                superTip.Items.Add(tooltipItem);
                superTip.DistanceBetweenItems = 0;

                e.Info = new ToolTipControlInfo(item, item.ToString()) { SuperTip = superTip };
            }
        }

        #endregion Private Methods

        public event EventHandler<ImageNeededEventArgs> ImageNeeded;

        public void OnImageNeeded(ImageNeededEventArgs args)
        {
            // The delegate is copied first, so a handler removed between the null check and the
            // call cannot cause a null invocation.
            var eventHandler = ImageNeeded;

            if (eventHandler != null)
            {
                eventHandler(this, args);
            }
        }
    }
}
