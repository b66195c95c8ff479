/*
 * Library tree folder; after the composite clears its children, Clear also disposes and drops its
 * picture.
 */
using System.ComponentModel;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
    [Description("Directory")]
    public sealed class JVLibDirectory : JVLibComposite
    {
	    internal override void Clear()
	    {
			base.Clear();

		    if (Picture != null)
		    {
			    Picture.Dispose();
			    Picture = null;
		    }
	    }
	}
}
