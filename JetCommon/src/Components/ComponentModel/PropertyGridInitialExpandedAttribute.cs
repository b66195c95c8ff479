/*
 * Attribute that carries an initial-expanded flag, set in the constructor and still writable later
 * through its public setter.
 */
using System;

namespace Solnolia.Common.Components.ComponentModel
{
  public class PropertyGridInitialExpandedAttribute : Attribute
  {
    public bool InitialExpanded { get; set; }

    public PropertyGridInitialExpandedAttribute(bool initialExpanded)
    {
      InitialExpanded = initialExpanded;
    }
  }
}
