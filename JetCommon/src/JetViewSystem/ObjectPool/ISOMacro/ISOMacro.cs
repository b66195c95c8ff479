using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro
{
    /// <summary>
    /// Stellt einen ISO11783-Macro dar, der für mehrere oder sogar alle Objekten im AlarmMaskPool gelten soll
    /// </summary>
    public class ISOMacro
    {
        private readonly PlatformType _platformType;

        private readonly List<ISOCommand> _listCommands = new List<ISOCommand>();

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="nodeMacro">XML-Node für den Macro</param>
        /// <param name="platformType">Platform</param>
        public ISOMacro(XmlNode nodeMacro, PlatformType platformType)
        {
            _platformType = platformType;
            // Loading runs from the constructor, so _platformType must already be set here because
            // every command is created with it.
            Load(nodeMacro);
        }

        /// <summary>
        /// Load Macro from xml
        /// </summary>
        /// <param name="nodeMacro">Xml node </param>
        private void Load(XmlNode nodeMacro)
        {
            if (nodeMacro == null)
                return;
            
            // Only Command elements directly under a Commands child are read; a macro node without
            // them yields an empty command list.
            XmlNodeList xmlNodeList = nodeMacro.SelectNodes("Commands/Command");
            if (xmlNodeList == null)
                return;

            foreach (XmlNode nodeCmd in xmlNodeList)
            {
                // Commands keep document order, which Save writes back unchanged.
                var isoCommand = ISOCommand.CreateFromMacroCode(nodeCmd, _platformType);
                _listCommands.Add(isoCommand);
            }
        }


        /// <summary>
        /// Speichnert in XML
        /// </summary>
        /// <param name="nodeMacro"></param>
        public void Save(XmlNode nodeMacro)
        {
            // A node with no owner document cannot create elements, so nothing is written and the
            // macro node is left as it was.
            var doc = nodeMacro.OwnerDocument;
            if (doc == null)
            {
                return;

            }
            // A new Commands element is appended on every call, so saving twice into the same node
            // leaves two Commands lists.
            XmlNode nodeCmds = doc.CreateElement("Commands");
            nodeMacro.AppendChild(nodeCmds);

            foreach (ISOCommand isoCmd in _listCommands)
            {
                XmlNode nodeCmd = doc.CreateElement("Command");
                nodeCmds.AppendChild(nodeCmd);
                isoCmd.SaveToXml(nodeCmd);
            }
        }


        /// <param name="cmdTemplate">Cmd template</param>
        public void CreateNewCommandFromTemplate(ISOCommand cmdTemplate)
        {

        }


        /// <summary>
        /// Gets the platform type
        /// </summary>
        public PlatformType PlatformType
        {
            get { return _platformType; }
        }

        /// <summary>
        /// Gets list with all commands in this macro
        /// </summary>
        public List<ISOCommand> ListCommands
        {
            get { return _listCommands; }
        }
    }
}
