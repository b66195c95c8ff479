/*
 * Maps resource references to new ids after the resource renumbering step. Every Resource directly
 * under a Resources element whose text is a key of the supplied map gets the mapped id in upper
 * case; every other such Resource element is deleted. After that, the root's first direct
 * Communication child is removed. Convert runs both steps in this order, logs start and stop,
 * turns exceptions into a logged message and a false result, and saves the document in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.Utils;
using Solnolia.Common.DataTypes.Resources;
using System.Windows;
using Solnolia.Common.DataTypes.JetViewSystem;
using System.Xml.XPath;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal class JVJverIdConverter : CJVBaseConverter
    {
        /// <summary>
        /// Keys are compared with a node's exact inner text under this dictionary's comparer; the
        /// caller's dictionary is used as given.
        /// </summary>
        private readonly Dictionary<string, string> _oldToNewResourceIds;

        internal JVJverIdConverter(SJVConverterInitialData initialData, Dictionary<string, string> oldToNewResourceIds)
            : base(initialData, JVConversionItem.JverId, PlatformType.Undefined)
        {
            _oldToNewResourceIds = oldToNewResourceIds;
        }


        internal override bool Convert()
        {
            bool bRetVal = false;

            Log(JVMessagetype.Start);

            try
            {
                UpdateResourceIds();
                // Runs after the id update, so any Resources inside the Communication node are
                // updated first and then removed with it.
                RemoveCommServiceIds();

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Saving in finally writes whatever was changed before an exception.
                SaveDocument();
            }
            Log(JVMessagetype.Stop);

            return bRetVal;
        }

        protected override void ResolveLinkedItems()
        {
            MessageBox.Show("The method or operation is not implemented.");
        }

        private void UpdateResourceIds()
        {
            if (Document == null) return;
            if (Document.DocumentElement == null) return;

            // Selects Resource elements that are direct children of a Resources element at any
            // depth.
            string sXPath = string.Format("descendant::{0}/{1}", ResXML.RESOURCES, ResXML.RESOURCE);
            System.Xml.XmlNodeList resourceNodes = Document.DocumentElement.SelectNodes(sXPath);

            if (resourceNodes == null)
                return;

            // ToList snapshots the nodes first, so removing nodes inside the loop does not disturb
            // the iteration.
            foreach (XmlNode node in resourceNodes.Cast<XmlNode>().ToList())
            {
                if (_oldToNewResourceIds.ContainsKey(node.InnerText))
                {
                    // Resource is used so update Id
                    node.InnerText = _oldToNewResourceIds[node.InnerText].ToUpper();
                }
                else
                {
                    //JVAlarmservice uses Resources as references to Blocks or Files. Those resources will be removed
                    //here since no meaningful update of the ids is possible.
                    if (node.ParentNode != null)
                        node.ParentNode.RemoveChild(node);
                }
            }
        }

        private void RemoveCommServiceIds()
        {
            if (Document == null) return;
            if (Document.DocumentElement == null) return;

            // A plain child name selects only the first direct Communication child of the root;
            // later ones stay.
            XmlNode oCommNode = Document.DocumentElement.SelectSingleNode(ResXML.COMMUNICATION);
            if (oCommNode != null && oCommNode.ParentNode != null)
            {
                oCommNode.ParentNode.RemoveChild(oCommNode);
            }
        }

    }
}
