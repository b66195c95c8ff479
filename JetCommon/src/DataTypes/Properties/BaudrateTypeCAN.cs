/*
 * Values equal the number in each label, e.g. e125K is 125; no member is 0, so the default value
 * is unnamed.
 */
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.DataTypes.Properties;

public enum BaudrateTypeCAN
{
  [EnumDescription("10K")]
  e10K = 10,

  [EnumDescription("20K")]
  e20K = 20,

  [EnumDescription("50K")]
  e50K = 50,

  [EnumDescription("125K")]
  e125K = 125,

  [EnumDescription("250K")]
  e250K = 250,

  [EnumDescription("500K")]
  e500K = 500,

  [EnumDescription("1000K")]
  e1000K = 1000,
  Baud250K = e250K
};
