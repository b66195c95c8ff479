/*
 * A COM-visible hot-key translator with no state of its own; it hands both conversions, key code
 * to name and name to key code, unchanged to JVPlatformTemplate for the given platform.
 */
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.Common.Components.KeyCodeTranslator {
    /// <summary>
    /// The fixed Guid with ClassInterfaceType.None exposes the class to COM only through the
    /// IHotKeyTranslator interface.
    /// </summary>
    [
        Guid("031E5DEF-3FED-41BA-93FD-5F37CB9A424D"),
        ClassInterface(ClassInterfaceType.None),
        ComVisible(true)
    ]
    public class HotKeyTranslator : IHotKeyTranslator {
        #region IHotKeyTranslator Members

        public string FromKeyCodeToName(PlatformType platform, int nHotKey) {
            return JVPlatformTemplate.FromKeyCodeToName(platform, nHotKey);
        }

        public int FromNameToKeyCode(PlatformType platform, string sHotkey) {
            return JVPlatformTemplate.FromNameToKeyCode(platform, sHotkey);
        }

        #endregion
    }
}
