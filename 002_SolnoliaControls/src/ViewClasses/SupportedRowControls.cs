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
      JVComboBox
   }
}
