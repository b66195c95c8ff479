/*
 * Property attribute that carries a project Guid given at construction and readable through
 * ProjectGuid.
 */
using System;

namespace Solnolia.Common.Components.ComponentModel
{
  [AttributeUsageAttribute(AttributeTargets.Property)]
  public class ProjectGuidAttribute : Attribute
  {
    public ProjectGuidAttribute(Guid guidProject)
    {
      ProjectGuid = guidProject;
    }


    public Guid ProjectGuid { get; private set; }
  }
}
