/*
 * List of settings access path strings, filled with three controller entries on construction,
 * which callers may extend.
 */
using System.Collections.Generic;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
	public class RTSettingsAccessPaths : List<string>
	{
		public RTSettingsAccessPaths()
		{
			this.Add(@"Controller/IP-Address");
			this.Add(@"Controller/ControllerType");
			this.Add(@"Controller/Timeout");
		}
	}
}
