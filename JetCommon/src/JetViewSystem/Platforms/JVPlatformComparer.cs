/*
 * Orders platform templates by name using string.CompareTo, which is a culture-sensitive
 * comparison.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Solnolia.Common.JetViewSystem.Platforms
{
    [ComVisibleAttribute(false)]
    public class JVPlatformComparer : IComparer<JVPlatformTemplate>
    {
        public int Compare(JVPlatformTemplate x, JVPlatformTemplate y)
        {
            return x.Name.CompareTo(y.Name);
        }
    }
}
