/*
 * Property attribute that describes a resource by its ResourceType and, optionally, by its
 * project, given either as a project Guid or as a project Guid field name string. Each of the
 * three constructors sets ResourceType and fills in at most one of the two project values. The
 * other is left as Guid.Empty or null.
 */
using System;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Components.ComponentModel
{
  
  //---------------------------------------------------------------------
  /// <summary>
  /// Class attribute for Resources
  /// </summary>
  //---------------------------------------------------------------------
  [AttributeUsageAttribute(AttributeTargets.Property)]
  public class ResourceAttribute : Attribute
  {
    //-------------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="resourceType"></param>
    /// <param name="projectGuid"></param>
    //-------------------------------------------------------------------
    public ResourceAttribute(ResourceType resourceType, Guid projectGuid)
    {
      ResourceType = resourceType;
      // ProjectGuidFieldName stays null here, because only the string constructor assigns it.
      ProjectGuid = projectGuid;
    }

    //-------------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="resourceType"></param>
    //-------------------------------------------------------------------
    public ResourceAttribute(ResourceType resourceType)
    {
      ResourceType = resourceType;
      // Without a project argument the Guid is Guid.Empty and ProjectGuidFieldName stays null, so
      // no project information is carried.
      ProjectGuid = Guid.Empty;
    }

    //-------------------------------------------------------------------
    /// <summary>
    /// Resource type
    /// </summary>
    //-------------------------------------------------------------------
    public ResourceType ResourceType { get; private set; }

    //-------------------------------------------------------------------
    /// <summary>
    /// project Guid
    /// </summary>
    //-------------------------------------------------------------------
    public Guid ProjectGuid { get; private set; }

    //-------------------------------------------------------------------
    /// <summary>
    /// project Guid field name
    /// </summary>
    //-------------------------------------------------------------------
    public string ProjectGuidFieldName { get; private set; }


    //-------------------------------------------------------------------
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="resourceType"></param>
    /// <param name="projectGuidFieldName"></param>
    //-------------------------------------------------------------------
    public ResourceAttribute(ResourceType resourceType, string projectGuidFieldName)
    {
      // This constructor is declared after the properties. It sets ProjectGuid to Guid.Empty, so
      // the field name is the only project information this instance holds.
      ResourceType = resourceType;
      ProjectGuid = Guid.Empty;
      ProjectGuidFieldName = projectGuidFieldName;
    }

  }
}
