/*
 * Button kinds with explicit values 0 to 2; Normal is the default.
 */
namespace Solnolia.Common.DataTypes.JetViewSystem;

public enum ButtonType
{
  Normal = 0,
  StateButton = 1,
  CheckBox = 2
}
