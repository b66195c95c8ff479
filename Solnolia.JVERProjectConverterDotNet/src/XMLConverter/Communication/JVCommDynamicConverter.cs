/*
 * Rewrites the dynamic-behaviour settings in a converted project XML document so that tags and
 * limit values that refer to variables become variable references built by the base class. Convert
 * runs fixed passes in order: IO, visibility, bargraph, scale, move, rotation and colour change.
 * Each pass selects property sheets by their Name attribute at any depth, and hands each property
 * name and its companion VarObject property name to ConvertProperty. The IO, colour-change and
 * visibility passes also walk the Dynamic2 entries of top-level grid controls. A final pass
 * detaches nested child objects whose JVSID identifies a variable object. All passes edit the
 * Document and look up the variable tables held by the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using Solnolia.JVERProjectConverterDotNet.Utils;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter.Communication
{
    public class JVCommDynamicConverter : JVCommBaseConverter
    {
        /// <summary>
        /// Single entry point for callers: it builds a converter over the given document and
        /// variable tables and runs Convert once.
        /// </summary>
        public static void DoConvert( object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<uint, string> listVariables, PlatformType ePlatform )
        {
            JVCommDynamicConverter converter = new JVCommDynamicConverter( parent, xmlDoc, dictVariables, listVariables, ePlatform );
            converter.Convert();
            return;
        }

        public JVCommDynamicConverter( object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<uint, string> listVariables, PlatformType ePlatform )
            : base( parent, xmlDoc, dictVariables, listVariables, ePlatform )
        {
        }

        /// <summary>
        /// If there is no document or root element, no pass runs and nothing is changed.
        /// </summary>
        protected void Convert()
        {
            if ( Document == null || Document.DocumentElement == null )
            {
                return;
            }

            ConvertDynIO();
            ConvertDynVisibility();
            ConvertDynBargraph();
            ConvertDynScale();
            ConvertDynMove();
            ConvertDynRotation();
            ConvertDynColorChange();
            // Runs after every dynamic pass, so dynamics inside nested child objects are converted
            // before any of those objects are detached.
            RemoveVariablesFromChildObjectsNode();

            return;
        }

        protected void ConvertDynIO()
        {
            // The leading "//" matches these property sheets at any depth, including sheets of
            // nested child objects.
            string xpath = "//" + ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.TEXTIOEX + "']";
            XmlNodeList nodeList = Document.DocumentElement.SelectNodes( xpath );
            foreach ( XmlNode node in nodeList )
            {
                // The path is relative to each matched sheet, so only IO items under that sheet's
                // own DynIOEx/DynIOItems are visited.
                XmlNodeList listDynIOItems = node.SelectNodes( ResXML.DYNIOEX + "/" + ResXML.DYNIOITEMS + "/" + ResXML.DYNIOITEM );
                foreach( XmlNode item in listDynIOItems )
                {
                    ConvertProperty( item, ResXML.TAG, ResXML.TAGVAROBJECT );
                    ConvertProperty( item, ResXML.FACTOR, ResXML.FACTORVAROBJECT );
                    ConvertProperty( item, ResXML.OFFSET, ResXML.OFFSETVAROBJECT );
                    ConvertProperty( item, ResXML.FORMAT, ResXML.FORMATVAROBJECT );
                    ConvertProperty( item, ResXML.MIN, ResXML.MINVAROBJECT );
                    ConvertProperty( item, ResXML.MAX, ResXML.MAXVAROBJECT );
                }
            }

            // The path has no leading "//" and is evaluated from the root element. It therefore
            // matches only grid controls in the root's own Objects list, and only their Dynamic2
            // entries whose Type attribute equals 1.
            xpath = ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + ResXML.CGRIDCONTROL + "']/" + ResXML.PROPERTYSHEET +
                "[@" + ResXML.NAME + "='" + ResXML.ERTGRID + "']/" + ResXML.DATA + "/" + ResXML.DYNAMICS + "/" + ResXML.DYNAMIC2 + "[@" + ResXML.TYPE + "=1]/" + ResXML.DYNIOITEMS + "/" + ResXML.DYNIOITEM;
            nodeList = Document.DocumentElement.SelectNodes( xpath );
            // The grid IO items get the same six property pairs as the property-sheet IO items
            // above.
            foreach ( XmlNode node in nodeList )
            {
                ConvertProperty( node, ResXML.TAG, ResXML.TAGVAROBJECT );
                ConvertProperty( node, ResXML.FACTOR, ResXML.FACTORVAROBJECT );
                ConvertProperty( node, ResXML.OFFSET, ResXML.OFFSETVAROBJECT );
                ConvertProperty( node, ResXML.FORMAT, ResXML.FORMATVAROBJECT );
                ConvertProperty( node, ResXML.MIN, ResXML.MINVAROBJECT );
                ConvertProperty( node, ResXML.MAX, ResXML.MAXVAROBJECT );
            }
        }

        protected void ConvertDynBargraph()
        {
            string xpath = "//" + ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.BARGRAPH + "']";
            XmlNodeList nodeList = Document.DocumentElement.SelectNodes( xpath );
            foreach( XmlNode node in nodeList )
            {
                ConvertProperty( node, ResXML.TAG, ResXML.TAGVAROBJECT );
                // Bargraph min and max pair with the MinVal/MaxVal companion names, not with the
                // MINVAROBJECT/MAXVAROBJECT names used by the IO pass.
                ConvertProperty( node, ResXML.MIN, ResXML.MINVALVAROBJECTID );
                ConvertProperty( node, ResXML.MAX, ResXML.MAXVALVAROBJECTID );
                ConvertProperty( node, ResXML.TARGETVAL, ResXML.TARGETVALVARIABLEOBJECTID );
                ConvertProperty( node, ResXML.POSVALUE, ResXML.POSVALVARIABLEOBJECTID );
            }
        }

        protected void ConvertDynScale()
        {
            string xpath = "//" + ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.SCALE + "']";
            XmlNodeList nodeList = Document.DocumentElement.SelectNodes( xpath );
            foreach ( XmlNode node in nodeList )
            {
                ConvertProperty( node, ResXML.TAGX, ResXML.TAGXVAROBJECT );
                ConvertProperty( node, ResXML.TAGY, ResXML.TAGYVAROBJECT );
                // The X and Y limits pair with companions whose names use H and V, for example
                // TAGMINX with TAGMINHVAROBJECT.
                ConvertProperty( node, ResXML.TAGMINX, ResXML.TAGMINHVAROBJECT );
                ConvertProperty( node, ResXML.TAGMAXX, ResXML.TAGMAXHVAROBJECT );
                ConvertProperty( node, ResXML.TAGMINY, ResXML.TAGMINVVAROBJECT );
                ConvertProperty( node, ResXML.TAGMAXY, ResXML.TAGMAXVVAROBJECT );
                ConvertProperty( node, ResXML.SCALEMINX, ResXML.SCALEMINHVAROBJECT );
                ConvertProperty( node, ResXML.SCALEMAXX, ResXML.SCALEMAXHVAROBJECT );
                ConvertProperty( node, ResXML.SCALEMINY, ResXML.SCALEMINVVAROBJECT );
                ConvertProperty( node, ResXML.SCALEMAXY, ResXML.SCALEMAXVVAROBJECT );
            }
        }

        protected void ConvertDynMove()
        {
            string xpath = "//" + ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.MOVE + "']";
            XmlNodeList nodeList = Document.DocumentElement.SelectNodes( xpath );
            foreach ( XmlNode node in nodeList )
            {
                ConvertProperty( node, ResXML.TAGX, ResXML.TAGXVAROBJECT );
                ConvertProperty( node, ResXML.TAGY, ResXML.TAGYVAROBJECT );
                ConvertProperty( node, ResXML.TAGPOSX1, ResXML.TAGPOSX1VAROBJECT );
                ConvertProperty( node, ResXML.TAGPOSX2, ResXML.TAGPOSX2VAROBJECT );
                ConvertProperty( node, ResXML.TAGPOSY1, ResXML.TAGPOSY1VAROBJECT );
                ConvertProperty( node, ResXML.TAGPOSY2, ResXML.TAGPOSY2VAROBJECT );
                ConvertProperty( node, ResXML.SCREENPOSX1, ResXML.SCREENPOSX1VAROBJECT );
                ConvertProperty( node, ResXML.SCREENPOSX2, ResXML.SCREENPOSX2VAROBJECT );
                ConvertProperty( node, ResXML.SCREENPOSY1, ResXML.SCREENPOSY1VAROBJECT );
                ConvertProperty( node, ResXML.SCREENPOSY2, ResXML.SCREENPOSY2VAROBJECT );
            }
        }

        protected void ConvertDynRotation()
        {
            string xpath = "//" + ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.ROTATION + "']";
            XmlNodeList nodeList = Document.DocumentElement.SelectNodes( xpath );
            foreach ( XmlNode node in nodeList )
            {
                ConvertProperty( node, ResXML.TAG, ResXML.TAGVAROBJECT );
                ConvertProperty( node, ResXML.FACTOR, ResXML.FACTORVAROBJECT );
                ConvertProperty( node, ResXML.OFFSET, ResXML.OFFSETVAROBJECT );
            }
        }

        protected void ConvertDynColorChange()
        {
            string xpath = "//" + ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.COLORCHANGE + "']";
            XmlNodeList nodeList = Document.DocumentElement.SelectNodes( xpath );
            foreach ( XmlNode node in nodeList )
            {
                // The tag is converted first, then the Limits string is handled separately because
                // it packs several limit entries into one value.
                ConvertProperty( node, ResXML.TAG, ResXML.TAGVAROBJECT );

                string sLimits = XmlUtils.GetXmlProperty( node, ResXML.LIMITS );
                int nCountLimits = 0;
                // nCountLimits counts only the entries that had exactly three fields. For
                // "(10;1;2)(@Pump;3;4)" it is 2.
                string sLimitNew = ConvertColorChangeLimit( sLimits, out nCountLimits );
                XmlUtils.SetPropertyValue( node, ResXML.LIMITS, sLimitNew, true );
                // Removes Limit1VarObject up to LimitNVarObject, where N is the number of
                // well-formed entries. For a count of 2, Limit1VarObject and Limit2VarObject are
                // removed.
                for ( int ii = 1; ii <= nCountLimits; ii++ )
                {
                    XmlUtils.RemoveProperty( node, "Limit" + ii.ToString() + "VarObject" );
                }
            }

            // Same root-relative grid path as in the IO pass, but it selects Dynamic2 entries with
            // Type 7. For these, Tag and Limits are XML attributes rather than properties.
            xpath = ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + ResXML.CGRIDCONTROL + "']/" + ResXML.PROPERTYSHEET +
                "[@" + ResXML.NAME + "='" + ResXML.ERTGRID + "']/" + ResXML.DATA + "/" + ResXML.DYNAMICS + "/" + ResXML.DYNAMIC2 + "[@" + ResXML.TYPE + "=7]";
            nodeList = Document.DocumentElement.SelectNodes( xpath );
            foreach ( XmlNode node in nodeList )
            {
                // TrimStart strips every leading '@' before the tag is looked up.
                string sTag = XmlUtils.GetXmlNodeAttribute( node, ResXML.TAG );
                sTag = sTag.TrimStart( '@' );
                VariableItem variable = FindVariableFromTag( sTag );
                if( variable != null )
                {
                    XmlUtils.SetXmlNodeAttribute( node, ResXML.TAG, CreateVarString( variable ) );
                }
                else
                {
                    // Fallback when no variable has this tag: the text before the first '-' is
                    // trimmed and read as an object ID. For example, "12 - Level" gives 12. If
                    // that ID is not a variable object either, the attribute is left unchanged.
                    int nIndex = sTag.IndexOf( '-' );
                    if( nIndex > -1 )
                    {
                        sTag = sTag.Substring( 0, nIndex ).Trim();
                    }
                    uint nObjectId = JVConvert.ToUInt( sTag );
                    string sVarName;
                    if( IsVariableObject( nObjectId, out sVarName ) )
                    {
                        XmlUtils.SetXmlNodeAttribute( node, ResXML.TAG, CreateVarString( nObjectId, sVarName ) );
                    }
                }

                string sLimits = XmlUtils.GetXmlNodeAttribute( node, ResXML.LIMITS );
                int nCountLimits = 0;
                string sLimitNew = ConvertColorChangeLimit( sLimits, out nCountLimits );
                // The attribute is rewritten only when the limit string actually changed. The
                // property-sheet path above writes it back every time.
                if( sLimitNew != sLimits )
                {
                    XmlUtils.SetXmlNodeAttribute( node, ResXML.LIMITS, sLimitNew );
                }
            }
        }

        protected void ConvertDynVisibility()
        {
            // Visibility sheets carry only a tag, so this is the only property pair converted
            // here.
            string xpath = "//" + ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.VISIBLE + "']";
            XmlNodeList nodeList = Document.DocumentElement.SelectNodes( xpath );
            foreach ( XmlNode node in nodeList )
            {
                ConvertProperty( node, ResXML.TAG, ResXML.TAGVAROBJECT );
            }

            // Grid visibility dynamics are the Dynamic2 entries with Type 9. Their Tag attribute
            // is resolved exactly as in the Type 7 colour-change entries: first by tag, then by
            // the numeric object ID before any '-'.
            xpath = ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + ResXML.CGRIDCONTROL + "']/" + ResXML.PROPERTYSHEET +
                "[@" + ResXML.NAME + "='" + ResXML.ERTGRID + "']/" + ResXML.DATA + "/" + ResXML.DYNAMICS + "/" + ResXML.DYNAMIC2 + "[@" + ResXML.TYPE + "=9]";
            nodeList = Document.DocumentElement.SelectNodes( xpath );
            foreach ( XmlNode node in nodeList )
            {
                string sTag = XmlUtils.GetXmlNodeAttribute( node, ResXML.TAG );
                sTag = sTag.TrimStart( '@' );
                VariableItem variable = FindVariableFromTag( sTag );
                if( variable != null )
                {
                    XmlUtils.SetXmlNodeAttribute( node, ResXML.TAG, CreateVarString( variable ) );
                }
                else
                {
                    int nIndex = sTag.IndexOf( '-' );
                    if( nIndex > -1 )
                    {
                        sTag = sTag.Substring( 0, nIndex ).Trim();
                    }
                    uint nObjectId = JVConvert.ToUInt( sTag );
                    string sVarName;
                    if( IsVariableObject( nObjectId, out sVarName ) )
                    {
                        XmlUtils.SetXmlNodeAttribute( node, ResXML.TAG, CreateVarString( nObjectId, sVarName ) );
                    }
                }
            }
        }

        protected string ConvertColorChangeLimit( string sLimits, out int nCountLimits )
        {
            // sentence structure ->  (Value;Color;Color)(Value;Color;Color)...
            string sLimit = "";
            nCountLimits = 0;
            string[] sLimitList = sLimits.Split( ')' );
            foreach ( string sValue in sLimitList )
            {
                // TrimStart removes every leading '(', so "((5;1;2" still yields "5;1;2".
                string sItem = sValue.TrimStart( '(' ).TrimEnd( ')' );
                if ( sItem.Length <= 0 )
                {
                    continue;
                }

                string[] sLimitItem = sItem.Split( ';' );
                if( sLimitItem.Length == 3 )
                {
                    nCountLimits += 1;

                    // Only the value is trimmed; the two colour fields are copied exactly as they
                    // appear, spaces included.
                    string sLimitValue = sLimitItem[0].Trim();
                    string sColor1 = sLimitItem[1];
                    string sColor2 = sLimitItem[2];
                    if( sLimitValue.StartsWith( "@" ) )
                    {
                        string sTag = sLimitValue;
                        // remove '@' from tag-property
                        sTag = sTag.TrimStart( '@' );
                        VariableItem variable = FindVariableFromTag( sTag );
                        if ( variable != null )
                        {
                            // Unlike the Tag attributes, a resolved limit keeps the "@id" form,
                            // not the string built by CreateVarString.
                            sLimit += "(@" + variable.ObjectID.ToString() + ";" + sColor1 + ";" + sColor2 + ")";
                        }
                        else
                        {
                            sLimit += "(" + sLimitValue + ";" + sColor1 + ";" + sColor2 + ")";
                        }
                    }
                    else
                    {
                        sLimit += "(" + sLimitValue + ";" + sColor1 + ";" + sColor2 + ")";
                    }
                }
                else
                {
                    // The error message includes the whole Limits string, not just the bad
                    // fragment. The bad fragment is left out of the rebuilt result and is not
                    // counted.
                    string strTemp = string.Format( Resources.ResErrMsg.INVALID_LIMIT_CONFIG, sLimits );
                    this.Log( Singletons.JVMessagetype.Error, strTemp );
                }
            }

            // When no fragment was well-formed, or the input was empty, the original string is
            // returned as it was. In that case the count stays 0.
            if ( string.IsNullOrEmpty( sLimit ) )
            {
                return sLimits;
            }
            return sLimit;
        }

        protected void RemoveVariablesFromChildObjectsNode()
        {
            // Matches every Object that sits in the Objects list of another Object, at any depth.
            string xpath = "//" + ResXML.OBJECT + "/" + ResXML.OBJECTS + "/" + ResXML.OBJECT;
            XmlNodeList nodeList = Document.DocumentElement.SelectNodes( xpath );
            // The matches are copied into a list first, so removing nodes does not disturb the
            // list being enumerated.
            foreach ( XmlNode node in nodeList.Cast<XmlNode>().ToList() )
            {
                // The JVSID attribute is read as the object ID that IsVariableObject checks
                // against the variable table.
                uint nObjId = JVConvert.ToUInt( XmlUtils.GetXmlNodeAttribute( node, ResXML.JVSID ) );
                string sVarName;
                if ( IsVariableObject( nObjId, out sVarName ) )
                {
                    // The node is detached only if its parent is named Objects and its grandparent
                    // has a non-empty Class attribute. Variable objects under a grandparent with
                    // no Class attribute are kept.
                    if ( node.ParentNode != null && node.ParentNode.Name == ResXML.OBJECTS 
                        && node.ParentNode.ParentNode != null && ! string.IsNullOrEmpty( XmlUtils.GetXmlNodeAttribute( node.ParentNode.ParentNode, ResXML.CLASS ) ) )
                    {
                        node.ParentNode.RemoveChild( node );
                    }
                }
            }
        }
    }
}
