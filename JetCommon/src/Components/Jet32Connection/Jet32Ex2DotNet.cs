/*
 * Wraps the Jet32 native calls that report the available communication interfaces and controllers,
 * and turns their XML replies into Jet32Interface and Jet32Controller lists. The interface list is
 * cached in a static field on first use. Controller lists are cached per interface name in a
 * static dictionary. Both caches are filled before the native query runs, so later calls return
 * the stored list without calling Jet32 again, even when the first call failed. The remaining
 * helpers translate between type IDs and names, test endianness and return a fixed segment base
 * address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.XPath;
using Solnolia.Jet32DotNet;

namespace Solnolia.Common.Components.Jet32Connection
{
    public static class Jet32Ex2DotNet
    {
        /// <summary>
        /// Null until the first call to GetJet32InfoInterfaceList. Nothing in this class resets it,
        /// so the interface set is read once and then reused.
        /// </summary>
        internal static List<Jet32Interface> _interfaceList;
        /// <summary>
        /// Keyed by interface name with the default ordinal, case-sensitive comparer, so "A" and
        /// "a" are queried and cached separately.
        /// </summary>
        internal static Dictionary<string, List<Jet32Controller>> _dictContollerLists = new Dictionary<string, List<Jet32Controller>>();
        public static List<Jet32Interface> GetJet32InfoInterfaceList()
        {
            if (_interfaceList != null)
            {   
                return _interfaceList;
            }
            
            // The cache is assigned before the native call. When Jet32 returns zero, this call
            // returns null, but the next call finds this empty list at the check above and returns
            // it without retrying.
            _interfaceList = new List<Jet32Interface>();
            try
            {
                StringBuilder strbXMLinterface = new StringBuilder();
                short size = 0;

                // A zero return from the native call is treated as failure; the builder's text is
                // parsed only after a nonzero return.
                if (Jet32.Jet32InfoInterfaceList(ref strbXMLinterface, ref size) == 0)
                {
                    return null;
                }
                
                if ( _interfaceList != null ) 
                {   
                    StringReader xmlStream = new StringReader(strbXMLinterface.ToString());
              
                    if (xmlStream != null)
                    {
                        XPathDocument xmlRoot = new XPathDocument(xmlStream);
                        if (xmlRoot != null)
                        {
                            XPathNavigator navRoot = xmlRoot.CreateNavigator();
                            if (navRoot != null)
                            {
                                // Matches every Interface element directly under any
                                // Jet32Ex2IntList element anywhere in the reply; other elements
                                // are ignored.
                                XPathNodeIterator iterator = navRoot.Select("descendant::Jet32Ex2IntList/Interface");
                                if (iterator != null)
                                {
                                    while (iterator.MoveNext())
                                    {
                                        // GetAttribute returns an empty string for a missing
                                        // attribute. An entry without ID therefore fails the parse
                                        // below and is skipped, while one without Name is kept
                                        // with an empty name.
                                        string Name = iterator.Current.GetAttribute("Name", iterator.Current.NamespaceURI);
                                        string Id = iterator.Current.GetAttribute("ID", iterator.Current.NamespaceURI);
                                        UInt32 nId;

                                        // IDs must be unsigned decimal values within UInt32 range;
                                        // for example "-1" or "4294967296" make TryParse fail, and
                                        // the entry is dropped.
                                        if (UInt32.TryParse(Id, out nId))
                                        {
                                            _interfaceList.Add(new Jet32Interface(nId, Name));
                                        }
                                    }
                                }
                            }
                        }
                    }
                } // _interfaceList != null
            }
            catch (Exception ex)
            {
                // Any exception, such as XPathDocument rejecting malformed XML, ends parsing;
                // entries added before it stay in the cached list that is returned.
                ex.ToString();
            }
            
            return _interfaceList;

        } // GetJet32InfoInterfaceList

        public static List<Jet32Controller> GetJet32InfoControllerList(string strInterfaceName)
        {
            // A cached list is returned without calling Jet32, even an empty one left by a failed
            // query. A null name throws here, outside the try block, because Dictionary rejects
            // null keys.
            if (_dictContollerLists.ContainsKey(strInterfaceName))
            {
                return _dictContollerLists[strInterfaceName];
            }

            List<Jet32Controller> _jet32controllerList = new List<Jet32Controller>();
            // Registered before the query, so a failing query still leaves this empty list in the
            // cache for later calls, while this call itself returns null below.
            _dictContollerLists[strInterfaceName] = _jet32controllerList;
            try
            {
                StringBuilder strbXMLcontroller = new StringBuilder();
                short size = 0;
               
                if (Jet32.Jet32InfoControllerList(strInterfaceName, ref strbXMLcontroller, ref size) == 0)
                {
                    return null;
                }

                StringReader xmlStream = new StringReader(strbXMLcontroller.ToString());
              
                if (xmlStream != null)
                {
                    XPathDocument xmlRoot = new XPathDocument(xmlStream);
                    if (xmlRoot != null)
                    {
                        XPathNavigator navRoot = xmlRoot.CreateNavigator();
                        if (navRoot != null)
                        {
                            // Same parsing as the interface list, but for Controller elements
                            // under Jet32Ex2CtrlList; the ID parsing and skipping rules are
                            // identical.
                            XPathNodeIterator iterator = navRoot.Select("descendant::Jet32Ex2CtrlList/Controller");
                            if (iterator != null)
                            {
                                while (iterator.MoveNext())
                                {
                                    string Name = iterator.Current.GetAttribute("Name", iterator.Current.NamespaceURI);
                                    string Id = iterator.Current.GetAttribute("ID", iterator.Current.NamespaceURI);
                                    UInt32 nId;

                                    if (UInt32.TryParse(Id, out nId))
                                    {
                                        _jet32controllerList.Add(new Jet32Controller(nId, Name));
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            return _jet32controllerList;
        } //GetJet32InfoControllerList

       
 

        public static string GetJet32InterfaceName(UInt32 nInterfaceType)
        {
            // The native call writes into a builder with capacity 200; Trim strips leading and
            // trailing whitespace from whatever it wrote.
            StringBuilder strbInterfaceName = new StringBuilder(200);
            // The UInt32 argument is cast to int unchecked, so values above 2147483647 arrive
            // negative.
            Jet32.Jet32GetInterfaceName((int)nInterfaceType, strbInterfaceName);
            return strbInterfaceName.ToString().Trim();
        }
  
      
        public static string GetJet32ControllerName(UInt32 nControllerType)
        {
            StringBuilder strbControllerName = new StringBuilder(200);
            Jet32.Jet32GetControllerName((int)nControllerType, strbControllerName);
            return strbControllerName.ToString().Trim();
        }
  
     
        public static UInt32 GetJet32InterfaceID(string strInterfaceName)
        {
            // The unchecked cast wraps negative native results, for example -1 becomes 4294967295.
            return (UInt32)Jet32.Jet32GetInterfaceType(strInterfaceName);
        }

        public static UInt32 GetJet32ControllerID(string strControllerName)
        {
            return (UInt32)Jet32.Jet32GetControllerTypeId(strControllerName);
        }

        /// <summary>
        /// Only the exact value 0 counts; Jet32 is not consulted.
        /// </summary>
        public static Boolean IsSerialInterface(int nInterfaceID)
        {
            //Serial Interface ID = Zero
            return (nInterfaceID == 0);
        }

        public static Boolean IsBigEndian(int nControllerType)
        {
            // Any nonzero result from Jet32 counts as big-endian.
            return Jet32.Jet32IsBigEndian(nControllerType) != 0;
        }

        public static int GetSegmentBaseAddress(int nControllerType)
        {
            // Every controller type gets this same value.
            int nSegBaseAddress = 1000000; 
            return nSegBaseAddress;
        }
    }
}
