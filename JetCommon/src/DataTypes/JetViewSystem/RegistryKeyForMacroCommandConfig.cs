/*
 * List of registry key strings that starts with a single entry, which callers can append to or
 * remove.
 */
using System.Collections.Generic;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
	public class RegistryKeyForMacroCommandConfig : List<string>
	{
		public RegistryKeyForMacroCommandConfig()
		{
			this.Add(@"HKEY_LOCAL_MACHINE\Comm\LAN90001\Parms\TcpIp:IPAddress");
		}
	}
}
