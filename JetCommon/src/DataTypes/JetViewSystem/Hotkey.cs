/*
 * Holds a platform-specific key code together with the display names that JVPlatformTemplate
 * derives from it. Init is the only place that fills Name, KeyCodeName and FlagName from Platform
 * and the key code. The value constructors and the Value setter therefore call it after the code
 * is set. The default constructor skips it and leaves all three names null.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Platforms;
using System.ComponentModel;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    [TypeConverter("Solnolia.Common.Components.ComponentModel.HotkeyConverter")]
    public class Hotkey
    {
        /// <summary>
        /// Changing Platform alone does not refresh the names; set Value afterwards to recompute
        /// them for the new platform.
        /// </summary>
        public PlatformType Platform { get; set; }
        protected string m_sName;
        protected string m_sFlagName;
        protected string m_sKeyCodeName;
        protected int m_nKeyCode;
        public int Value
        {
            get { return m_nKeyCode; }
            set
            {
                m_nKeyCode = value;
                Init();
            }
        }

        public Hotkey()
        {
            m_nKeyCode = 0;
            Platform = PlatformType.NoValId;
        }

        public Hotkey(int nKeyCode, PlatformType platform)
        {
            m_nKeyCode = nKeyCode;
            Platform = platform;
            Init();
        }

        public Hotkey(string sName, PlatformType platform)
        {
            Platform = platform;
            // The name is turned into a code here and back into a name in Init, so Name holds the
            // form FromKeyCodeToName gives, not sName as passed.
            m_nKeyCode = JVPlatformTemplate.FromNameToKeyCode(Platform, sName);
            Init();
        }

        protected void Init()
        {
            m_sName = JVPlatformTemplate.FromKeyCodeToName(Platform, m_nKeyCode);
            // SplitHotkey fills the key part and the modifier part from the full name for the
            // chosen platform.
            JVPlatformTemplate.SplitHotkey(m_sName, out m_sKeyCodeName, out m_sFlagName);
        }

        public string Name
        {
            get { return m_sName; }
        }
        public string FlagName
        {
            get { return m_sFlagName; }
        }

        public string KeyCodeName
        {
            get { return m_sKeyCodeName; }
        }
    }
}
