/*
 * Attribute holding an input parameter string fixed at construction, plus an IsIndirect flag that
 * can be set where the attribute is applied.
 */
namespace Solnolia.Common.Components.ComponentModel
{
  using System ;
  using System.Runtime.InteropServices ;

  [ComVisible ( false )]
  public class JetDynIOOverviewAttribute : Attribute
  {
    public JetDynIOOverviewAttribute ( string inParam )
    {
      InParam = inParam ;
    }

    public string InParam { get ; private set ; }
    public bool IsIndirect { get ; set ; }
  }
}
