/*
 * Parses platform XML text into a static document and answers XPath lookups on its root: feature
 * and component flags, numeric attributes, key codes, DynIO target nodes, empty-value rules,
 * extern macro variable defaults and hidden event parameters. Load must run first, since several
 * lookups use the root without a null check. Load always leaves a root, which is an empty
 * JetView-Platform element if parsing fails. It rebuilds the reserved STX keyword list and empties
 * the key code cache, but leaves the lazily filled key flag table and empty-value cache as they
 * are. Default DynIO targets come from the current project's platform template, not from this
 * document.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
    public class PlatformMgr
    {

        public static void Load(string sContent)
        {
            // Both are rebuilt from the new document; otherwise cached key code nodes from an
            // earlier document would be returned for the new platform.
            m_listReservedSTXKeyWords.Clear();
            m_dictKeyCodes.Clear();

            m_xmlDoc = new XmlDocument();
            // Resetting the root lets the null check below catch a parse failure, which leaves it
            // unset.
            m_xmlRoot = null;

            try
            {
                m_xmlDoc.LoadXml(sContent);
                m_xmlRoot = m_xmlDoc.DocumentElement;
            }
            catch (Exception e)
            {
                ErrorLogger.Log(3004,0);
                System.Diagnostics.Trace.TraceError(e.Message);
            }

            //if os eines der obigen versagt
            if (m_xmlRoot == null)
            {
                // This fallback root makes IsValid true after every Load, so later lookups can use
                // m_xmlRoot and simply find no nodes.
                m_xmlDoc.LoadXml("<JetView-Platform></JetView-Platform>");
                m_xmlRoot = m_xmlDoc.DocumentElement;
            }

            //Create a string list of all reserved stx names (methods, events, properties, statements, modules-names)
            if (m_xmlRoot != null)
            {
                // The reserved names are one comma-separated text inside the CallSTXFunction
                // command; without that node the list stays empty and no name counts as reserved.
                XmlNode nodeStxNames = m_xmlRoot.SelectSingleNode("Commands/Command[@Name='CallSTXFunction']/ReservedKeywords");
                if (nodeStxNames != null)
                {
                    string[] reservedStxNames = nodeStxNames.InnerText.Split(',');
                    foreach (string sStxName in reservedStxNames)
                    {
                        // Entries are lower-cased, trimmed and deduplicated so
                        // IsReservedSTXKeyWord can match case-insensitively; for example "If, THEN
                        // ,if" yields "if" and "then".
                        string sItem = sStxName.ToLower();
                        sItem = sItem.Trim();

                        if (!m_listReservedSTXKeyWords.Contains(sItem))
                        {
                            m_listReservedSTXKeyWords.Add(sItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Normalizes the query the same way Load does, so " While " and "WHILE" both match a
        /// stored "while".
        /// </summary>
        public static bool IsReservedSTXKeyWord(string sItem)
        {
            string sSuchElement = sItem.ToLower();
            sSuchElement = sSuchElement.Trim();

            return m_listReservedSTXKeyWords.Contains(sSuchElement);
        }

        public static bool IsValid
        {
            get{ return m_xmlDoc != null && m_xmlRoot != null; }
        }
        public static XmlElement Root
        {
            get{ return m_xmlRoot; }
        }
        public static string PlatformName
        {
            // Before Load the root is null, so IsValid is false, the name is "Unknown platform"
            // and the ID below is 0.
            get { return IsValid? XmlUtils.GetXmlNodeAttribute(m_xmlRoot,"Name") : "Unknown platform"; }
        }
        public static int PlatformID
        {
            get { return IsValid ? JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(m_xmlRoot, "PlatformID")) : 0; }
        }

        /// <summary>
        /// Returns the regular expression text for file names, or an empty string when the platform
        /// defines none.
        /// </summary>
        public static string GetRegExForFilenameValidation()
        {
            XmlNode nodeRegEx = m_xmlRoot.SelectSingleNode("JVER/RegExForFilenameValidation");
            if (nodeRegEx != null)
            {
                return nodeRegEx.InnerText;
            }

            return "";
        }

        public static bool IsEnabled( string sFeature )
        {
            return IsEnabled(sFeature, false);
        }
        /// <summary>
        /// Looks up General/Feature by name and reads its Enabled attribute; a missing feature
        /// gives bDefault. The name goes straight into the XPath, so a name containing an
        /// apostrophe makes the query invalid; that is logged as error 3003 and also returns
        /// bDefault.
        /// </summary>
        public static bool IsEnabled(string sFeature, bool bDefault)
        {
            try
            {
                XmlNode nodeFeature = m_xmlRoot.SelectSingleNode("General/Feature[@Name='" + sFeature + "']");
                if (nodeFeature != null)
                {
                    return JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(nodeFeature, "Enabled"));
                }
            }
            catch(Exception e)
            {
                ErrorLogger.Log(3003,0, new object[] {sFeature});
                System.Diagnostics.Trace.TraceError(e.Message);
            }
            return bDefault;
        }
        //same as IsEnabled without the "General/Feature" in the xpath query string
        public static bool IsEnabledEx( string sFeature, bool bDefault = false)
        {
            try
            {
                // sFeature is used as the whole XPath relative to the root; unlike IsEnabled, a
                // query error is only traced and not logged.
                XmlNode nodeFeature = m_xmlRoot.SelectSingleNode(sFeature);
                if( nodeFeature != null )
                {
                    return JVConvert.toBool( XmlUtils.GetXmlNodeAttribute(nodeFeature,"Enabled") );
                }
            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.TraceError( e.Message );
            }
            return bDefault;

        }

        public static bool IsEnabled(ObjectsBase objectBase, string feature = "", bool defaultVal = false)
        {
            try
            {
                // With no feature name, the answer is the component's own Enabled flag from
                // IsComponentEnabled, and defaultVal is not consulted.
                if (string.IsNullOrEmpty(feature))
                {
                    return IsComponentEnabled( GetControlTypeName(objectBase));
                }
                else
                {
                    // For example a Pushbutton with feature "Foo" queries
                    // Components/Component[@Name='Button']/Foo; a missing node returns defaultVal.
                    string XPath = string.Format("Components/Component[@Name='{0}']/{1}"
                        , GetControlTypeName(objectBase)
                        , feature);

                    XmlNode nodeFeature = m_xmlRoot.SelectSingleNode(XPath);
                    if(nodeFeature != null)
                    {
                        return JVConvert.toBool( XmlUtils.GetXmlNodeAttribute(nodeFeature,"Enabled"));
                    }
                }
            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.TraceError( e.Message );
            }

            return defaultVal;
        }
        public static bool IsComponentEnabled(string sControlTypeName)
        {
            try
            {
                // A component missing from the platform counts as disabled, whatever default the
                // other lookups use.
                string XPath = string.Format("Components/Component[@Name='{0}']", sControlTypeName);

                XmlNode nodeFeature = m_xmlRoot.SelectSingleNode(XPath);
                if(nodeFeature != null)
                {
                    return JVConvert.toBool( XmlUtils.GetXmlNodeAttribute(nodeFeature,"Enabled"));
                }
                return false;
            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.TraceError( e.Message );
            }

            return false;
        }

        public static bool IsReadOnlyEnabled(ObjectsBase objectsBase, bool defaultVal = false)
        {
            try
            {
                // A missing component node gives defaultVal; when the node exists, its
                // ReadOnlyEnabled attribute decides.
                string XPath = string.Format("Components/Component[@Name='{0}']", GetControlTypeName(objectsBase));

                XmlNode nodeFeature = m_xmlRoot.SelectSingleNode(XPath);
                if(nodeFeature != null)
                {
                    return JVConvert.toBool( XmlUtils.GetXmlNodeAttribute(nodeFeature,"ReadOnlyEnabled"), false);
                }

            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.TraceError( e.Message );
            }

            return defaultVal;
        }

        public static double GetNodeAttributeAsDouble( string sXPathToNode, string sAttrName, double nDefault=0 )
        {
            try
            {
                XmlNode nodeFeature = m_xmlRoot.SelectSingleNode( sXPathToNode );
                if (nodeFeature != null)
                {
                    string sVal = XmlUtils.GetXmlNodeAttribute(nodeFeature, sAttrName);
                    // Text that CanConvertToDouble rejects returns nDefault, as do a missing node
                    // and a failed query.
                    if( !JVConvert.CanConvertToDouble( sVal ))
                    {
                        return nDefault;
                    }
                    return JVConvert.toDouble(sVal);
                }
            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.TraceError( e.Message );
            }

            return nDefault;
        }

        public static bool IsDynBargraphTagOptional( bool bDefault )
        {
            // The tag counts as optional only through the TagIsOptional feature of the Bargraph
            // dynamic whose ID is AllFeatures; without that node the caller's bDefault stands.
            // This lookup has no try block, so a query failure propagates.
            XmlNode nodeFeature = m_xmlRoot.SelectSingleNode("Dynamics/Dynamic[@Name='Bargraph' and @ID='AllFeatures']/Feature[@Name='TagIsOptional']");
            if( nodeFeature != null )
                return JVConvert.toBool( XmlUtils.GetXmlNodeAttribute(nodeFeature,"Enabled") );

            return bDefault;
        }

        /// <summary>
        /// This method is used to get the jetview internal keycode id depending on configured keycode tables. 
        /// </summary>
        /// <param name="sTable">Name der Tabelle in der der KeyCode gesucht wird, aus welcher die Id zurückgegeben wird.</param>
        /// <param name="sKeyCode">The keycode string with or with out shift, i.e "ENTER" or "ENTER+Shift".</param>
        /// <returns>The requested jetview internal keycode.</returns>
        public static int GetKeyCode(string sTable, string sKeyCode)
        {
            // Before Load there is no root, so 0 is returned.
            if (!IsValid)
            {
                return 0;
            }

            if (string.IsNullOrEmpty(sTable))
                sTable = "Table1";     //Table1 ist immer die Standad-Tabelle

            string sShift = "";
            // Only the first two '+' parts are used; for "ENTER+Shift" the key is "ENTER" and
            // sShift is "Shift", while a plain "ENTER" keeps sShift empty.
            string[] parts = sKeyCode.Split('+');
            if (parts.Length > 1)
            {
                sKeyCode = parts[0].Trim();
                sShift = parts[1].Trim();
            }

            XmlNode nodeKey = null;

            // Cache keys are "table|name" in lower case, for example "table1|enter". On a miss,
            // the table is scanned in order and every node visited is cached up to the match, so
            // later lookups of those keys skip the scan; keys after the match stay uncached until
            // a later miss reaches them.
            if( !m_dictKeyCodes.ContainsKey((sTable + "|" + sKeyCode).ToLower()) )
            {
                // sTable is placed directly in the path, so it must be a valid element name such
                // as Table1 or Table2.
                XmlNodeList listKeyCodes = m_xmlRoot.SelectNodes("KeyCodes/" + sTable + "/KeyCode");
                foreach (XmlNode nodeKeyCode in listKeyCodes)
                {
                    string sCurKey = XmlUtils.GetXmlNodeAttribute(nodeKeyCode, "Name");
                    m_dictKeyCodes[(sTable + "|" + sCurKey).ToLower()] = nodeKeyCode;
                    if (sCurKey.ToLower() == sKeyCode.ToLower())
                    {
                        nodeKey = nodeKeyCode;
                        break;
                    }
                }
            }
            else
            {
                nodeKey = m_dictKeyCodes[(sTable + "|" + sKeyCode).ToLower()];
            }


            Int32 nKeyFlag = 0;
            int nKeyCode;
            if (nodeKey != null)
            {
                nKeyCode = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(nodeKey, "Value"));
                // An optional Link child named KeyFlag supplies the flag value that goes with this
                // key.
                XmlNode linkNodeKeyFlag = nodeKey.SelectSingleNode("Link[@Name='KeyFlag']");
                if (linkNodeKeyFlag != null)
                {
                    nKeyFlag = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(linkNodeKeyFlag, "Value"));
                }
            }
            else
            {
                // A key missing from the table falls back to the character code of its upper-cased
                // first letter, so "a" gives 65 ('A').
                nKeyCode = (int)sKeyCode.ToUpper()[0]; 
            }

            //Falls noch Shift angegeben, entsprechendes dazufügen
            if ( sShift.ToLower() == "shift")
            {
                // Shift adds 1 on top of any KeyFlag link value; for example, a link value of 2
                // plus Shift yields 3.
                nKeyFlag += 1;
            }

            // Both values are cast to short and combined by MakeLong into one int; for example,
            // key 65 with Shift combines 65 and 1.
            return JVConvert.MakeLong((short)nKeyCode, (short)nKeyFlag);
        }

        /// <summary>
        /// Dies Methode aehnelt der GetKeyCode-Methode in ibenso wie in der Tabelle ('Table1') nach einem (von den encoder geschriebenen) String ('Enter') sucht, jedoch soll hier fuer die Adaptierung nur die Struktur fuer die KeyTable richtig gestellt werden.
        /// </summary>
        /// <param name="sKeyCode">The keycode string with or with out shift, i.e "ENTER" (!!shift und fn werden hier nicht beachtet).</param>
        /// <param name="sKeyFlags">The Keyflags des jeweility Key, als parameter uebergeben, da jeder EIntrag einzeln in der Bargraphdisplaymask bei der DynIo gespeichert wird.</param>
        /// <param name="nKeyCode">Jetview internes Key in dem der KeyCode gespeichert wird. Runtime mapped selbstständig den eigelanden KeyCode auf den in JetView interens Format.</param>
        /// <param name="nKeyFlags">Jetview interens Key indem die Keyflags gespeichert werden Key = Taste+Fn für PCs.</param>
        public static bool GetKeyCode(string sKeyCode, string sKeyFlags, out int nKeyCode, out int nKeyFlags)
        {
            // The outputs start at 0, so an invalid platform returns false with both zeroed.
            nKeyCode = 0;
            nKeyFlags = 0;

            if (!IsValid)
            {
                return false;
            }

            string sTableName = "Table1";
            // "Fn" selects Table2 and any other flag name selects Table1; the flag name itself is
            // resolved afterwards through the KeyFlags table.
            if (sKeyFlags.ToLower() == "fn")
            {
                sTableName = "Table2";
            }

            XmlNode nodeKey = null;
            // Shares the cache and the scan with the other GetKeyCode, so nodes cached by either
            // overload serve both.
            if (!m_dictKeyCodes.ContainsKey((sTableName + "|" + sKeyCode).ToLower()))
            {
                XmlNodeList listKeyCodes = m_xmlRoot.SelectNodes("KeyCodes/" + sTableName + "/KeyCode");
                foreach (XmlNode nodeKeyCode in listKeyCodes)
                {
                    string sCurKey = XmlUtils.GetXmlNodeAttribute(nodeKeyCode, "Name");
                    m_dictKeyCodes[(sTableName + "|" + sCurKey).ToLower()] = nodeKeyCode;
                    if (sCurKey.ToLower() == sKeyCode.ToLower())
                    {
                        nodeKey = nodeKeyCode;
                        break;
                    }
                }
            }
            else
            {
                nodeKey = m_dictKeyCodes[(sTableName + "|" + sKeyCode).ToLower()];
            }


            if (nodeKey != null)
            {
                nKeyCode = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(nodeKey, "Value"));
                XmlNode linkNodeKeyFlag = nodeKey.SelectSingleNode("Link[@Name='KeyFlag']");
                if (linkNodeKeyFlag != null)
                {
                    nKeyFlags = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(linkNodeKeyFlag, "Value"));
                }
            }
            else
            {
                // Same first-letter fallback as the other overload; for example, "enter" missing
                // from the table gives 69 ('E').
                nKeyCode = (int)sKeyCode.ToUpper()[0];
            }

            // The flag table is built once, on the first call, and maps lower-cased flag names to
            // values; Load does not clear it.
            if (m_dictKeyFlags == null)
            {
                m_dictKeyFlags = new Dictionary<string, int>();
                XmlNodeList listKeyFlags = m_xmlRoot.SelectNodes("KeyCodes/KeyFlags/KeyFlag");
                foreach (XmlNode nodeKeyFlag in listKeyFlags)
                {
                    string sName = XmlUtils.GetXmlNodeAttribute(nodeKeyFlag, "Name").ToLower();
                    int nValue = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(nodeKeyFlag, "Value"), 0);
                    try
                    {
                        // Add throws on a repeated name and the exception is swallowed, so the
                        // first KeyFlag with that name wins.
                        m_dictKeyFlags.Add(sName, nValue);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

            }

            // TryGetValue overwrites nKeyFlags, so any value read from a KeyFlag link above is
            // replaced by the named flag's value, or by 0 when sKeyFlags is not listed. The result
            // therefore reports only whether the flag name is listed, whether or not the key was
            // found.
            return m_dictKeyFlags.TryGetValue(sKeyFlags.ToLower(), out nKeyFlags);
        }

        public static string GetControlTypeName(ObjectsBase control)
        {
            return GetControlTypeName(control.Type);
        }
        /// <summary>
        /// Maps an object type to the Component name used in the platform XML; Pushbutton and
        /// HighlightButton share "Button".
        /// </summary>
        public static string GetControlTypeName(ObjectType type)
        {
            switch(type)
            {
                case ObjectType.Document:       return "Document";
                case ObjectType.Line:       return "Line";
                case ObjectType.Rectangle:       return "Rectangle";
                case ObjectType.Ellipse:       return "Ellipse";
                case ObjectType.Polygon:       return "Polygon";
                case ObjectType.ClosedCurve:       return "ClosedCurve";
                case ObjectType.PolyCurve:       return "PolyCurve";
                case ObjectType.Text:       return "Text";
                case ObjectType.Image:       return "Image";
                case ObjectType.Pushbutton:
                case ObjectType.HighlightButton:       return "Button";
                case ObjectType.Edit:       return "Edit";
                case ObjectType.CheckBox:       return "Checkbox";
                case ObjectType.Listbox:       return "Listbox";
                case ObjectType.ComboBox:       return "Combobox";
                case ObjectType.OptionButton:       return "OptionButton";
                case ObjectType.Group:       return "Group";
                case ObjectType.Frame:       return "Frame";
                case ObjectType.XYGraph:       return "XYGraph";
                case ObjectType.Grid:       return "Grid";
                case ObjectType.Meter:       return "Meter";
                case ObjectType.MeterEx:       return "MeterEx";
                case ObjectType.Slider:       return "Slider";
                case ObjectType.SVGControl:       return "SVGControl";
                case ObjectType.Arc:       return "Arc";
                case ObjectType.LineStyle:       return "LineStyle";
                case ObjectType.FillStyle:       return "FillStyle";
                case ObjectType.FontStyle:       return "FontStyle";
                case ObjectType.Macro:       return "Macro";
                case ObjectType.QRCode:    return "QRCode";
                case ObjectType.Dial:    return "Dial";
                case ObjectType.Pointer:    return "Pointer";
                case ObjectType.VideoControl: return "VideoControl";
                case ObjectType.SoftKey: return "SoftKey";
                case ObjectType.Alarm: return "AlarmControl";
                case ObjectType.NotificationControl: return "NotificationControl";
            }
            // Any other type yields "Unknown", which lookups then use as a component name.
            return "Unknown";
        }

        public static XmlNode GetDynIOXmlNode(ObjectsBase control, DynamicTargetProperty targetProperty)
        {
            //hole standard ziel wenn keins angegeben
            if( targetProperty == DynamicTargetProperty.Invalid)
            {
                // Invalid is replaced by the control's default IO target from the platform
                // template; if that is also Invalid, its numeric value goes into the query
                // unchanged.
                targetProperty = GetDefaultDynIOTargetProp(control);
            }

            string sCtrlName = GetControlTypeName(control);
            // Selects the IO Property whose Value equals the numeric target under the control's
            // Component node; the result is null when any level is missing.
            return m_xmlRoot.SelectSingleNode("Components/Component[@Name='"+sCtrlName+"']/Dynamics/Dynamic[@Name='IO']/TargetProperty/Property[@Value='"+ ((int)targetProperty).ToString() +"']");
        }

        public static bool IsDynIOWriteEnabled(ObjectsBase control, DynamicTargetProperty targetProperty)
        {
            XmlNode nodeDyn = GetDynIOXmlNode(control, targetProperty);
            // A missing node counts as write-enabled, so only an explicit entry can turn writing
            // off.
            return nodeDyn == null || JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(nodeDyn, "WriteEnabled"));
        }
        public static bool IsDynIOHiddenIfImageOrSvgList(ObjectsBase control, DynamicTargetProperty targetProperty)
        {
            XmlNode nodeDyn = GetDynIOXmlNode(control, targetProperty);
            // Likewise, a missing node counts as hidden.
            return nodeDyn == null || JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(nodeDyn, "HideIfImageOrSvgList"));
        }

        public static DynamicTargetProperty GetDefaultDynIOTargetProp(ObjectsBase control)
        {
            string sCtrlName = GetControlTypeName(control);

            // Default targets come from the platform template of the compiler's current project,
            // not from the document loaded here; without a template the result is Invalid.
            var platform = JVPlatformMgr.GetPlatformTemplate(Compiler.m_This.ProjectMgr.Platform);
            if(platform == null)
                return DynamicTargetProperty.Invalid;

            return platform.GetDefaultDynIOTargetProp(sCtrlName);
        }
        public static DynamicTargetProperty GetDefaultDynVisibleTargetProp(ObjectsBase control)
        {
            string sCtrlName = GetControlTypeName(control);

            var platform = JVPlatformMgr.GetPlatformTemplate(Compiler.m_This.ProjectMgr.Platform);
            if(platform == null)
                return DynamicTargetProperty.Invalid;

            return platform.GetDefaultDynVisibleTargetProp(sCtrlName);
        }

        /// <summary>
        /// Die folgende Methode wird dazu verwendet um die Beschreibung eines Zieles in einer IO Dynamik aus der Platform.xml auszulesen,
        /// indem man sowohl das Objekt, als auch den targetProperty verwendet.
        /// </summary>
        /// <param name="control"> Das Objekt von dem die Eigenschaften verwendet werden. </param>
        /// <param name="targetProperty"> Der targetProperty des Objektes. </param>
        /// <returns>Den Beschreidungsstring. Entweder von der Platform.xml oder leer, soll bei diesem Fehler ,falls angegeben, der default-targetProp verwendet werden .</returns>
        public static string GetDynIOTargetProp(ObjectsBase control, DynamicTargetProperty targetProperty)
        {
            string sCtrlName = GetControlTypeName(control);

            var platform = JVPlatformMgr.GetPlatformTemplate(Compiler.m_This.ProjectMgr.Platform);
            if(platform == null)
                return "";

            return platform.GetDynIOTargetProp(sCtrlName, targetProperty);
        }

        /// <summary>
        /// Die folgende Methode wird dazu verwendet um den String des Attributes Hide+keyname des Keys einer IO Dynamik aus der Platform.xml auszulesen.
        /// Im Zuge dessen wird auch intialisiert auf welche Keys eine Empty-Value Überprüfung stattfinden soll.
        /// Letzteres sind:
        ///   all TextOptions im CInputText und COutputText targetProp und den Format-Key
        ///   Format im COutputNumber und falls im CInputNumber im gleichen targetProp.
        /// </summary>
        /// <param name="control"> Das Objekt anhand dessen der Effekt geprüft wird. </param>
        /// <param name="targetProperty">Den targetProperty des Objektes.</param>
        /// <param name="keyName">Der Name des Keys im Objekt.</param>
        /// <returns>Den Zustand, ob dieser leer sein kann oder nicht.</returns>
        public static bool CanDynIOValueBeEmpty(ObjectsBase control, DynamicTargetProperty targetProperty, string keyName)
        {
            // The cache key uses the control's class while the XPath below uses its mapped type
            // name, so classes that map to the same type still get separate entries.
            string sCtrlType = control.Class;

            // For example, a CInputText with target value 1 and key "Format" gets the id
            // "CInputText|IO|1|Format".
            string id = sCtrlType + "|" + "IO" + "|" + (int)targetProperty + "|" + keyName;

            bool bMayStayEmpty;
            if (m_dictMayStayEmptyDynValues.TryGetValue(id, out bMayStayEmpty))
            {
                return bMayStayEmpty;
            }

            string sCtrlName = GetControlTypeName(control);
            XmlNode nodeDyn = m_xmlRoot.SelectSingleNode(string.Format("Components/Component[@Name='{0}']/Dynamics/Dynamic[@Name='IO']/TargetProperty/Property[@Value='{1}']", sCtrlName, (int)targetProperty));
            if (nodeDyn != null)
            {
                // The starting answer is the node's Hide-prefixed attribute for the key, for
                // example HideMin for "Min".
                bMayStayEmpty = JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(nodeDyn, "Hide" + keyName), false);

                if (targetProperty == DynamicTargetProperty.Input) //Pruefung nach Wertyp
                {
                    // For the Input target the control class overrides the attribute: text
                    // controls may leave Format, Min, Max, Offset and Factor empty, and number
                    // controls only Format.
                    if (sCtrlType == "CInputText" || sCtrlType == "COutputText")
                    {
                        if( keyName == "Format" || keyName == "Min" || keyName == "Max" || keyName == "Offset" || keyName == "Factor")
                        {
                            bMayStayEmpty = true;
                        }
                    }
                    else if (sCtrlType == "COutputNumber" || sCtrlType == "CInputNumber")
                    {
                        if( keyName == "Format")
                        {
                            bMayStayEmpty = true;
                        }
                    }

                }

                // Only answers backed by a node are cached; the failed TryGetValue above ensures
                // the id is new, so Add does not throw.
                m_dictMayStayEmptyDynValues.Add(id, bMayStayEmpty);

                return bMayStayEmpty;
            }

            return true; //wenn nicht in der Platform.xml angegeben, standardmaeßig true (wenn für Validierung erstellt dann false setzen)        
        }

        public static string GetExternVarDefaultValue(string sName)
        {
            try
            {
                // sName goes straight into the XPath; an invalid query is caught and gives an
                // empty string, as does a missing variable.
                XmlNode nodeVar = m_xmlRoot.SelectSingleNode("ExternMacroVars/Var[@Name='" + sName + "']");
                if (nodeVar == null)
                    return "";

                return nodeVar.InnerText;
            }
            catch(Exception)
            {
            }

            return "";
        }

        public static List<string> GetHiddenEventParamter(int nEventID)
        {
            List<string> listParams = new List<string>();

            // The ID is compared as an unquoted number, so an attribute written "07" still matches
            // 7.
            XmlNode nodeTemplate = m_xmlRoot.SelectSingleNode("EventTemplates/EventTemplate[@ID=" + nEventID.ToString() + "]");
            if (nodeTemplate != null)
            {
                // Empty entries are dropped but items are not trimmed, so "a,,b" gives a and b,
                // while "a, b" keeps " b" with its space.
                string[] listHiddenParams = XmlUtils.GetXmlNodeAttribute(nodeTemplate, "HiddenParameter").Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string sParam in listHiddenParams)
                {
                    listParams.Add(sParam);
                }
            }
            return listParams;
        }




        /// <summary>
        /// The loaded platform document; the root below is null only before the first Load.
        /// </summary>
        protected static XmlDocument                m_xmlDoc = new XmlDocument();
        protected static XmlElement                 m_xmlRoot = null;
        /// <summary>
        /// Null until the first call of the four-argument GetKeyCode.
        /// </summary>
        protected static Dictionary<string, int>    m_dictKeyFlags = null; 
        /// <summary>
        /// Key code nodes keyed by lower-cased "table|name", shared by both GetKeyCode overloads
        /// and emptied by Load.
        /// </summary>
        protected static Dictionary<string , XmlNode> m_dictKeyCodes = new Dictionary<string , XmlNode>();
        /// <summary>
        /// Cached CanDynIOValueBeEmpty answers keyed by "class|IO|target|key".
        /// </summary>
        protected static Dictionary<string, bool> m_dictMayStayEmptyDynValues = new Dictionary<string, bool>();
        /// <summary>
        /// Reserved STX names, lower-cased and trimmed, rebuilt on every Load.
        /// </summary>
        protected static List<string>               m_listReservedSTXKeyWords = new List<string>();
    }
}
