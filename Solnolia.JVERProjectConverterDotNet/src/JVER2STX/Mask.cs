using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Text;

using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.FileUtils;

namespace Solnolia.JVERProjectConverterDotNet.JVER2STX
{
    /// ----------------------------------------------------------------------
    /// <summary>
    /// Represents a mask of a .jet project
    /// </summary>
    /// <since>
    /// 06.03.2012 14:58:20 
    /// </since>
    /// ------------------------------------------------------------------------
    class Mask
    {
        #region PROPERTIES
        XDocument MaskData { get; set; }
        internal string MaskPath { get; private set; }
        string MaskRelativePath { get; set; }

        // refers to the command services used i.e. all the commerivecs which
        // are in the communication  folder
        internal Dictionary<string, CommService> MaskCommServices
        {
            get { return _maskCommServices; }
        }
        #endregion

        #region FIELDS
        readonly Dictionary<string, CommService> _maskCommServices = new Dictionary<string, CommService>();
        readonly Dictionary<string, string> _objectIds = new Dictionary<string, string>();
        readonly Dictionary<string, string> _eventMacrosObjectIds = new Dictionary<string, string>();
        readonly Dictionary<string, List<XElement>> _eventTagPropertyXmlNodes = new Dictionary<string, List<XElement>>();
        #endregion

        #region CTOR
        internal Mask(string maskPath, string maskRelativePath, string commServicePath, Dictionary<string, CommService> projectCommServices)
        {
            this.MaskPath = maskPath;
            this.MaskRelativePath = maskRelativePath;
            this.MaskData = XDocument.Load(this.MaskPath);
            // The CommService constructor registers itself in this mask's dictionary and in the
            // project-wide one. Its result is not kept here.
            new CommService(commServicePath, Path.GetDirectoryName(this.MaskPath),this._maskCommServices, projectCommServices);
            // These three lookups cache object ids and tag-bearing event properties once, at load
            // time. Later renames depend on these caches matching MaskData.
            this.LoadObjectIds();
            this.LoadEventMacroObjectIds();
            this.LoadEventTagPropertyNodes();
        }
        #endregion

        #region METHODS
        internal void LoadObjectIds()
        {
            var objectIds =
                from component in this.MaskData.Root.Elements(ResXML.COMPONENTS).Elements(ResXML.COMPONENT).Elements(ResXML.OBJECTS).Elements(ResXML.OBJECT)
                select component;
            foreach (XElement objectId in objectIds)
            {
                // Every object is expected to carry the id attribute; an element without it throws
                // NullReferenceException.
                if (!this._objectIds.ContainsKey(objectId.Attribute(ResXML.JVSID).Value))
                {
                    this._objectIds.Add(objectId.Attribute(ResXML.JVSID).Value, objectId.Attribute(ResXML.JVSID).Value);
                }
            }
        }
        internal void LoadEventMacroObjectIds()
        {
            var objectIds =
                from macroProperty in this.MaskData.Root.Elements(ResXML.EVENTS).Elements(ResXML.EVENT).Elements(ResXML.SUBEVENTS).Elements(ResXML.EVENT).Elements(ResXML.PROPERTY)
                where macroProperty.Attribute(ResXML.NAME).Value.Equals(ResXML.MACROS, StringComparison.OrdinalIgnoreCase)
                select macroProperty;
            foreach (XElement objectId in objectIds)
            {
                // The macro property's text is used as an object id into the object pool.
                string id = objectId.Value;
                if (!this._eventMacrosObjectIds.ContainsKey(id))
                {
                    this._eventMacrosObjectIds.Add(id, id);
                }
            }
        }

        /// <summary>
        /// determines all event properties of a given mask which contain
        /// a condition.tag
        /// </summary>
        /// ------------------------------------------------------------------------
        internal void LoadEventTagPropertyNodes()
        {
            var properties =
                from property in this.MaskData.Root.Elements(ResXML.EVENTS).Elements(ResXML.EVENT).Elements(ResXML.SUBEVENTS).Elements(ResXML.EVENT).Elements(ResXML.PROPERTY)
                where property.Attribute(ResXML.NAME).Value.Equals(ResXML.CONDITIONS, StringComparison.OrdinalIgnoreCase)
                select property;

            // finally take the tag from the condition string
            // this condition string can take these forms;
            // each entry is separated by comma
            // tag=Tag_1-Tag_2==0,expresion=True
            // tag=Tag_1_LessOrEquals_Tag_2,expresion=True
            // tag=Tag_1<=Tag_2,expresion=True
            foreach (XElement prop in properties)
            {
                string value = prop.Value;
                // The search is case-insensitive, so TAG= and tag= both match.
                int index = value.IndexOf(ResXML.TAG + "=", StringComparison.OrdinalIgnoreCase);
                if (!index.Equals(-1))
                {
                    // The offset skips "tag=", which assumes the TAG constant has three
                    // characters. The key is the text up to the first comma or comparison
                    // operator, so with tag=Tag_1==0,expression=True the key is Tag_1.
                    value = value.Substring(index + 4).Split(new char[] { ',', '=', '<', '>', '!' })[0];
                    if (!this._eventTagPropertyXmlNodes.ContainsKey(value))
                    {
                        this._eventTagPropertyXmlNodes.Add(value, new List<XElement>());
                    }
                    this._eventTagPropertyXmlNodes[value].Add(prop);
                }
            }
        }
        internal void Save()
        {
            // A write-protected mask file is silently left unsaved.
            if (!JetFileUtils.IsFileWriteProtected(this.MaskPath,true,false))
            {
                XmlUtils.SaveFormatted(this.MaskData, this.MaskPath);
            }
        }

        /// ----------------------------------------------------------------------
        /// <summary>
        /// return if the given .comm file is used by this mask
        /// </summary>
        /// <since>
        /// 06.03.2012 16:41:16 
        /// </since>
        /// ------------------------------------------------------------------------
        internal bool MaskUsesCommService(CommService commService)
        {
            return this._maskCommServices.ContainsKey(commService.CommServicePath);
        }
        /// <summary>
        /// renaming of a tag which referes to a commservice is not possible because there are
        /// already states assigned which must remain assigned, therefore a new tag name 
        /// must be generated and the name of the tag in this mask and all other masks is updated
        /// </summary>
        /// <since>
        /// 15.03.2012 12:10:16 
        /// </since>
        /// ------------------------------------------------------------------------
        internal void RenameTag(string oldTagName, string newTagName, ObjectPool objectPool)
        {
            // The order is mask events first, then object dynamics, then macros. Each step is
            // independent, but all three must run so that no reference is left pointing at the old
            // name.
            this.RenameTagInMaskEvents(oldTagName, newTagName, objectPool);
            this.RenameTagInObjectPoolObjectDynamics(oldTagName, newTagName, objectPool);
            this.RenameTagInObjectPoolMacroes(oldTagName, newTagName, objectPool);
        }
        /// <summary>
        /// raneme tag in meny cases
        /// 2. in the mask properties
        /// the beginning of a condition event propert can look like this:
        /// tag=Tag_1==0 [...] tag=Tag_1_Equals_0
        /// tag=Tag_1&lt;=0 tag=Tag_1_LessOrEquals_0
        /// tag=Tag_1==0,expression=(....)
        /// tag=Tag_1&lt;=Tag_2
        /// </summary>
        /// ------------------------------------------------------------------------
        void RenameTagInMaskEvents(string oldTagName, string newTagName, ObjectPool objectPool)
        {
            if (this._eventTagPropertyXmlNodes.ContainsKey(oldTagName))
            {
                foreach (XElement eventProp in this._eventTagPropertyXmlNodes[oldTagName])
                {
                    string propValue = eventProp.Value;
                    StringBuilder propNewBuilder = new StringBuilder();
                    // rename all
                    foreach (string item in propValue.Split(new char[] { ',' }))
                    {
                        // An item without tag= is copied unchanged. An item with tag= is replaced
                        // by tag=<new name>, followed by any comparison that followed the tag
                        // name in that item.
                        if (item.IndexOf(ResXML.TAG + "=", StringComparison.OrdinalIgnoreCase) == -1)
                        {
                            propNewBuilder.Append(item);
                            propNewBuilder.Append(',');
                        }
                        else
                        {
                            propNewBuilder.Append(RenameTagInConditionItem(item, newTagName));
                            propNewBuilder.Append(',');
                        }
                    }
                    // The rebuilt value is written back as CDATA. The trailing comma that the loop
                    // above always appends is trimmed first.
                    eventProp.Element(ResXML.VALUE).ReplaceAll(new XCData(propNewBuilder.ToString().TrimEnd(new char[] { ',' })));
                }
                // rename the key to the new value
                this._eventTagPropertyXmlNodes.Add(newTagName, this._eventTagPropertyXmlNodes[oldTagName]);
                this._eventTagPropertyXmlNodes.Remove(oldTagName);
            }
            // rename all event properties in the object pool
            objectPool.RenameTagInMaskEvents(oldTagName, newTagName, this.MaskRelativePath);
        }

        /// <summary>
        /// Gives tag=&lt;new name&gt; followed by any comparison that followed the tag name in the
        /// condition item, e.g. "Tag=Pump1==0" becomes "Tag=Pump2==0".
        /// </summary>
        internal static string RenameTagInConditionItem(string item, string newTagName)
        {
            string tagText = item.Substring(item.IndexOf(ResXML.TAG + "=", StringComparison.OrdinalIgnoreCase) + 4);
            int opIndex = tagText.IndexOfAny(new char[] { '=', '<', '>', '!' });
            return string.Format("{0}={1}", ResXML.TAG, newTagName) + (opIndex != -1 ? tagText.Substring(opIndex) : string.Empty);
        }

        private void RenameTagInObjectPoolObjectDynamics(string oldTagName, string newTagName, ObjectPool objectPool)
        {
            foreach (string id in this._objectIds.Keys)
            {
                objectPool.RenameTagInObjectPoolObjectDynamics(oldTagName, newTagName, id);
            }
        }
        private void RenameTagInObjectPoolMacroes(string oldTagName, string newTagName, ObjectPool objectPool)
        {
            foreach (string id in this._eventMacrosObjectIds.Keys)
            {
                objectPool.RenameTagInObjectPoolMacroes(oldTagName, newTagName, id);
            }
        }
        #endregion
    }
}
