/*
 * Edits a hotkey property through a fixed-size drop-down. A value that arrives as a string or an
 * int is first turned into a Hotkey for the platform named by JetPlatformAttribute, or for
 * PlatformType.Any when the attribute is absent. Whatever hotkey the drop-down control holds after
 * it closes becomes the new value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.Dialogs.ButtonHotKeys;

namespace Solnolia.Controls.JetUITypeEditor
{
  public class JetSelectHotkeyUITypeEditor : System.Drawing.Design.UITypeEditor
  {
    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
    }

    public override bool IsDropDownResizable => false;

    public override bool GetPaintValueSupported(ITypeDescriptorContext context) => false;

    public override object EditValue(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
      var service =
        provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      // Without the editor service no drop-down can be shown, so the value is returned untouched.
      if (service == null)
        return value;
      var hotkey = value as Hotkey;
      if (hotkey == null)
      {
        var platformType = PlatformType.Any;
        var attribute =
          (JetPlatformAttribute) context.PropertyDescriptor.Attributes[typeof (JetPlatformAttribute)];
        if (attribute != null)
          platformType = attribute.Platform;
        // Any other type, including null, leaves hotkey null, and UCSelectHotkey is then
        // constructed with null.
        switch (value)
        {
          case string _:
            hotkey = new Hotkey(JVConvert.toString(value), platformType);
            break;
          case int _:
            hotkey = new Hotkey(JVConvert.toInt(value), platformType);
            break;
        }
      }

      var selectHotkey = new UCSelectHotkey(hotkey);
      service.DropDownControl(selectHotkey);
      // DropDownControl blocks until the drop-down closes, so the selection is read only after the
      // user has finished.
      value = selectHotkey.Hotkey;
      return value;
    }
  }
}
