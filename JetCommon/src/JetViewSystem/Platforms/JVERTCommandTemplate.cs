/*
 * Loads one command template for a platform from an XML node, holding its ID, name,
 * regular-expression pattern and whether it is enabled. Load reads the attributes first and may
 * then switch the command off depending on the platform. User-management commands follow the
 * platform template's user-management setting, and alarm commands need an STX-based platform.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.JetViewSystem.Platforms
{
    public class JVERTCommandTemplate
    {
        public int ID { get; private set; }
        public string Name { get; private set; }
        public string RegExPattern { get; private set; }
        public bool Enabled { get; private set; }
        public PlatformType PlatformType { get; private set; }

        public JVERTCommandTemplate(PlatformType platformType)
        {
            PlatformType = platformType;
            // Until Load runs, the template has ID -1, an empty name and pattern, and is disabled.
            ID = -1;
            Name = string.Empty;
            RegExPattern = string.Empty;
            Enabled = false;
        }

        public void Load(XmlNode templateNode)
        {
            // -1 is passed to the conversion as its default, matching the value the constructor
            // sets.
            ID = JVConvert.toInt(templateNode.GetXmlNodeAttribute(ResXML.ID), -1);
            Name = templateNode.GetXmlNodeAttribute(ResXML.NAME);

            XmlNode node = templateNode.SelectSingleNode("RegExPattern");
            // A missing or empty RegExPattern element leaves the current pattern unchanged.
            if (node != null && !string.IsNullOrEmpty(node.InnerText))
            {
                RegExPattern = node.InnerText;
            }

            // The XML marks commands as disabled rather than enabled, so the parsed value is
            // inverted.
            Enabled = !JVConvert.toBool(templateNode.GetXmlNodeAttribute("disabled"), false);

            if (Enabled)
            {
                if(Name == "LoginUser" || Name == "LogoutUser" || Name == "ShowUserList" || Name == "ShowUserLevelList" || Name == "GetCurrentUserLevelID" || Name == "GetCurrentUserName")
                {
                    JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(PlatformType);

                    // If no platform template is found, the command stays enabled; it is switched
                    // off only when a template exists and reports user management as off.
                    if (platformTemplate != null && platformTemplate.IsUserManagementEnabled() == false)
                    {
                        Enabled = false;
                    }
                }
                else if (Name == "ShowAlarmDialog" || Name == "ClearAlarmDialog" || Name == "ClearAlarmControl" || Name == "ClearAlarmList"
                    || Name == "LogAlarmList")
                {
                    // Passing false leaves JVERSTXS out of the STX set, so alarm commands are
                    // disabled on it just as on every non-STX platform.
                    if (PlatformIdentification.IsSTXJVERPlatform(PlatformType, false) == false)
                    {
                        Enabled = false;
                    }
                }
            }
        }
    }

}
