/*
 * COM-visible font encodings with explicit, non-contiguous values and EnumDescription labels, from
 * the ISO Latin sets to sixteen proprietary codes 240 to 255.
 */
using Solnolia.Common.Contracts.Enum;
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("6B4B23C9-738C-4623-8BA1-BBCAC6A40775")]
public enum ISOFontType
{
  /// <summary>
  /// Values are set by hand: 3 and 6 are skipped and 8 to 239 have no member, so a reordering here
  /// changes no value.
  /// </summary>
  [EnumDescription("ISO Latin 1")]
  ISO_Latin1                        = 0,

  [EnumDescription("ISO Latin 9")]
  ISO_Latin9                        = 1,

  [EnumDescription("ISO Latin 2")]
  ISO_Latin2                        = 2,

  /// <summary>
  /// No member has the value 3; casting 3 to ISOFontType still compiles and yields an unnamed
  /// value.
  /// </summary>
  [EnumDescription("ISO Latin 4")]
  ISO_Latin4                        = 4,

  /// <summary>
  /// Cyrillic is 5 and Greek is 7, matching the numbers in their labels.
  /// </summary>
  [EnumDescription("ISO Latin 5 (Cyrillic)")]
  Cyrillic                          = 5,

  [EnumDescription("ISO Latin 7 (Greek)")]
  Greek                             = 7,

  /// <summary>
  /// The proprietary members fill 240 to 255 without gaps, one per value, so every value in this
  /// enum fits in a byte.
  /// </summary>
  [EnumDescription("Proprietary 240")]
  Proprietary_240                   = 240,

  [EnumDescription("Proprietary 241")]
  Proprietary_241                   = 241,

  [EnumDescription("Proprietary 242")]
  Proprietary_242                   = 242,

  [EnumDescription("Proprietary 243")]
  Proprietary_243                   = 243,

  [EnumDescription("Proprietary 244")]
  Proprietary_244                   = 244,

  [EnumDescription("Proprietary 245")]
  Proprietary_245                   = 245,

  [EnumDescription("Proprietary 246")]
  Proprietary_246                   = 246,

  [EnumDescription("Proprietary 247")]
  Proprietary_247                   = 247,

  [EnumDescription("Proprietary 248")]
  Proprietary_248                   = 248,

  [EnumDescription("Proprietary 249")]
  Proprietary_249                   = 249,

  [EnumDescription("Proprietary 250")]
  Proprietary_250                   = 250,

  [EnumDescription("Proprietary 251")]
  Proprietary_251                   = 251,

  [EnumDescription("Proprietary 252")]
  Proprietary_252                   = 252,

  [EnumDescription("Proprietary 253")]
  Proprietary_253                   = 253,

  [EnumDescription("Proprietary 254")]
  Proprietary_254                   = 254,

  [EnumDescription("Proprietary 255")]
  Proprietary_255                   = 255,
  /// <summary>
  /// Alias for ISO_Latin1, value 0, which is also the enum default; it has no EnumDescription of
  /// its own.
  /// </summary>
  ISO_FONT_DEFAULT                  = ISO_Latin1
};
