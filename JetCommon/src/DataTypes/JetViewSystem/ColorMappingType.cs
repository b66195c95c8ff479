/*
 * Color mapping modes; the second three names alias the first three, then numbering goes on at 3.
 */
namespace Solnolia.Common.DataTypes.JetViewSystem;

public enum ColorMappingType
{
  map256To16,
  map256To2,
  dependsOnMappingEntries,
  Color256To16 = map256To16,
  Color256To2 = map256To2,
  ResultDependsOnMappingEntries = dependsOnMappingEntries,
  Color256To256,
  Mapping16To16,
  Mapping16To2,
  Recipe,
}
