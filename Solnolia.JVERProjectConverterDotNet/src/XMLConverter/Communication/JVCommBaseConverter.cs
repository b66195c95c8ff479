/*
 * Rewrites variable references in communication XML into the "@id - name" form used by the
 * converted project. Subclasses share the document, a map from tag names to variables and an
 * optional map from variable object IDs to names. ConvertProperty tries the object-ID map first
 * and falls back to a tag lookup, while ConvertAttribute uses the tag lookup only.
 */
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.Utils;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter.Communication
{
    public abstract class JVCommBaseConverter
    {
        /// <summary>
        /// Null when the constructor receives an object that is not a JVObjectPoolConverter;
        /// NewWorkingDir checks for this and returns an empty string.
        /// </summary>
        private JVObjectPoolConverter _parent;
        protected XmlDocument Document;
        /// <summary>
        /// Looked up by FindVariableFromTag with a trimmed, lowercased tag, so keys only match if
        /// they are stored in lowercase.
        /// </summary>
        protected Dictionary<string, VariableItem> _dictVariablesFromCS;
        /// <summary>
        /// May be null, in which case IsVariableObject reports no match for every ID.
        /// </summary>
        protected Dictionary<uint, string> _listVariables;
        protected PlatformType _ePlatform;

        protected JVCommBaseConverter(object parent, XmlDocument xmlDoc, Dictionary<string,VariableItem> dictVariables, Dictionary<uint,string> listVariables, PlatformType ePlatform)
        {
            _parent = parent as JVObjectPoolConverter;
            Document = xmlDoc;
            _dictVariablesFromCS = dictVariables;
            _listVariables = listVariables;
            _ePlatform = ePlatform;
        }

        protected string NewWorkingDir
        {
            get
            {
                if (_parent == null)
                    return "";
                return _parent.InitialData.NewWorkingDir;
            }
        }

        /// <summary>
        /// The tag is trimmed and lowercased before the lookup, so " Speed " finds the key "speed".
        /// Returns null when no variable has that tag.
        /// </summary>
        protected VariableItem FindVariableFromTag(string sTagName)
        {
            sTagName = sTagName.Trim().ToLower();
            VariableItem varItem;
            if(!_dictVariablesFromCS.TryGetValue(sTagName, out varItem))
                return null;
            return varItem;
        }
        
        protected bool IsVariableObject(uint nObjectID, out string objectName)
        {
            if (_listVariables == null)
            {
                objectName = string.Empty;
                return false;
            }
            return _listVariables.TryGetValue(nObjectID, out objectName);
        }

        protected string CreateVarString(VariableItem varItem)
        {
            return CreateVarString(varItem.ObjectID, varItem.Name);
        }

        protected string CreateVarString(uint varObjectID, string varObjectName)
        {
            return string.Format("@{0} - {1}", varObjectID, varObjectName);
        }

        /// <summary>
        /// The ID property is checked against the ID map first. If there is no match, a leading '@'
        /// is stripped from the tag and the tag is looked up instead. If neither matches, the name
        /// property keeps its old value. The ID property is removed in every case, so calling this
        /// twice on the same node leaves the tag lookup as the only path.
        /// </summary>
        protected void ConvertProperty(XmlNode node, string sPropName, string sValueVariableObjectID)
        {
            string sVarNameTag = XmlUtils.GetPropertyValue(node, sPropName);
            uint nVarObjID = JVConvert.ToUInt(XmlUtils.GetPropertyValue(node, sValueVariableObjectID));
            string name;
            if (IsVariableObject(nVarObjID, out name))
            {
                XmlUtils.SetPropertyValue(node, sPropName, CreateVarString(nVarObjID, name), false);
            }
            else
            {
                sVarNameTag = sVarNameTag.TrimStart('@');
                VariableItem varItem = FindVariableFromTag(sVarNameTag);
                if (varItem != null)
                {
                    XmlUtils.SetPropertyValue(node, sPropName, CreateVarString(varItem), false);
                }
            }

            XmlUtils.RemoveProperty(node, sValueVariableObjectID);
        }

        /// <summary>
        /// Unlike ConvertProperty, no '@' is stripped here. An attribute with no matching variable
        /// is left unchanged.
        /// </summary>
        protected void ConvertAttribute(XmlNode node, string sAttrName)
        {
            string sTag = XmlUtils.GetXmlNodeAttribute(node, sAttrName);
            VariableItem varItem = FindVariableFromTag(sTag);
            if (varItem != null)
            {
                XmlUtils.SetXmlNodeAttribute(node, sAttrName, CreateVarString(varItem));
            }
        }
        
        protected void Log(JVMessagetype eMessagetype, string strMessage)
        {
            _parent.Log(eMessagetype, strMessage);
        }
    }
}
