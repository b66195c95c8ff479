/*
 * An alarm dialog control that inherits all of the alarm control item's validation and save logic
 * unchanged.
 */
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    ///////////////////////////////////////////////////////////////////////////// 
    // AlarmDialogControl
    ///////////////////////////////////////////////////////////////////////////// 

    internal class AlarmDialogControl : AlarmControlItem
    {
        internal AlarmDialogControl(XmlNode xmlNode) : base(xmlNode)
        {
        }
    }
}
