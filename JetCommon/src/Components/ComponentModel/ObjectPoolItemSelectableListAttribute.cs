/*
 * Property attribute carrying a tooltip flag and, from the two-argument constructor, an object
 * pool parameter string. The one-argument constructor leaves ObjectPoolParam null.
 */
namespace Solnolia.Common.Components.ComponentModel
{
  using System ;

  [AttributeUsage ( AttributeTargets.Property )]
  public class ObjectPoolItemSelectableListAttribute : Attribute
  {
    public ObjectPoolItemSelectableListAttribute ( bool wantsToolTip )
    {
      WantsToolTip = wantsToolTip ;
    }

    public ObjectPoolItemSelectableListAttribute ( bool wantsToolTip , string strObjectPoolParam )
    {
      WantsToolTip = wantsToolTip ;
      ObjectPoolParam = strObjectPoolParam ;
    }

    public bool WantsToolTip { get ; private set ; }

    public string ObjectPoolParam { get ; private set ; }
  }
}
