/*
 * Marks a property as an object pool item. The item is identified either directly, by a native
 * object pointer and project Guid, or indirectly, by the names of other properties holding them,
 * optionally with a native object type and a type filter string. isPropertyTable records which
 * form was used: true for the pointer form, false for the name forms.
 */
namespace Solnolia.Common.Components.ComponentModel
{
  using System ;

  using Common.DataTypes.JetViewSystem ;

  [AttributeUsage ( AttributeTargets.Property )]
  public class ObjectPoolItemAttribute : Attribute
  {
    public ObjectPoolItemAttribute ( IntPtr pObject , Guid projectGuid )
    {
      ObjectPtr = pObject ;
      ProjectGuid = projectGuid ;
      isPropertyTable = true ;
    }

    public IntPtr ObjectPtr { get ; private set ; }

    public Guid ProjectGuid { get ; private set ; }

    public bool isPropertyTable { get ; private set ; }

    /// <summary>
    /// Constructors taking names leave ObjectPtr and ProjectGuid at their defaults, while the
    /// pointer constructor leaves the name properties null.
    /// </summary>
    public ObjectPoolItemAttribute ( string pObjectProp , string projectGuidProp )
    {
      ObjectPtrProp = pObjectProp ;
      ProjectGuidProp = projectGuidProp ;
      isPropertyTable = false ;
    }

    public ObjectPoolItemAttribute ( string pObjectProp , string projectGuidProp , NativeObjectType objectType )
    {
      ObjectPtrProp = pObjectProp ;
      ProjectGuidProp = projectGuidProp ;
      isPropertyTable = false ;
      ObjectType = objectType ;
    }

    public ObjectPoolItemAttribute ( string pObjectProp , string projectGuidProp , NativeObjectType objectType , string objectTypeFilter )
    {
      ObjectPtrProp = pObjectProp ;
      ProjectGuidProp = projectGuidProp ;
      isPropertyTable = false ;
      ObjectType = objectType ;
      ObjectTypeFilter = objectTypeFilter ;
    }

    // Kann null sein wenn nicht gesetzt
    public string ObjectPtrProp { get ; private set ; }

    // Kann null sein wenn nicht gesetzt
    public string ProjectGuidProp { get ; private set ; }

    public NativeObjectType ObjectType { get ; private set ; }

    // Kann null sein wenn nicht gesetzt
    public string ObjectTypeFilter { get ; private set ; }
  }
}
