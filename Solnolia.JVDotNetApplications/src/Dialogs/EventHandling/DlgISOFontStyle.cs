/*
 * Edits a seven-bit font-style mask in which check boxes Bit_0 to Bit_6 stand for the values 1, 2,
 * 4, 8, 16, 32 and 64. On load the callback sink's parameter is converted to an int and each bit
 * sets its box. OK rebuilds the mask from the boxes and writes it back as an invariant-culture
 * string. Cancel has no handler, so it writes nothing back.
 */
namespace Solnolia.JVDotNetApplications.Dialogs.EventHandling
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.JVDotNetApplications.Dialogs.Base;

    [ComVisible(false)]
    public partial class DlgISOFontStyle : DlgUserControlBase
    {
        #region "Constructor"

        public DlgISOFontStyle()
        {
            this.InitializeComponent();
            this.SetComponents(this.components);
        }

        #endregion

        #region "Member Functions"

        public void Dispose()
        {
            base.Dispose();
        }

        #endregion

        #region "Properties"

        public override IButtonControl OKButton
        {
            get
            {
                return this.btnOK;
            }
        }

        public override IButtonControl CancelButton
        {
            get
            {
                return this.btnCancel;
            }
        }

        #endregion

        public override string Text
        {
            get
            {
                return "Select Font-Style";
            }
        }

        /// <summary>
        /// Parameter 5 checks Bold and Underline (1 | 4). Bits above 64 have no box, so parameter
        /// 129 checks only Bold.
        /// </summary>
        private void MyInit()
        {
            if (this.m_CallbackSink == null)
            {
                return;
            }

            int nParam = JVConvert.toInt(this.m_CallbackSink.GetDlgParam());

            this.checkBoxBit_0.Checked = ((nParam & 1) != 0);
            this.checkBoxBit_1.Checked = ((nParam & 2) != 0);
            this.checkBoxBit_2.Checked = ((nParam & 4) != 0);
            this.checkBoxBit_3.Checked = ((nParam & 8) != 0);
            this.checkBoxBit_4.Checked = ((nParam & 16) != 0);
            this.checkBoxBit_5.Checked = ((nParam & 32) != 0);
            this.checkBoxBit_6.Checked = ((nParam & 64) != 0);
        }

        private void DlgISOFontStyle_Load(object sender, EventArgs e)
        {
            this.MyInit();
        }

        /// <summary>
        /// Only the seven boxes contribute, so any higher bits in the loaded parameter are dropped.
        /// A loaded 129 comes back as "1", and Italic plus Inverted gives 8 | 16 = "24".
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.m_CallbackSink == null)
            {
                return;
            }

            int nVal = 0;

            if (this.checkBoxBit_0.Checked)
            {
                nVal |= 1;
            }

            if (this.checkBoxBit_1.Checked)
            {
                nVal |= 2;
            }

            if (this.checkBoxBit_2.Checked)
            {
                nVal |= 4;
            }

            if (this.checkBoxBit_3.Checked)
            {
                nVal |= 8;
            }

            if (this.checkBoxBit_4.Checked)
            {
                nVal |= 16;
            }

            if (this.checkBoxBit_5.Checked)
            {
                nVal |= 32;
            }

            if (this.checkBoxBit_6.Checked)
            {
                nVal |= 64;
            }

            // The invariant culture keeps the digits free of culture-specific formatting when the
            // host parses them back.
            this.m_CallbackSink.SetDlgParam(nVal.ToString(CultureInfo.InvariantCulture));
        }
    }
}
