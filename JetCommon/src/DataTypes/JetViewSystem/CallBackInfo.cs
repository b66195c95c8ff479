using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

/// <summary>
/// Values start at 1. 12 is left unused: InfoGetCsTemplatePath is 11 and InfoGetAttribute is set to
/// 13, so the entries after it are 14, 15 and 16.
/// </summary>
[ComVisible(true)]
[Guid("2FBAA104-85F8-4307-85FF-7611D074CC13")]
public enum CallBackInfo
{
    InfoCheckImageType = 1,
    InfoGetEventAttributeValues,
    InfoIsComponentEnabled,
    InfoIsEnabled,
    InfoCsQueryNode,
    InfoCsQueryNodes,
    InfoCheckFont,
    InfoCheckLineStyle,
    InfoCheckHatchStyle,
    InfoCheckDynamic,
    InfoGetCsTemplatePath,
    /// <summary>
    /// the attribute value to be checked is in strParam
    /// </summary>
    InfoGetAttribute = 13,
    /// <summary>
    /// the platform to be checked is strParam, returns 0 if this platform is supported, else nonzero
    /// </summary>
    InfoConvertPlatformId,
    /// <summary>
    /// returns the enumerated key's code value 
    /// </summary>
    InfoGetKeyCode,
    /// <summary>
    /// returns the identifier from a given class (needed frequently; see MaterialFile)
    /// </summary>
    InfoGetIdentifierFromClass,
};
