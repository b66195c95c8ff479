/*
 * Rewrites a layout fragment that holds Dynamic definitions and CellRangeItem grid ranges. Each
 * dynamic that covers more than one cell is copied out to every other covered cell, so each grid
 * cell refers to its own dynamic. Convert loads the dynamics into m_dictDynNodes and the range
 * items into m_dictRangeItems, numbering both from 1 in document order. It then expands the ranges
 * into per-cell GridCell objects in m_dictVirtualGrid. AdjustDynamics edits the cells' link IDs
 * and adds cloned dynamics. CreateOutput merges equal cells back into ranges and writes the
 * dynamics in ID order, replacing the old Data children.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using System.Diagnostics;

namespace Solnolia.JVDotNetApplications.CommonUtilities
{
    /// <summary>
    /// Converter exposed to COM. Convert fills the three dictionaries and the row and column counts
    /// in a fixed order: read dynamics and ranges, build the grid, adjust the links, then write the
    /// output. The helper methods depend on the state left by the step before them.
    /// </summary>
    [ComVisible(true), Guid("1AF5AABD-3DAC-4b1a-BC9D-51028EBDA810")]
    [ClassInterface(ClassInterfaceType.None)]
    public class JVERTGridNodeConverter : IJVERTGridNodeConverter
    {
        /// <summary>
        /// Grid height and width, each one more than the largest index any range item covers.
        /// CreateGridCells raises them through the setters, and the AdjustDynamics and CreateOutput
        /// loops use them as bounds.
        /// </summary>
        protected int m_nRowCount = 0;
        protected int m_nColCount = 0;


        /// <summary>
        /// Returns the rewritten inner XML of the fragment. It returns an empty string when the
        /// fragment has no Data/Dynamics/Dynamic element. Malformed input makes LoadXml throw, and
        /// the exception is passed on to the caller.
        /// </summary>
        public string Convert(string sNodeXml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The caller passes a fragment with no single root of its own, so it is wrapped in
            // RootNode to make it loadable, and all XPath queries below are relative to that
            // wrapper.
            xmlDoc.LoadXml("<?xml version=\"1.0\"?><RootNode>" + sNodeXml + "</RootNode>");

            if (xmlDoc.DocumentElement == null)
            {
                return "";
            }

            // An empty result ends the conversion early, so nothing below runs without at least
            // one dynamic, and Data/Dynamics is then known to exist.
            XmlNodeList dynList = xmlDoc.DocumentElement.SelectNodes("Data/Dynamics/Dynamic");
            if (dynList.Count < 1)
            {
                return "";
            }

            //// take dynios from xml and store them in dictionary m_dictDynNodes by IDValue
            
            int dynIdValue = 1; // default start, old Xml may have errors in IDs we will not take this in respect but create a new correct list

            // Each Dynamic gets the next ID from 1 in document order. The IDs therefore form a run
            // with no gaps, which CreateOutput relies on when it writes entries until the first
            // missing key.
            foreach (XmlNode dyn in dynList)
            {
                XmlNodeList dynIos = dyn.SelectNodes("DynIOItems/DynIOItem");

                // Each dictionary entry is a list so that a grouped dynamic can keep all its
                // DynIOItem children under one ID.
                List<XmlNode> dynIOItems= new List<XmlNode>();

                // grouped dynIOs
                if (dyn.Attributes["Type"] != null && dyn.Attributes["Type"].InnerText == "1")
	            {
		            foreach (XmlNode dynIO in dynIos)
		            {
			             dynIOItems.Add(dynIO);
		            }
	            }
                else // just one dynIO
                {
                    // A non-grouped dynamic is stored as the Dynamic element itself. CreateOutput
                    // tells the two kinds apart by the node name DynIOItem.
                    dynIOItems.Add(dyn);
                }

                // With three Dynamic elements the keys become 1, 2 and 3. The range items refer to
                // these numbers through key positions 13 to 15.
                m_dictDynNodes[dynIdValue++] = dynIOItems;
            }

            XmlNodeList crlList = xmlDoc.DocumentElement.SelectNodes("Data/CellRangeItems/CellRangeItem");
            dynIdValue = 1; // default start, old Xml may have errors in IDs we will not take this in respect but create a new correct list

            // Range items are numbered in the same way. Their numbers only order the grid build
            // and are not written back.
            foreach (XmlNode crl in crlList)
            {
                // Parses the RangeN attributes and the pipe-separated key list of this element.
                GridCellRangeItem gcri = new GridCellRangeItem(crl);
                m_dictRangeItems[dynIdValue++] = gcri;
            }

            // create virtual grid to store links between grid cells and singled xml-dynios
            CreateVirtualGrid();

            //// adjust the links of all virtual grid cell to single xml-dynios, cell to cell
            AdjustDynamics();

            //// create xml string from virtual grid connections and grouped dynios
            string sGridRangeItems = "";
            string sDynamics = "";
            
            // Both strings come back as complete CellRangeItems and Dynamics elements built from
            // the adjusted grid and dynamic lists.
            CreateOutput(out sGridRangeItems, out sDynamics);

            XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("Data");
            if(!String.IsNullOrEmpty(sGridRangeItems) && !String.IsNullOrEmpty(sDynamics))
            {
                // store new CellRanges and Dynios in xml instead of old
                XmlDocument xtmp = new XmlDocument();
                // Both fragments are parsed under one temporary root so that each can be found by
                // name and imported into xmlDoc. ImportNode is needed because nodes cannot move
                // between documents directly.
                xtmp.LoadXml("<Root>" + sGridRangeItems + sDynamics + "</Root>");
                          
                XmlNode cellRangeNew = xmlDoc.ImportNode(xtmp.DocumentElement.SelectSingleNode("CellRangeItems"), true);
                XmlNode dynNew = xmlDoc.ImportNode(xtmp.DocumentElement.SelectSingleNode("Dynamics"), true);

                XmlNode rangeNodeOld = xmlDoc.DocumentElement.SelectSingleNode("Data/CellRangeItems");
                if (rangeNodeOld != null)
                {
                    // The new CellRangeItems is appended after the remaining children of Data. Its
                    // position among the other children therefore changes from the input.
                    node.RemoveChild(rangeNodeOld);
                }
                node.AppendChild(cellRangeNew);


                XmlNode dynNodeOld = xmlDoc.DocumentElement.SelectSingleNode("Data/Dynamics");
                // No null check is needed here because the early return above guarantees that
                // Data/Dynamics exists.
                node.RemoveChild(dynNodeOld);
                node.AppendChild(dynNew);

                // Returning the inner XML strips the RootNode wrapper, so the caller gets a
                // fragment of the same shape it passed in.
                return xmlDoc.DocumentElement.InnerXml;
            }
            else
            {
                return "";
            }

        }



        /// <summary>
        /// dynamic nodes are sorted by ID
        /// </summary>
        public Dictionary<int, List<XmlNode>> DynNodes
        {
            // Used by range items and the adjust step. New entries are added past the largest key,
            // so the keys stay a run starting at 1.
            get { return m_dictDynNodes; }
        }

        /// <summary>
        /// Key is JVConvert.MakeLong(row, col). Only cells covered by some range item are present,
        /// so lookups are guarded with ContainsKey.
        /// </summary>
        public Dictionary<int, GridCell> VirtualGrid
        {
            get { return m_dictVirtualGrid; }
        }

        /// <summary>
        /// Set from GridCellRangeItem.CreateGridCells as cells are added. It only grows.
        /// </summary>
        public int RowCount
        {
            get { return m_nRowCount; }
            set { m_nRowCount = value; }
        }

        public int ColCount
        {
            get { return m_nColCount; }
            set { m_nColCount = value; }
        }

        /// <summary>
        /// create one cell per gridcell and set links for the different kind of dynamics
        /// </summary>
        private void CreateVirtualGrid()
        {
            // Each range item writes its cells into VirtualGrid. A cell covered by more than one
            // item keeps the GridCell of the item processed last.
            foreach (int nRangeItemId in m_dictRangeItems.Keys)
            {
                m_dictRangeItems[nRangeItemId].CreateGridCells(this);
            }
        }


        /// <summary>
        /// Walks every grid position and, for each cell that links to a dynamic spanning several
        /// cells, gives every other covered cell its own link. IO, color-change and visibility
        /// links are handled separately. The dictionaries are changed during the walk, so cells
        /// visited later see links set by earlier cells.
        /// </summary>
        private void AdjustDynamics()
        {
            // here we store the dynio link links between different cells on the grid view instead of different xml-dynios
            for (int nRow = 0; nRow < m_nRowCount; nRow++)
            {
                for (int nCol = 0; nCol < m_nColCount; nCol++)
                {
                    int LongCell = JVConvert.MakeLong(nRow, nCol);
                    // Positions inside the bounds that no range covers are logged and skipped.
                    if (!m_dictVirtualGrid.ContainsKey(LongCell))
                    {
                        Trace.TraceError("AdjustDynamics() => Invalid Cell: (" + nRow.ToString() + "/" + nCol.ToString() + ")\n");
                        continue;
                    }

                    GridCell cell = m_dictVirtualGrid[LongCell];
                                     
                    //
                    // construct dynios links
                    //
                    if (cell.DynIOLinkID > 0)
                    {
                        // An ID without a dictionary entry is logged and skipped, because
                        // masterNodes stays null.
                        List<XmlNode> masterNodes = null;
                        if (!m_dictDynNodes.ContainsKey(cell.DynIOLinkID))
                        {
                            Trace.TraceError("AdjustDynamics() => Invalid DynIOLinkID: "+ cell.DynIOLinkID.ToString() +"\n");
                        }
                        else
                        {
                            masterNodes = m_dictDynNodes[cell.DynIOLinkID];
                        }
                        
                        if(masterNodes != null && masterNodes.Count > 0)
                        {
                            // all dynios from master cell
                            int nMNodeCnt = 0; // for group nodes we must consider all of the dyni os
                            // In a grouped dynamic each DynIOItem may carry its own range, so
                            // every item is spread separately.
                            foreach (XmlNode dynio in masterNodes)
                            {
                                // For a DynIOItem the range is read as a property, and otherwise
                                // it is read from the Range attribute.
                                Range clientRange = new Range(dynio);

                                // Only a valid multi-cell range is spread. A copy whose Range was
                                // set to -1,-1,-1,-1 parses as invalid, so copies made below are
                                // not spread again when their own cell is visited.
                                if (clientRange.IsValid && !clientRange.IsSingleCell)
                                {
                                    // for group nodes we must consider all of the dyni os for certain range in all instances!
                                    for (int nClientCol = clientRange.StartCol; nClientCol <= clientRange.EndCol; nClientCol++)
                                    {
                                        for (int nClientRow = clientRange.StartRow; nClientRow <= clientRange.EndRow; nClientRow++)
                                        {
                                            // Skips the master cell, so its own list is left
                                            // unchanged.
                                            if (nClientRow != nRow || nClientCol != nCol) // no corelation to itself
                                            {
                                                int LongClientCell = JVConvert.MakeLong(nClientRow, nClientCol);
                                                if (!m_dictVirtualGrid.ContainsKey(LongClientCell))
                                                {
                                                    Trace.TraceError("AdjustDynamics() => Invalid ClientCell:  (" + nClientRow.ToString() + "/" + nClientCol.ToString() + ")\n");
                                                    continue;
                                                }

                                                GridCell cellClient = m_dictVirtualGrid[LongClientCell];

                                                // A client that already links to a different list
                                                // gets the copy appended to that list. A client with
                                                // no link, or with the master's own link, falls to
                                                // the else branch and gets a new list.
                                                if (cellClient.DynIOLinkID > 0 && cellClient.DynIOLinkID != cell.DynIOLinkID) // client has already a linked dynio (list), not the master's own
                                                {
                                                    if (!m_dictDynNodes.ContainsKey(cellClient.DynIOLinkID))
                                                    {
                                                        Trace.TraceError("AdjustDynamics() => Invalid DynamikLink (" + cellClient.DynIOLinkID.ToString() + ") for ClientCell:  (" + nClientRow.ToString() + "/" + nClientCol.ToString() + ")\n");
                                                    }
                                                    else
                                                    {
                                                        // add copy of dynio (master) with new coordinates to the existing list (client)
                                                        List<XmlNode> clientNodes = m_dictDynNodes[cellClient.DynIOLinkID];
                                                        // The deep clone is given an empty range and a
                                                        // RangeMaster of the form 1|row,col that points back
                                                        // to the master cell. Its ID and Name follow the
                                                        // list's new length, so with two entries already
                                                        // present the copy becomes ID 3 and DynIO3.
                                                        XmlNode clientDynio= dynio.CloneNode(true);
                                                        XmlUtils.SetPropertyValue(clientDynio, "Range", "-1,-1,-1,-1", false);
                                                        XmlUtils.SetPropertyValue(clientDynio, "RangeMaster", "1|" + nRow.ToString() + "," + nCol.ToString(), false);
                                                        XmlUtils.WriteAttribute(clientDynio, "ID", (clientNodes.Count + 1).ToString());
                                                        XmlUtils.WriteAttribute(clientDynio, "Name", "DynIO" + (clientNodes.Count + 1).ToString());
                                                        clientNodes.Add(clientDynio);
                                                    }
                                                }
                                                else // there are no dynios 
                                                {
                                                    // create new dynio list for client and take a copy from master with new coordinates
                                                    XmlNode clientDynio = dynio.CloneNode(true);
                                                    // Same rewrite as in the append branch, but the copy
                                                    // starts a new single-entry list.
                                                    XmlUtils.SetPropertyValue(clientDynio, "Range", "-1,-1,-1,-1", false);
                                                    XmlUtils.SetPropertyValue(clientDynio, "RangeMaster", "1|" + nRow.ToString() + "," + nCol.ToString(), false);
                                                    
                                                    // max id + 1
                                                    int newID=1;
                                                    // Finds the largest key plus one, whatever the
                                                    // enumeration order. With keys 1, 2 and 3, newID
                                                    // goes 1 to 2, then 3, then 4. With an empty
                                                    // dictionary it stays 1.
                                                    foreach (int nID in m_dictDynNodes.Keys)
                                                    {
                                                        if (newID <= nID)
                                                        {
                                                            newID = nID+1;
                                                        }
                                                    }

                                                    List<XmlNode> clientNodes = new List<XmlNode>();
                                                    clientNodes.Add(clientDynio);
                                                    m_dictDynNodes[newID] = clientNodes;
                                                    // The client now links to the new list, so when it
                                                    // is visited as a master its copies are skipped by
                                                    // the invalid-range check.
                                                    cellClient.DynIOLinkID = newID;
                                                }
                                            }
                                        }
                                    }                                    
                                }
                                nMNodeCnt++;
                            }
                        }
                    }

                    //
                    // constuct brightness links
                    //
                    if (cell.DynColorChangeLinkID > 0)
                    {
                        // Color-change links use only the first node of the master list for the
                        // range and the content.
                        List<XmlNode> masterNodes = null;
                        if (!m_dictDynNodes.ContainsKey(cell.DynColorChangeLinkID))
                        {
                            Trace.TraceError("AdjustDynamics() => Invalid DynColorChangeLinkID: " + cell.DynColorChangeLinkID.ToString() + "\n");
                        }
                        else
                        {
                            masterNodes = m_dictDynNodes[cell.DynColorChangeLinkID];
                        }

                        if (masterNodes != null && masterNodes.Count > 0)
                        {
                            // for this condition the master range node (content) is tkn
                            XmlNode masterNode = masterNodes[0];

                            // The range is read the same way as for IO links, depending on whether
                            // the node is a DynIOItem.
                            Range clientRange = new Range(masterNode);

                            if (clientRange.IsValid && !clientRange.IsSingleCell)
                            {
                                for (int nClientCol = clientRange.StartCol; nClientCol <= clientRange.EndCol; nClientCol++)
                                {
                                    for (int nClientRow = clientRange.StartRow; nClientRow <= clientRange.EndRow; nClientRow++)
                                    {
                                        if (nClientRow != nRow || nClientCol != nCol) // no corelation to itself
                                        {
                                            int LongClientCell = JVConvert.MakeLong(nClientRow, nClientCol);
                                            if (!m_dictVirtualGrid.ContainsKey(LongClientCell))
                                            {
                                                Trace.TraceError("AdjustDynamics() => Invalid ClientCell:  (" + nClientRow.ToString() + "/" + nClientCol.ToString() + ")\n");
                                                continue;
                                            }

                                            GridCell cellClient = m_dictVirtualGrid[LongClientCell];

                                            // Only clients without a color-change link are filled
                                            // in, so an existing link is never replaced.
                                            if (cellClient.DynColorChangeLinkID == 0)
                                            {
                                                // create new master node
                                                XmlNode clientDynio = masterNode.CloneNode(true);
                                                // Here Range and FirstCellOfRange are written as
                                                // attributes of the clone, and the IO branch's
                                                // RangeMaster property is not used.
                                                XmlUtils.WriteAttribute(clientDynio, "Range", "-1,-1,-1,-1");
                                                XmlUtils.WriteAttribute(clientDynio, "FirstCellOfRange", nRow.ToString() + "," + nCol.ToString());

                                                // search for the node as combi of <range><content> node, if found DynColorChangeLinkID=key
                                                int combiNodeID = FindSameDynNode(clientDynio);

                                                // FindSameDynNode lets every client of the same
                                                // master share one dictionary entry, because the
                                                // clones have the same XML. A new ID is made only
                                                // for the first client.
                                                if (combiNodeID < 0)
                                                {
                                                    // max id + 1
                                                    
                                                    foreach (int nID in m_dictDynNodes.Keys)
                                                    {
                                                        // Starts from -1, so with keys 1 to 4 the result is
                                                        // 5. The master's entry exists, so the dictionary is
                                                        // not empty here.
                                                        if (combiNodeID <= nID)
                                                        {
                                                            combiNodeID = nID + 1;
                                                        }
                                                    }

                                                    List<XmlNode> clientNodes = new List<XmlNode>();
                                                    clientNodes.Add(clientDynio);
                                                    m_dictDynNodes[combiNodeID] = clientNodes;
                                                }                                                

                                                // The client now links either to the shared entry
                                                // that was found or to the new one.
                                                cellClient.DynColorChangeLinkID = combiNodeID;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //
                    // constuct visibility links
                    //
                    if (cell.DynVisibilityLinkID > 0)
                    {
                        // Visibility links follow the color-change pattern but go through every
                        // master node. The first node whose range covers a client sets the link,
                        // and later nodes skip that client because its ID is then nonzero.
                        List<XmlNode> masterNodes = null;
                        if (!m_dictDynNodes.ContainsKey(cell.DynVisibilityLinkID))
                        {
                            Trace.TraceError("AdjustDynamics() => Invalid DynVisibilityLinkID: " + cell.DynVisibilityLinkID.ToString() + "\n");
                        }
                        else
                        {
                            masterNodes = m_dictDynNodes[cell.DynVisibilityLinkID];
                        }

                        if (masterNodes != null && masterNodes.Count > 0)
                        {
                            // all dynios from master cell
                            foreach (XmlNode masterNode in masterNodes)
                            {
                                // Each master node carries its own range.
                                Range clientRange = new Range(masterNode);

                                if (clientRange.IsValid && !clientRange.IsSingleCell)
                                {
                                    // for group nodes we must consider all of the dyni os for certain range in all instances!
                                    for (int nClientCol = clientRange.StartCol; nClientCol <= clientRange.EndCol; nClientCol++)
                                    {
                                        for (int nClientRow = clientRange.StartRow; nClientRow <= clientRange.EndRow; nClientRow++)
                                        {
                                            if (nClientRow != nRow || nClientCol != nCol) // no corelation to itself
                                            {
                                                int LongClientCell = JVConvert.MakeLong(nClientRow, nClientCol);
                                                if (!m_dictVirtualGrid.ContainsKey(LongClientCell))
                                                {
                                                    Trace.TraceError("AdjustDynamics() => Invalid ClientCell:  (" + nClientRow.ToString() + "/" + nClientCol.ToString() + ")\n");
                                                    continue;
                                                }

                                                GridCell cellClient = m_dictVirtualGrid[LongClientCell];

                                                // An existing visibility link on the client is kept.
                                                if (cellClient.DynVisibilityLinkID == 0)
                                                {
                                                    // create new master node
                                                    XmlNode clientDynio = masterNode.CloneNode(true);
                                                    XmlUtils.WriteAttribute(clientDynio, "Range", "-1,-1,-1,-1");
                                                    XmlUtils.WriteAttribute(clientDynio, "FirstCellOfRange", nRow.ToString() + "," + nCol.ToString());

                                                    // search for the node as combi of <range><content> node, if found DynVisibilityLinkID=key
                                                    int combiNodeID = FindSameDynNode(clientDynio);

                                                    if (combiNodeID < 0)
                                                    {
                                                        // max id + 1

                                                        foreach (int nID in m_dictDynNodes.Keys)
                                                        {
                                                            if (combiNodeID <= nID)
                                                            {
                                                                combiNodeID = nID + 1;
                                                            }
                                                        }

                                                        List<XmlNode> clientNodes = new List<XmlNode>();
                                                        clientNodes.Add(clientDynio);
                                                        m_dictDynNodes[combiNodeID] = clientNodes;
                                                    }

                                                    cellClient.DynVisibilityLinkID = combiNodeID;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// finds the same xml-dynio, all attributes and childs
        /// </summary>
        private int FindSameDynNode(XmlNode newDynNode)
        {
            // Returns the key of the first single-node list whose OuterXml is identical to the
            // given node, or -1 when there is none. Grouped lists never match, and any difference
            // in attributes or attribute order counts as different.
            foreach (int i in m_dictDynNodes.Keys)
            {
                List<XmlNode> dynNodes = m_dictDynNodes[i];
                // A string comparison of the full serialized XML, so attribute values must match
                // exactly, including the FirstCellOfRange coordinates.
                if (dynNodes.Count == 1 && dynNodes[0].OuterXml == newDynNode.OuterXml)
                {
                    return i;
                }
            }

            return -1;

        }
        /// <summary>
        /// create xml dynamci nodes and range items from virtual grid
        /// </summary>
        private void CreateOutput(out string sGridRangeItems, out string sDynamics)
        {
            // Builds the CellRangeItems XML by merging cells in each column, then the Dynamics XML
            // in ID order. Link IDs in the range keys therefore match the 1-based positions of the
            // Dynamic elements.
            sGridRangeItems = "";
            sDynamics = "";

            // range items
            // here we store the links between different cells on the grid view instead of different xml-dynios
            List<GridCellRangeItem> newRangeItems = new List<GridCellRangeItem>();
            bool bStop=false;

            // Runs once. The inner loops always reach the last row and column together, which sets
            // bStop.
            while (!bStop)
            {
                // Bounds are inclusive, so one extra column and row past the counts are checked.
                // Those positions hold no cells and are skipped by ContainsKey.
                for (int nCol = 0; nCol <= m_nColCount; nCol++)
                {
                    string sContentData = "";
                    Range range = new Range();

                    for (int nRow = 0; nRow <= m_nRowCount; nRow++)
                    {
                        // Missing cells neither start nor end a run. Cells above and below a gap
                        // with equal data still merge into one range that spans the gap.
                        if (m_dictVirtualGrid.ContainsKey(JVConvert.MakeLong(nRow, nCol)))
                        {
                            // first cell value
                            string sContentDataNew = m_dictVirtualGrid[JVConvert.MakeLong(nRow, nCol)].RangeData;
                            // The first cell of the column starts a run. For example, column 0
                            // with rows 0 and 1 holding A and row 2 holding B gives the ranges
                            // 0,0,1,0 for A and 2,0,2,0 for B.
                            if (String.IsNullOrEmpty(sContentData))
                            {
                                sContentData = sContentDataNew;
                                range = new Range();
                                range.StartRow = nRow;
                                range.StartCol = nCol;
                                range.EndRow = nRow;
                                range.EndCol = nCol;
                            }
                            else
                            {
                                // same attributes, same range item
                                if (sContentData == sContentDataNew)
                                {
                                    // Equal RangeData extends the run downward. RangeData includes
                                    // the cell's three link IDs, so cells that AdjustDynamics gave
                                    // separate dynamics stop merging.
                                    range.EndRow = nRow;
                                    range.EndCol = nCol;
                                }
                                else // new range item, first write old
                                {
                                    // The finished run is stored with its key string.
                                    // GridCellRangeItem parses the string back into keys.
                                    newRangeItems.Add(new GridCellRangeItem(sContentData, range));

                                    // set new data
                                    sContentData = sContentDataNew;                                    
                                    range = new Range();
                                    range.StartRow = nRow;
                                    range.StartCol = nCol;
                                    range.EndRow = nRow;
                                    range.EndCol = nCol;
                                }
                            }                                                      
                        }

                        // The loops always reach this cell last, so the outer while stops after
                        // one pass.
                        if (nRow == m_nRowCount && nCol == m_nColCount)
                        {
                            bStop = true;
                        }
                    }

                    // at the end of each col write old
                    if (!String.IsNullOrEmpty(sContentData) && range.IsValid)
                    {
                        // Writes the last open run of the column. Runs never cross columns, so
                        // each output range is one column wide.
                        newRangeItems.Add(new GridCellRangeItem(sContentData, range));
                    }
                }
            }

            // fill the xml strings with created newRangeItems and newDynamics
            StringBuilder sbrcr = new StringBuilder();
            // The output always has this wrapper, even with no ranges.
            sbrcr.Append("<CellRangeItems>");
            foreach (GridCellRangeItem rx in newRangeItems)
            {
                sbrcr.Append(rx.toXml());
            }
            sbrcr.Append("</CellRangeItems>");
            sGridRangeItems = sbrcr.ToString();            

            // dynios                      
            StringBuilder sbr = new StringBuilder("<Dynamics>");
            // Walks IDs upward from 1 and stops at the first missing key. The keys run without
            // gaps because Convert numbers from 1 and new entries take the largest key plus one.
            int nIdx = 1;
            while (true)
            {
                if (!m_dictDynNodes.ContainsKey(nIdx))
                {
                    break;
                }

                List<XmlNode> dynios = m_dictDynNodes[nIdx];

                bool bResNode = false;
                bool bFirst = true;
                
                foreach (XmlNode dyn in dynios)
                {
                    // The Type 1 group wrapper opens at the first DynIOItem in the list. A list
                    // holding a Dynamic element is written as it is, with no wrapper.
                    if (dyn.Name == "DynIOItem" & bFirst)
                    {
                        bFirst = false;
                        bResNode = true;
                        sbr.Append("<Dynamic Type=\"1\"><DynIOItems>"); // group node
                    }

                    // Each node is written as its full serialized XML, including the cloned copies
                    // with their rewritten attributes.
                    sbr.Append(dyn.OuterXml);
                }

                if (bResNode) // group node
                {
                    sbr.Append("</DynIOItems></Dynamic>");
                }
                nIdx++;
            }
            sbr.Append("</Dynamics>");

            sDynamics = sbr.ToString();
        }

        /// <summary>
        /// Key is the dynamic ID from 1. The value is the group's DynIOItems or the single Dynamic
        /// element.
        /// </summary>
        protected Dictionary<int, List<XmlNode>> m_dictDynNodes = new Dictionary<int, List<XmlNode>>();
        /// <summary>
        /// Keyed by input order from 1. Used only to build the grid.
        /// </summary>
        protected Dictionary<int, GridCellRangeItem> m_dictRangeItems = new Dictionary<int, GridCellRangeItem>();
        /// <summary>
        /// Key is MakeLong(row, col). The value is the cell's GridCell.
        /// </summary>
        protected Dictionary<int, GridCell> m_dictVirtualGrid = new Dictionary<int, GridCell>();
    }


    /// <summary>
    /// The virtualGrid consists of single cells, here we store the new xml dynios links
    /// </summary>
    [ComVisible(false)]
    public class GridCell
    {
        /// <summary>
        /// Copies the item's three link IDs so that AdjustDynamics can change them per cell without
        /// touching the other cells of the same item.
        /// </summary>
        public GridCell(int nRow, int nCol, GridCellRangeItem RangeItem)
        {
            m_nRow = nRow;
            m_nCol = nCol;
            m_RangeItem = RangeItem;

            // The item's getters return 0 when the key list is too short, which means no link.
            m_nDynIOLinkID = m_RangeItem.DynIOLinkID;
            m_nDynVisibilityLinkID = m_RangeItem.DynVisibilityLinkID;
            m_nDynColorChangeLinkID = m_RangeItem.DynColorChangeLinkID;                        
        }

        /// <summary>
        /// Written by AdjustDynamics to point this cell at its own copy of a dynamic.
        /// </summary>
        public int DynIOLinkID
        {
            get { return m_nDynIOLinkID; }
            set { m_nDynIOLinkID = value; }
        }

        public int DynColorChangeLinkID
        {
            get { return m_nDynColorChangeLinkID; }
            set { m_nDynColorChangeLinkID = value; }
        }

        public int DynVisibilityLinkID
        {
            get { return m_nDynVisibilityLinkID; }
            set { m_nDynVisibilityLinkID = value; }
        }

        /// <summary>
        /// create range item writer old range items
        /// </summary>
        public string RangeData
        {
            // Writes this cell's link IDs into positions 13 to 15 of the shared key list, then
            // joins all keys with pipes. Each call overwrites those positions before reading them,
            // so sharing the list between cells gives each cell its own string. A list with fewer
            // than 16 keys makes the indexer throw.
            get
            {
                // set keys
                m_RangeItem.Keys[13] = m_nDynIOLinkID;
                m_RangeItem.Keys[14] = m_nDynColorChangeLinkID;
                m_RangeItem.Keys[15] = m_nDynVisibilityLinkID;


                // get range item xml string
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // For example, keys 0|...|7|0|0 joined give the string that CreateOutput compares
                // and that SetKeys later splits.
                foreach (int i in m_RangeItem.Keys)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append("|");
                    }
                    sb.Append(i);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Shared by every cell the item covers. Its Keys list is changed by RangeData.
        /// </summary>
        protected GridCellRangeItem m_RangeItem;        

        protected int m_nDynIOLinkID;
        protected int m_nDynVisibilityLinkID;
        protected int m_nDynColorChangeLinkID;

        protected int m_nRow = -1;
        protected int m_nCol = -1;
    }

    /// <summary>
    /// One cell-range entry: a list of rectangles plus a pipe-separated integer key list. Positions
    /// 13, 14 and 15 of the key list hold the IO, color-change and visibility link IDs.
    /// </summary>
    [ComVisible(false)]
    public class GridCellRangeItem
    {
        /// <summary>
        /// Used by CreateOutput for one merged run. There is no XML node, and keys come from the
        /// RangeData string.
        /// </summary>
        public GridCellRangeItem(string sKeys, Range range)
        {
            m_xmlNode = null;
            AddRange(range);
            SetKeys(sKeys);
        }
        /// <summary>
        /// Reads Range1, Range2 and so on until the first missing or empty attribute, then the keys
        /// from the inner text. A null node leaves both lists empty.
        /// </summary>
        public GridCellRangeItem(XmlNode node)
        {
            m_xmlNode = node;

            if (m_xmlNode == null)
            {
	            return;
            }

            //ranges
	        int ix = 1;
	        // Numbering must have no gaps. Range3 is not read when Range2 is absent.
	        while(true)
	        {
		        string sRange = XmlUtils.ReadAttribute(m_xmlNode,"Range" + ix.ToString());
                if (String.IsNullOrEmpty(sRange))
		        {
					break;
		        }
		        // The counter advances even when the range is invalid, so an invalid RangeN is
		        // dropped without ending the scan.
		        ix++;
		        Range range = new Range(sRange);
                if (range.IsValid)
		        {
                    m_listRanges.Add(range);
		        }
	        }

			// The inner text is split on pipes, and each part is converted with JVConvert.toInt.
			// Empty text still yields one key.
			string sKeys = node.InnerText;
			string[] arszValues = sKeys.Split(new char[] { '|' });
			foreach ( string sValue in arszValues)
			{			
                m_listKeys.Add(JVConvert.toInt(sValue));
			}	
        }

        /// <summary>
        /// add box to the grid and index the cell coordinates
        /// </summary>
        public void CreateGridCells(JVERTGridNodeConverter parent)
        {
            // Cells are added for every row and column of every range, inclusive at both ends. Any
            // earlier cell at the same position is replaced.
            foreach (Range range in m_listRanges)
            {
                for (int nRow = range.StartRow; nRow <= range.EndRow; nRow++)
                {
                    for (int nCol = range.StartCol; nCol <= range.EndCol; nCol++)
                    {
                        GridCell cell = new GridCell(nRow, nCol, this);
                        parent.VirtualGrid[JVConvert.MakeLong(nRow, nCol)] = cell;

                        // Keeps the counts at the largest index plus one, so a range ending at row
                        // 4 makes RowCount at least 5.
                        if (nRow + 1 > parent.RowCount)
                            parent.RowCount = nRow + 1;

                        if (nCol + 1 > parent.ColCount)
                            parent.ColCount = nCol +1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when the key list has 13 entries or fewer. Convert treats 0 as no link.
        /// </summary>
        public int DynIOLinkID
        {
            get
            {
                if (m_listKeys.Count > 13)
                {
                    return m_listKeys[13];
                }
                return 0;
            }
        }

        public int DynColorChangeLinkID
        {
            get
            {
                if (m_listKeys.Count > 14)
                {
                    return m_listKeys[14];
                }
                return 0;
            }
        }

        public int DynVisibilityLinkID
        {
            get
            {
                if (m_listKeys.Count > 15)
                {
                    return m_listKeys[15];
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. GridCell.RangeData writes into it directly.
        /// </summary>
        public List<int> Keys
        {
            get { return m_listKeys; }
            set { m_listKeys = value; }
        }
        

        public void AddRange(Range range)
        {
            m_listRanges.Add(range);
        }
        /// <summary>
        /// Replaces all keys with the pipe-separated values. For example, 1|2|3 becomes [1, 2, 3].
        /// </summary>
        public void SetKeys(string sKeys)
        {
            m_listKeys.Clear();

            // get range item xml string
            foreach (string s in sKeys.Split(new char[] { '|' }))
            {
                m_listKeys.Add(JVConvert.toInt(s));
            }
        }

        /// <summary>
        /// Writes the ranges as Range1, Range2 and so on in list order, then the keys joined by
        /// pipes as the element text. This is the same format the XML constructor reads.
        /// </summary>
        public string toXml()
        {
            int nCnt = 1;

            System.Text.StringBuilder sbr = new System.Text.StringBuilder("<CellRangeItem ");
            foreach (Range range in m_listRanges)
            {
                // The numbering follows the list, so the output is always numbered from 1 without
                // gaps.
                sbr.AppendFormat("Range{0}=\"{1}\" ", nCnt++, range.ToString());
            }
            sbr.Append(">");
            
            nCnt = 0;
            foreach (int n in m_listKeys)
            {
                if(nCnt > 0)
                {
                    sbr.Append("|");
                }

                sbr.Append(n);
                nCnt++;
            }
            sbr.Append("</CellRangeItem>");

            return sbr.ToString();
        }


        protected XmlNode m_xmlNode;
        protected List< Range> m_listRanges= new List<Range>();
        protected List<int> m_listKeys = new List<int>();
    }  


    /// <summary>
    /// Rectangle of grid cells, inclusive at both ends. Both corners start at -1, so a Range is
    /// invalid until both are set.
    /// </summary>
    [ComVisible(false)]
    [DebuggerDisplay("StartRow={StartRow}, StartCol={StartCol}, EndRow={EndRow}, EndCol={EndCol}")]
    public class Range
    {
        protected Cell m_nCellStart = new Cell();
        protected Cell m_nCellEnd = new Cell();

        /// <summary>
        /// Leaves both corners invalid. CreateOutput sets the four properties afterwards.
        /// </summary>
        public Range()
        {
        }

        /// <summary>
        /// Parses StartRow,StartCol,EndRow,EndCol, the same order that ToString writes.
        /// </summary>
        public Range(string sRange)
        {
            if (String.IsNullOrEmpty(sRange))
            {
                return;
            }
            string [] sCells = sRange.Split(new char[] { ',' });
	        // Fewer than four parts leaves the range invalid. Extra parts are ignored.
	        if (sCells.Length < 4) 
	        {
		        return;
	        }

		    // Values are converted with JVConvert.toInt16 and then stored as int.
		    short nStartRow = JVConvert.toInt16(sCells[0]);
            short nStartCol = JVConvert.toInt16(sCells[1]);
            short nEndRow = JVConvert.toInt16(sCells[2]);
            short nEndCol = JVConvert.toInt16(sCells[3]);

            m_nCellStart.SetCell(nStartRow, nStartCol);
            m_nCellEnd.SetCell(nEndRow, nEndCol);
        }
        /// <summary>
        /// Reads the range from a DynIOItem property or, for any other node, from the Range
        /// attribute. A null node or a missing or short value leaves it invalid.
        /// </summary>
        public Range(XmlNode node)
        {
	        if(node == null) 
	        {
                return;
	        }

            string sRnage = "";
	        // The choice depends on the node name, so the same kind of data is read differently
	        // for grouped items.
	        if (node.Name == "DynIOItem")
	        {
		        sRnage = XmlUtils.GetPropertyValue(node,"Range");            
                
	        }
	        else
	        {
		        sRnage = XmlUtils.ReadAttribute(node,"Range");
	        }		

            if (String.IsNullOrEmpty(sRnage))
	        {
		        return;
	        }

            string[] sCells = sRnage.Split(new char[] { ',' });
	        if (sCells.Length < 4) 
	        {
		        return;
	        }

            short nStartRow = JVConvert.toInt16(sCells[0]);
            short nStartCol = JVConvert.toInt16(sCells[1]);
            short nEndRow = JVConvert.toInt16(sCells[2]);
            short nEndCol = JVConvert.toInt16(sCells[3]);

            m_nCellStart.SetCell(nStartRow, nStartCol);
            m_nCellEnd.SetCell(nEndRow, nEndCol);

        }

        /// <summary>
        /// False while any coordinate is negative. The value -1,-1,-1,-1, which AdjustDynamics
        /// writes into copies, is therefore invalid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (m_nCellStart.IsValid && m_nCellEnd.IsValid);
            }
        }

        public int StartRow
        {
            set { m_nCellStart.Row = value; }
            get { return m_nCellStart.Row; }
        }

        public int StartCol
        {
            set { m_nCellStart.Col = value; }
            get { return m_nCellStart.Col; }
        }

        public int EndRow
        {
            set { m_nCellEnd.Row = value; }
            get { return m_nCellEnd.Row; }
        }

        public int EndCol
        {
            set { m_nCellEnd.Col = value; }
            get { return m_nCellEnd.Col; }
        }

        /// <summary>
        /// True for a one-cell rectangle. AdjustDynamics does not spread such ranges to other
        /// cells.
        /// </summary>
        public bool IsSingleCell
        {
            get { return (StartRow == EndRow && StartCol == EndCol); }
        }

        /// <summary>
        /// For example, rows 2 to 4 in column 1 give 2,1,4,1, which the string constructor parses
        /// back.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", StartRow, StartCol, EndRow, EndCol);
        }        
    }

    /// <summary>
    /// valid if both (row and col) > -1
    /// </summary>
    [ComVisible(false)]
    [DebuggerDisplay("Row={Row}, Col={Col}")]
    public class Cell
    {
        /// <summary>
        /// Both values start at -1, so a default Cell is invalid.
        /// </summary>
        protected int m_nRow=-1;
        protected int m_nCol=-1;

        public Cell()
        {
        }
        /// <summary>
        /// Both values go through JVConvert.toInt, the same conversion the string constructor uses.
        /// </summary>
        public Cell(int nRow, int nCol)
        {
            m_nRow = JVConvert.toInt(nRow);
            m_nCol = JVConvert.toInt(nCol);
        }

        /// <summary>
        /// Needs at least row,col. An empty or shorter string leaves the cell invalid.
        /// </summary>
        public Cell(string sCell)
        {
            if (String.IsNullOrEmpty(sCell))
            {
                return;
            }
            string[] sCells = sCell.Split(new char[] { ',' });
            if (sCells.Length < 2)
            {
                return;
            }

            m_nRow = JVConvert.toInt(sCells[0]);
            m_nCol = JVConvert.toInt(sCells[1]);
        }

        /// <summary>
        /// Stores the values as given, with no check. Negative values make the cell invalid.
        /// </summary>
        public void SetCell(int nRow, int nCol)
        {
           m_nRow = nRow;
           m_nCol = nCol;           
        }

        public bool IsValid
        {
            get { return (m_nRow > -1 && m_nCol > -1); }
        }

        public int Row
        {
            set { m_nRow = value; }
            get { return m_nRow; }
        }

        public int Col
        {
            set { m_nCol = value; }
            get { return m_nCol; }
        }

    }
}
