/*
 * Builds an event template from an XML event-template node: a numeric ID, a name, comma-separated
 * parameter names, a list of conditional parameters and an optional description. Init puts every
 * property back to its empty defaults. Both constructors call Init first, so an instance is usable
 * even when Parse is skipped or rejects the node. IsConditional is derived from the
 * conditional-parameter list rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.Common.JetViewSystem.Platforms
{
    public class JVEventTemplate
    {
    
        public int ID
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public List<string> Parameters
        {
            get;
            private set;
        }


        public bool UseParameters
        {
            get;
            private set;
        }

        public bool IsConditional
        { 
            get 
            {
                // An event counts as conditional as soon as one conditional parameter has been
                // parsed.
                return EventConditionalParameters.Count > 0;
            } 
        }

        public List<JVEventConditionalParameter> EventConditionalParameters
        {
            get;
            private set;
        }

        #region Constructor

        public JVEventTemplate()
        {
            Init();
        }

        public JVEventTemplate(XmlNode xmlPlatformNode)
        {
            Init();
            Parse(xmlPlatformNode);
        }

        #endregion

        #region Methods

        public void Init()
        {
            ID = 0;
            Name = "";
            Description = "";
            Parameters = new List<System.String>();
            UseParameters = true;
            EventConditionalParameters = new List<JVEventConditionalParameter>();
        }

        public void Parse(XmlNode xmlPlatformNode)
        {
            // A node with any other name is ignored, and the values set before the call stay in
            // place.
            if (xmlPlatformNode.Name != ResXML.EVENTTEMPLATE)
            {
                return;
            }

            //---------------------------------------------------------------
            // Get the event ID and name
            //-------------------------------------------------------
            ID = JVConvert.toInt(xmlPlatformNode.Attributes[ResXML.ID].Value, -1);
            // The node must carry both the ID and name attributes; the indexer returns null for a
            // missing attribute, and reading Value from null throws.
            Name = xmlPlatformNode.Attributes[ResXML.NAME].Value;

            //----------------------------------------------------------------
            // Get the event parameters
            //--------------------------------------------
            Parameters = new List<string>();
            XmlAttribute nodeAttribute = xmlPlatformNode.Attributes[ResXML.PARAMETER];
            if (nodeAttribute != null)
            {
                UseParameters = true;
                // Entries are neither trimmed nor filtered: "Start, Stop" gives "Start" and "
                // Stop", and an empty attribute gives one empty name.
                string[] arParams = nodeAttribute.Value.Split(',');
                foreach (string sParam in arParams)
                    Parameters.Add(sParam);
            }

            //----------------------------------------------------------------
            // Get the Conditional Parameters, if any
            //-------------------------------------
            EventConditionalParameters = new List<JVEventConditionalParameter>();

            // Only conditional-parameter elements nested under the conditional-parameters
            // container are read, and each must carry both a name and a type attribute.
            XmlNodeList nodeList = xmlPlatformNode.SelectNodes(ResXML.CONDITIONALPARAMTERERS + "/" + ResXML.CONDITIONALPARAMTERER);

            if (nodeList != null)
            {
                foreach (XmlNode conditionalParamterer in nodeList)
                {
                    string name = conditionalParamterer.Attributes[ResXML.NAME].Value;
                    string type = conditionalParamterer.Attributes[ResXML.TYPE].Value;

                    EventConditionalParameters.Add(new JVEventConditionalParameter(name, type));
                }
            }

            //----------------------------------------------------------------
            // Get the event description
            //-----------------------
            Description = string.Empty;
            XmlNode descriptionNode = xmlPlatformNode.SelectSingleNode(ResXML.DESCRIPTION);
            // The description is the value of the first child node, normally its text; if that
            // child is an element, its Value is null and the description stays empty.
            if (descriptionNode != null && descriptionNode.FirstChild != null && descriptionNode.FirstChild.Value != null)
            {
                Description = descriptionNode.FirstChild.Value;
            }
        }

        #endregion
    }
}
