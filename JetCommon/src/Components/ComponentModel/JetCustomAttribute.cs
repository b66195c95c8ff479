/*
 * Property attribute carrying a string fixed at construction, which JetMinMaxDoubleConverter reads
 * to choose a sentinel extreme.
 */
namespace Solnolia.Common.Components.ComponentModel
{
  using System ;

  [AttributeUsage ( AttributeTargets.Property )]
  public class JetCustomAttribute : Attribute
  {
    public JetCustomAttribute ( string value )
    {
      Value = value ;
    }

    public string Value { get ; private set ; }
  }
}
