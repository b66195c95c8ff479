/*
 * Shows a grid of flat buttons, one for each entry in Colors, and returns the clicked button's
 * color through SelectedColor with DialogResult OK. Before the form loads, the caller sets Colors
 * and may also set ColorSize, ButtonPadding and SelectedColor. OnLoad builds the buttons, breaks
 * the flow panel into rows, focuses the button matching the current color, and then lets the form
 * size itself around them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Controls.Configuration;

namespace Solnolia.Controls.Dialogs
{
    public partial class JetColorDialog : StorableForm
    {
        #region Initialization

        public JetColorDialog()
        {
            ShowInTaskbar = false;
            InitializeComponent();
        }

        protected override string GetXmlConfigName()
        {
            return @"ColorDialog";
        }

        public List<Color> Colors { get; set; }

        public Size ColorSize { get; set; }

        public Color SelectedColor { get; set; }

        public Padding ButtonPadding { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // With no colors the panel stays empty and the form keeps its designer size.
            if (Colors == null || Colors.Count < 1)
                return;

            // An unset size falls back to 30 by 15 pixels per button.
            if (ColorSize.IsEmpty)
            {
                ColorSize = new Size(30, 15);
            }
            Size calculatedDimension = new Size();

            // Only Width is used below, as the number of buttons per row. For example, 300 colors
            // give rows of 16, and 20 colors give rows of 8, 8 and 4. With 10 colors all buttons
            // share one row, because fewer than 16 never reach the break.
            if (Colors.Count >= 256)
            {
                calculatedDimension.Height = 16;
                calculatedDimension.Width = 16;
            }
            else if (Colors.Count >= 16)
            {
                calculatedDimension.Height = 8;
                calculatedDimension.Width = 8;
            }
            else
            {
                calculatedDimension.Height = (Colors.Count % 16) + 1;
                calculatedDimension.Width = 16;
            }

            bool nextBtnHasToSelected = false;
            int nZaehler = 0;
            foreach (var button in Colors.Select(CreateColoredButton).Where(actButton=>actButton != null))
            {
                button.Click += ActButtonClick;
                _flowLayoutPanelColors.Controls.Add(button);
                nZaehler++;
                if (nZaehler >= calculatedDimension.Width)
                {
                    _flowLayoutPanelColors.SetFlowBreak(button,true);
                    nZaehler = 0;
                }
                // Only the first button whose back color equals SelectedColor gets focus; the flag
                // skips any later duplicates.
                if (!nextBtnHasToSelected && button.BackColor == this.SelectedColor)
                {
                    button.Select();
                    nextBtnHasToSelected = true;
                }
            }

            this.AutoSize = true;
        }

        private Button CreateColoredButton(Color backgroundColor)
        {
            var button = new Button
                             {
                                 Size = ColorSize,
                                 BackColor = backgroundColor,
                                 FlatStyle = FlatStyle.Flat,
                                 Margin = ButtonPadding
                             };
            return button;
        }
        #endregion

        #region Events

        private void ActButtonClick(object sender, EventArgs e)
        {
            var actControl = sender as Button;

            if (actControl == null)
                return;

            SelectedColor = actControl.BackColor;
            // Setting DialogResult closes a dialog shown modally, so one click both picks the
            // color and closes the form.
            DialogResult = DialogResult.OK;
        }
        #endregion

    }
}
