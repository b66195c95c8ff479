using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Workspace
{
	/// <summary>
	/// Exposed to COM, so member order sets the numeric values seen by native callers and must stay
	/// fixed.
	/// </summary>
	[ComVisible(true)]
	[Guid("E5DD5226-69D0-489E-9BA0-8387EEB0C3DA")]
	public enum ViewType
	{
		Any,
		Workspace,
		Hardware,
		All
	}
}
