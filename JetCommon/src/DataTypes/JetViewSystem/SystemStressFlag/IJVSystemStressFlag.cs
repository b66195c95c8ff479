/*
 * Getter and setter pair for a single boolean stress flag.
 */
namespace Solnolia.Common.DataTypes.JetViewSystem.SystemStressFlag;

public interface IJVSystemStressFlag
{
  bool GetStressFlag();
  void SetStressFlag(bool value);
}
