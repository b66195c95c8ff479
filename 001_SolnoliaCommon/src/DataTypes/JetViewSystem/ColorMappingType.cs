namespace Solnolia.Common.DataTypes.JetViewSystem;

/// <summary>
/// map256To16 is 0 and is the default mapping.
/// </summary>
public enum ColorMappingType
{
  map256To16,
  map256To2,
  dependsOnMappingEntries,
}
