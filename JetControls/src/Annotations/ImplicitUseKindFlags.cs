using System;
using System.Runtime.CompilerServices;

namespace Solnolia.Controls.Annotations
{
  /// <summary>
  /// Specify which usage of element marked with [UsedImplicitlyAttribute] should not be considered by R#
  /// e.g.
  /// [UsedImplicitlyAttribute(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
  /// public class Foo;
  /// var v = new Foo(); // R# will not issue "ReSharper: unused type" warning
  /// </summary>
  [Flags]
  public enum ImplicitUseKindFlags
  {
    /// <summary>
    /// A flag combination is declared before its members, which C# allows for enum constants; the
    /// value is 7.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

    /// <summary>
    /// Only entity marked with attribute considered used
    /// </summary>
    Access = 1,

    /// <summary>
    /// Indicates implicit assignment or call
    /// </summary>
    Assign = 2,

    /// <summary>
    /// Indicates implicit instantiation of a type with fixed constructor signature.
    /// That means any unused constructor parameters won't be reported as such.
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 4,

    /// <summary>
    /// Indicates implicit instantiation of a type
    /// </summary>
    InstantiatedNoFixedConstructorSignature = 8
  }
}
