/*
 * Sort keys kept out of COM; None is 0 and the default.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.TagDBDataTypes;

[ComVisible(false)]
public enum SortingParameter
{
  None,
  Name,
  Address,
  RelativeAdress
}
