/*
 * Wraps the XML text carried by a drag-and-drop operation and exposes typed values read from it on
 * demand. The constructor parses the string once. Each property first checks IsValid, then reads
 * the root element or one of its children for dynamics, the target object or the variable. The
 * converted result is cached in a field, so later reads skip the XML. The root element name shows
 * whether the drag came from the tag database, the OPC UA browser or the variable grid, and this
 * decides which element describes the variable. SelectDynamic and SilentMode also have setters
 * that write back into the document, so XmlData then returns the updated XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    /// <summary>
    /// Provide a helper class for work with ole drag drop
    /// </summary>
    public class VariableDnDHelper
    {
        #region Member
        /// <summary>
        /// The parsed drag data. It is null when parsing failed, and it has no DocumentElement when
        /// the input was null or empty.
        /// </summary>
        protected XmlDocument m_xmlDoc;
        /// <summary>
        /// Cache for PossibleDynamics, filled by the first read that finds a dynamics element.
        /// </summary>
        private List<DynamicType> _listPossibleDynamics;
        /// <summary>
        /// This field and the other nullable fields below cache a value taken from the XML. Null
        /// means the value has not been read yet or was not found.
        /// </summary>
        private DynamicType? _defaultDynamic;

        protected Guid? m_projectGuid;
        private DynamicType? m_selectDynamicType;
        private Jet32DataTypes? m_variableType;
        private string m_variableEndPoint;

        // Bits of the dragDrop
        private IntPtr m_maskPtr = IntPtr.Zero;
        /// <summary>
        /// Like m_maskPtr above, these pointer caches use IntPtr.Zero to mean "not read yet", so an
        /// attribute whose value is 0 is looked up again on every read.
        /// </summary>
        private IntPtr m_objectPtr = IntPtr.Zero;
        private IntPtr m_proxyPtr = IntPtr.Zero;
        private IntPtr m_variablePtr = IntPtr.Zero;

        /// <summary>
        /// Holds the value given to the SilentMode setter or read earlier from the root attribute.
        /// </summary>
        private bool ? m_bSilentMode;

        private bool? m_isGridObject;
        private bool? m_isXyGraphObject;

        private bool? m_isGridCompatibleVariable;
        private bool? m_isArray;
        private bool? m_isXyGraphCompatibleVariable;
        #endregion

        /// <summary>
        /// Init the helper with some xml data
        /// </summary>
        /// <param name="sXmlData">Valid</param>
        public VariableDnDHelper(string sXmlData)
        {
            // For null or empty input the empty document is kept; IsValid is then false because
            // DocumentElement is null.
            m_xmlDoc = new XmlDocument();
            if (!string.IsNullOrEmpty(sXmlData))
            {
                try
                {
                    m_xmlDoc.LoadXml(sXmlData);
                }
                catch (Exception)
                {
                    // Malformed XML is not rethrown. The null document makes every property return
                    // its fallback value instead.
                    m_xmlDoc = null;
                }
            }
        }

        #region Public Properties BaseData
        /// <summary>
        /// Returns true if xml data was loaded (this not mean that the data seems be valid)
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (m_xmlDoc == null)
                    return false;
                if (m_xmlDoc.DocumentElement == null)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Return the xml data
        /// </summary>
        public string XmlData
        {
            get
            {
                if (!IsValid)
                    return string.Empty;
                // InnerXml includes any changes made through the SelectDynamic and SilentMode
                // setters.
                return m_xmlDoc.InnerXml;
            }
        }

        /// <summary>
        /// Returns the possible Dynamics of drag variable
        /// </summary>
        public List<DynamicType> PossibleDynamics
        {
            get
            {
                if (!IsValid)
                    return new List<DynamicType>();
                // Returns the cached list itself, so changes a caller makes to it persist across
                // later reads.
                if (_listPossibleDynamics != null)
                    return _listPossibleDynamics;

                // Without a dynamics element an empty list is returned and nothing is cached, so
                // the next read searches the XML again.
                var dynamics = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.DYNAMICS) as XmlElement;
                if (dynamics == null)
                    return new List<DynamicType>();

                _listPossibleDynamics = new List<DynamicType>();
                // POSSIBLE holds comma-separated integers; for example, "1,4,7" gives three
                // DynamicType values. An absent attribute reads as "", and Split still returns one
                // element, which JVConvert.toInt then converts.
                foreach (var id in dynamics.GetAttribute(ResXML.POSSIBLE).Split(','))
                {
                    _listPossibleDynamics.Add((DynamicType)(JVConvert.toInt(id)));
                }

                return _listPossibleDynamics;
            }
        }

        /// <summary>
        /// Returns the default dynamic for the drag variable
        /// </summary>
        public DynamicType DefaultDynamic
        {
            get
            {
                // _defaultDynamic is set only further below, after IsValid has passed, so this
                // returns NONE unless a default was cached while the document was valid.
                if (!IsValid)
                    return _defaultDynamic ?? DynamicType.NONE;

                if (_defaultDynamic != null)
                    return (DynamicType)_defaultDynamic;

                var dynamics = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.DYNAMICS) as XmlElement;
                if (dynamics == null)
                    return _defaultDynamic ?? DynamicType.NONE;

                // An absent DEFAULT attribute passes "" to JVConvert.toInt. The converted result
                // is cached in either case.
                _defaultDynamic = (DynamicType)JVConvert.toInt(dynamics.GetAttribute(ResXML.DEFAULT));

                return (DynamicType)_defaultDynamic;
            }
        }

        /// <summary>
        /// Test the drag object is an variable from the tag database
        /// </summary>
        public bool IsFromTagDb
        {
            get
            {
                if (!IsValid)
                    return false;
                // The root element name identifies the drag source. IsFromOpcUa and IsFromVariable
                // test other names the same way.
                return m_xmlDoc.DocumentElement.Name ==ResXML.JDEITEMROOT;
            }
        }

        /// <summary>
        /// Test the drag object is an variable from the OPC UA variable browser
        /// </summary>
        public bool IsFromOpcUa
        {
            get
            {
                if (!IsValid)
                    return false;
                return m_xmlDoc.DocumentElement.Name == ResXML.OPCUAITEM_ROOT;
            }
        }

        /// <summary>
        /// Test the drag object is dragged from variable grid
        /// </summary>
        public bool IsFromVariable
        {
            get
            {
                if (!IsValid)
                    return false;
                return m_xmlDoc.DocumentElement.Name == ResXML.JVSDRAGSOURCEVARGRID;
            }
        }

        /// <summary>
        /// returns the project guid
        /// </summary>
        public Guid ProjectGuid
        {
            get
            {
                if (!IsValid)
                    return Guid.Empty;

                if (m_projectGuid != null) return (Guid) m_projectGuid;

                // Tag database and OPC UA roots store the project id under a different attribute
                // name than the other sources use.
                var guid = m_xmlDoc.DocumentElement.GetAttribute(IsFromTagDb || IsFromOpcUa
                                                         ? ResXML.JVSPROJECTGUID
                                                         : ResXML.PROJECTGUID);

                // Guid.Parse throws FormatException when the attribute is missing (GetAttribute
                // then returns "") or malformed. Nothing is cached in that case.
                m_projectGuid = Guid.Parse(guid);

                return (Guid) m_projectGuid;
            }
        }
        #endregion

        #region Public Properties Dragged object dynamic
        /// <summary>
        /// This property have to contains (dragged from variable grid) the selected dynamic of variable, default is the default dynamic 
        /// </summary>
        public DynamicType SelectDynamic
        {
            // The cached value is checked before IsValid, so a value set earlier is still returned.
            get
            {
                if (m_selectDynamicType != null) return (DynamicType) m_selectDynamicType;
                if (!IsValid) return DynamicType.NONE;

                // Without a dynamics element the cache stays null and NONE is returned, so a later
                // read searches the XML again.
                var dynamics = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.DYNAMICS) as XmlElement;
                if (dynamics != null)
                {
                    m_selectDynamicType =
                        (DynamicType)(JVConvert.toInt(dynamics.GetAttribute(ResXML.SELECTED)));
                }

                return m_selectDynamicType ?? DynamicType.NONE;

            }

            set
            {
                // View check values before the assignment!
                m_selectDynamicType = value;

                // The value is cached before the validity check, so the getter returns it even
                // when the drag data is invalid or empty.
                if (!IsValid) return;

                // update the xml
                var dynamics = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.DYNAMICS) as XmlElement;
                // Writes the number into SELECTED using invariant culture, so XmlData carries the
                // choice. Without a dynamics element only the cache changes.
                dynamics?.SetAttribute(ResXML.SELECTED, ((int)m_selectDynamicType).ToString(CultureInfo.InvariantCulture));
            }
        }
        #endregion

        #region Public Properties Dragged object target  

        public bool SilentMode
        {
            get
            {
                // The value set by the setter or read earlier from the XML wins over the XML.
                if (m_bSilentMode != null) return (bool) m_bSilentMode;
                if (!IsValid) return false;
                
                // Read once from the root's SILENTMODE attribute and then cached.
                m_bSilentMode = JVConvert.toBool(m_xmlDoc.DocumentElement.GetAttribute(ResXML.SILENTMODE));

                return (bool) m_bSilentMode;
            }

            set
            {
                m_bSilentMode= value;
                if (IsValid)
                {
                    // Written to the root as "1" or "0", so XmlData carries the flag.
                    m_xmlDoc.DocumentElement.SetAttribute(ResXML.SILENTMODE,(bool)m_bSilentMode ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Returns the ptr of mask from dragged object
        /// </summary>
        public IntPtr MaskPtr
        {
            get
            {
                if (!IsValid)
                    return IntPtr.Zero;
                if (m_maskPtr != IntPtr.Zero)
                    return m_maskPtr;

                // All three target pointers come from attributes of the same TARGETOBJECT element.
                var target = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.TARGETOBJECT) as XmlElement;
                if (target == null)
                    return IntPtr.Zero;

                // JVConvert.toInt yields an int, so the pointer holds the 32-bit number stored in
                // the attribute.
                m_maskPtr = new IntPtr(JVConvert.toInt(target.GetAttribute(ResXML.MASKPTR)));
                return m_maskPtr;
            }
        }

        /// <summary>
        /// Returns the ptr of Object from dragged object
        /// </summary>
        public IntPtr ObjectPtr
        {
            get
            {
                if (!IsValid)
                    return IntPtr.Zero;
                if (m_objectPtr != IntPtr.Zero)
                    return m_objectPtr;

                var target = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.TARGETOBJECT) as XmlElement;
                if (target == null)
                    return IntPtr.Zero;

                m_objectPtr = new IntPtr(JVConvert.toInt(target.GetAttribute(ResXML.OBJECTPTR)));
                return m_objectPtr;
            }
        }

        /// <summary>
        /// Returns the ptr of Proxy from dragged object
        /// </summary>
        public IntPtr ProxyPtr
        {
            get
            {
                if (!IsValid)
                    return IntPtr.Zero;
                if (m_proxyPtr != IntPtr.Zero)
                   return m_proxyPtr;

                var target = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.TARGETOBJECT) as XmlElement;
                if (target == null)
                    return IntPtr.Zero;

                m_proxyPtr = new IntPtr(JVConvert.toInt(target.GetAttribute(ResXML.PROXYPTR)));
                return m_proxyPtr;
            }
        }
        #endregion

        #region Public Properties Dragged variable            
        /// <summary>
        /// Returns the ptr of variable from dragged object
        /// </summary>
        public IntPtr VariablePtr
        {
            get
            {
                if (!IsValid)
                    return IntPtr.Zero;
                if (m_variablePtr != IntPtr.Zero)
                    return m_variablePtr;

                // Uses the same OBJECTPTR attribute name as ObjectPtr, but reads it from the first
                // VARIABLES/VARIABLE element instead of the target.
                var variable = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.VARIABLES + "/" + ResXML.VARIABLE) as XmlElement;
                if (variable == null)
                    return IntPtr.Zero;

                m_variablePtr = new IntPtr(JVConvert.toInt(variable.GetAttribute(ResXML.OBJECTPTR)));
                return m_variablePtr;

            }
        }

        /// <summary>
        /// Returns the variable type from dragged object
        /// </summary>
        public Jet32DataTypes VariableType
        {
            get
            {
                if (!IsValid)
                    return Jet32DataTypes.INVALID;

                if (m_variableType != null)
                    return (Jet32DataTypes) m_variableType;

                var variable =
                    m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.VARIABLES + "/" + ResXML.VARIABLE) as XmlElement;

                // A missing variable element gives INVALID, and nothing is cached.
                if (variable == null)
                    return Jet32DataTypes.INVALID;

                m_variableType = (Jet32DataTypes)(JVConvert.toInt(variable.GetAttribute(ResXML.JETDATATYPE)));

                return (Jet32DataTypes)m_variableType;
            }
        }



        /// <summary>
        /// OPC UA only: Returns the endpoint of the OPC UA Server.
        /// </summary>
        public string VariableEndpoint
        {
            get
            {
                if (!IsValid)
                    return "";

                if (m_variableEndPoint != null)
                    return m_variableEndPoint;

                var variable =
                    m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.VARIABLES + "/" + ResXML.VARIABLE) as XmlElement;

                if (variable == null)
                    return "";

                // The result of JVConvert.toString is cached unless it is null; a null result
                // makes the next read search the XML again.
                m_variableEndPoint = JVConvert.toString(variable.GetAttribute(ResXML.ENDPOINT));

                return m_variableEndPoint;
            }
        }

        #endregion

        #region Public Properties Checks Colormap     
        /// <summary>
        /// Checks the dragged object is a grid, a grid object is an object with the sz_object_class attribute SOLNOLIA_JVS_GRID
        /// </summary>
        public bool IsGridObject
        {
            get
            {
                if (!IsValid)
                    return false;
                if (m_isGridObject != null)
                    return (bool)m_isGridObject;

                var objectClass = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.TARGETOBJECT) as XmlElement;
                if (objectClass == null)
                    return false;

                // string.Equals compares ordinally and is case-sensitive. The result, true or
                // false, is cached.
                var sObjectClass = JVConvert.toString(objectClass.GetAttribute(ResXML.OBJECTCLASS));
                m_isGridObject = sObjectClass.Equals(ResComponents.CGRIDCONTOL);


                return (bool)m_isGridObject;
            }
        }

        /// <summary>
        /// Checks the dragged object is xy-graph, a xy-graph object is an object with the sz_object_class attribute SOLNOLIA_JVS_XYGRAPH
        /// </summary>
        public bool IsXyGraphObject
        {
            get
            {
                if (!IsValid)
                    return false;
                if (m_isXyGraphObject != null)
                    return (bool)m_isXyGraphObject;

                var objectClass = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.TARGETOBJECT) as XmlElement;
                if (objectClass == null)
                    return false;

                // Same lookup as IsGridObject, but compared against the xy-graph class name.
                var sObjectClass = JVConvert.toString(objectClass.GetAttribute(ResXML.OBJECTCLASS));
                m_isXyGraphObject= sObjectClass.Equals(ResComponents.CXYGRAPH);


                return (bool)m_isXyGraphObject;
            }
        }

        /// <summary>
        /// Checks the dragged object is a grid compatible variable.
        /// </summary>
        public bool IsGridCompatibleVariable {
            get
            {
                if (!IsValid)
                    return false;
                if (m_isGridCompatibleVariable != null)
                    return (bool)m_isGridCompatibleVariable;

                XmlElement variable;

                // The element that carries the flag depends on the source: a tag database item, an
                // OPC UA child element, or the first grid variable.
                if (IsFromTagDb)
                {
                    variable = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.JDEITEMLIST2 + "/" + ResXML.TAGDBITEM)
                        as XmlElement;
                }
                else if (IsFromOpcUa)
                {
                    variable =
                        m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.ISARRAYGRIDCOMPATIBLE) as XmlElement;
                    // If the OPC UA element is missing, variable stays null and the check below
                    // returns false without caching anything.
                    if (variable != null)
                    {
                        // OPC UA has another way to check if the variable is grid compatible
                        m_isGridCompatibleVariable =string.IsNullOrEmpty(variable.InnerText);
                        return (bool) m_isGridCompatibleVariable;
                    }
                }
                else
                {
                    variable = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.VARIABLES + "/" + ResXML.VARIABLE)
                        as XmlElement;
                }

                if (variable == null)
                    return false;
                // For the other sources the flag is an attribute, converted by JVConvert.toBool.
                m_isGridCompatibleVariable = JVConvert.toBool(variable.GetAttribute(ResXML.ISARRAYGRIDCOMPATIBLE));

                return (bool)m_isGridCompatibleVariable;
            }
        }

        /// <summary>
        /// Checks the dragged object is an array variable
        /// </summary>
        public bool IsArray
        {
            get
            {
                if (!IsValid)
                    return false;
                if (m_isArray != null)
                    return (bool)m_isArray;

                XmlElement variable;

                if (IsFromTagDb)
                {
                    variable = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.JDEITEMLIST2 + "/" + ResXML.TAGDBITEM)
                        as XmlElement;
                }
                else if (IsFromOpcUa)
                {
                    variable = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.DIMENSIONS) as XmlElement;
                    if (variable != null)
                    {
                        // OPC UA has another way to check if the variable is an array
                        m_isArray = !string.IsNullOrEmpty(variable.InnerText) && variable.InnerText.IndexOf('[') > -1;
                        return (bool) m_isArray;
                    }
                }
                else
                {
                    variable = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.VARIABLES + "/" + ResXML.VARIABLE)
                        as XmlElement;
                }
                if (variable == null)
                    return false;
                // Any non-empty ARRAYFIELDJET32DATATYPE attribute marks an array; the value itself
                // is not inspected.
                m_isArray = !string.IsNullOrEmpty(variable.GetAttribute(ResXML.ARRAYFIELDJET32DATATYPE));

                return (bool)m_isArray;
            }
        }

        /// <summary>
        /// Uses the same three-way lookup as IsGridCompatibleVariable, but with the xy-graph
        /// compatibility name. For OPC UA, empty element text again means compatible, and a missing
        /// element or variable gives false without caching.
        /// </summary>
        public bool IsXyGraphCompatibleVariable
        {
            get
            {
                if (!IsValid)
                    return false;
                if (m_isXyGraphCompatibleVariable != null)
                    return (bool)m_isXyGraphCompatibleVariable;

                XmlElement variable;

                if (IsFromTagDb)
                {
                    variable = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.JDEITEMLIST2 + "/" + ResXML.TAGDBITEM)
                        as XmlElement;
                }
                else if (IsFromOpcUa)
                {
                    variable =
                        m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.ISARRAYXYGRAPHCOMPATIBLE) as XmlElement;
                    if (variable != null)
                    {
                        // OPC UA has another way to check if the variable is xy-graph compatible
                        m_isXyGraphCompatibleVariable = string.IsNullOrEmpty(variable.InnerText);
                        return (bool)m_isXyGraphCompatibleVariable;
                    }
                }
                else
                {
                    variable = m_xmlDoc.DocumentElement.SelectSingleNode(ResXML.VARIABLES + "/" + ResXML.VARIABLE)
                        as XmlElement;
                }

                if (variable == null)
                    return false;
                m_isXyGraphCompatibleVariable =
                    JVConvert.toBool(variable.GetAttribute(ResXML.ISARRAYXYGRAPHCOMPATIBLE));

                return (bool)m_isXyGraphCompatibleVariable;
            }
        }
        #endregion
    }
}
