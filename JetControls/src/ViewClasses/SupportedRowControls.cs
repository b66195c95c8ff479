namespace Solnolia.Controls.ViewClasses
{
   /// <summary>
   /// Row control kinds; None means no control is created for the row.
   /// </summary>
   public enum SupportedRowControls
   {
      None,
      LabelRow,  // Only label, not control
      TextBoxRow,
      ComboBoxRow,
      CheckBoxRow,
      ExtendedTextBox,
      JVComboBox,

      // Other spellings used by the library manager configuration (Solnolia.JVDotNetApplications).
      Textbox = TextBoxRow,
      Checkbox = CheckBoxRow,
      JVExtendedTextBox = ExtendedTextBox
   }
}
