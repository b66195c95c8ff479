/*
 * Keeps a list of JVIPAdress logins and stores them as a series of child elements, one per entry,
 * each holding that entry's attributes. WriteXml puts each entry's attributes into its own
 * element. ReadXml walks the child nodes and lets each new JVIPAdress take its attributes from the
 * node the reader is on. Because JVIPAdress.ReadXml never moves the reader, this loop does all the
 * advancing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    /// <summary>
    /// Class storing and handling logins for IP adresses. This class also
    /// serializes and deserializes the typical password stuff which Iom's will
    /// store in there! Caution: NOT IRT-able!
    /// </summary>
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class JVIPAdressList : IXmlSerializable
    {
        /// <summary>
        /// The element name is used for each entry on write; ReadXml does not check it when
        /// reading.
        /// </summary>
        private const string JVIPAdress = "JvIpAdress";

        /// <summary>
        /// A public, replaceable list: ReadXml swaps in a new instance instead of clearing this
        /// one.
        /// </summary>
        public List<JVIPAdress> IPAdressArray = new List<JVIPAdress>();

        /// <summary>
        /// does not take a more specific SecurityTransparent method
        /// Currently the XmlSerializer ignores this. This only affects the security attribute inference engine
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// does not take a more specific SecurityTransparent method
        /// Currently the XmlSerializer ignores this. This only affects the security attribute inference engine
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            try
            {
                // When the reader is not on a start element the list is left untouched.
                if (reader.IsStartElement())
                {
                    IPAdressArray = new List<JVIPAdress>();
                    // A self-closing wrapper is consumed, leaving an empty list.
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        return;
                    }
                    // Every node up to the first end element becomes an entry, each built from the
                    // attributes of the node the reader is on.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            // The wrapper's end tag is consumed, so the caller's reader ends up
                            // past this element.
                            reader.ReadEndElement();
                            break;
                        }
                        JVIPAdress address = new JVIPAdress();
                        address.ReadXml(reader);
                        IPAdressArray.Add(address);
                    }
                }
            }
            catch (Exception exc)
            {
                // On an error the exception is traced and the list keeps the entries read so far.
                Trace.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// does not take a more specific SecurityTransparent method
        /// Currently the XmlSerializer ignores this. This only affects the security attribute inference engine
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (JVIPAdress address in IPAdressArray)
            {
                // Each entry's attributes go into their own element, which ReadXml walks back in
                // the same order.
                writer.WriteStartElement(JVIPAdress);
                address.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }
}
