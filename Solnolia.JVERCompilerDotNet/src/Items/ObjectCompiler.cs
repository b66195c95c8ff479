/*
 * Builds an in-memory object pool from a JetView XML document and writes it out as compiled
 * collections. A constructor loads the document, or falls back to an empty JetView-ObjectPool
 * root. DoCompileVariables and DoExecute then read every "Objects/Object" node. Each node becomes
 * a typed object, indexed by its JVS-ID and sorted into per-kind lists. Masks, soft key masks and
 * the working set are created only after every object is loaded, and alarm dialog controls are
 * appended last. SaveObjects and SaveMasks then stream the lists, in a fixed order, through a
 * CollectionWriter that also writes an index file.
 */
namespace Solnolia.JVERCompilerDotNet.Items
{
    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.JVERCompilerDotNet.Items;
    using Solnolia.JVERCompilerDotNet.Items.AlarmServiceCompiler;
    using Solnolia.JVERCompilerDotNet.Items.Objects;
    using Solnolia.JVERCompilerDotNet.Items.Objects.Events;
    using Solnolia.JVERCompilerDotNet.Items.Objects.Macros;
    using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
    using Solnolia.JVERCompilerDotNet.Singletons;
    using Solnolia.JVERCompilerDotNet.Utils;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Objekte in Klasse kapseln
    /// </summary>
    public class ObjectCompiler
    {
        #region Members
        /// <summary>
        /// Next ID handed out by GetNextTempLineStyleID, counting down from 24999 and stopping at
        /// 24500.
        /// </summary>
        protected int m_nNextTempLineStyleID = 24999;
        /// <summary>
        /// Next ID handed out by GetNextTempFillStyleID, counting down from 25999 and stopping at
        /// 25500.
        /// </summary>
        protected int m_nNextTempFillStyleID = 25999;
        /// <summary>
        /// Document whose DocumentElement becomes m_xmlRoot; the XmlDocument constructor replaces
        /// this instance when a document is passed in.
        /// </summary>
        protected XmlDocument m_xmlDoc = new XmlDocument();        
        /// <summary>
        /// Created in each constructor with this compiler, so macro commands can resolve objects
        /// through this pool.
        /// </summary>
        private readonly MacroCommandFactory m_MacroCmdFactory;
        /// <summary>
        /// XMLNode for ObjectPool
        /// </summary>
        public XmlElement m_xmlRoot = null;
        /// <summary>
        /// The single working set of the pool; LoadObject rejects a second one, and DoExecute and
        /// SaveMasks skip it while null.
        /// </summary>
        protected WorkingSet m_WorkingSet;
        /// <summary>
        /// Static back-reference that each constructor overwrites, so This always returns the most
        /// recently constructed compiler.
        /// </summary>
        public static ObjectCompiler m_This;
        /// <summary>
        /// List of business layer events
        /// </summary>
        protected List<Event> m_listEvents = new List<Event>();        
        /// <summary>
        /// List of all loaded Macros. These can be called as VT commands.
        /// </summary>
        protected List<ObjectsBase> m_listMacros = new List<ObjectsBase>();
        /// <summary>
        /// List of all loaded Masks.
        /// </summary>
        protected List<ObjectsBase> m_listMask = new List<ObjectsBase>();
        /// <summary>
        /// List of all loaded Soft key Masks.
        /// </summary>
        protected List<ObjectsBase> m_listSoftKeyMask = new List<ObjectsBase>();

        //load deferred
        protected List<VariableBase> m_listVariables = new List<VariableBase>();
        /// <summary>
        /// Variables keyed by their RID cast to uint, filled by LoadVariable and read by
        /// GetVariable; a negative RID wraps to a large uint key.
        /// </summary>
        protected Dictionary<uint, VariableBase> m_dictObjectID2Variable = new Dictionary<uint, VariableBase>();        
        /// <summary>
        /// All created objects without masks.
        /// </summary>
        protected List<ObjectsBase> m_listObjects = new List<ObjectsBase>();
        /// <summary>
        /// Alle erzeugten GUI-Objekte JVS-ID:ObjectBase
        /// </summary>
        protected SortedDictionary<int, ObjectsBase> m_dictObjects = new SortedDictionary<int, ObjectsBase>();
        /// <summary>
        /// Alle erzeugten XML-Nodes JVS-ID:XMLNode
        /// </summary>
        protected SortedDictionary<int, XmlNode> m_dictObjectID2XMLNodes = new SortedDictionary<int, XmlNode>();
        /// <summary>
        /// List of all loaded Line Styles. These are used by GraphicObjekts
        /// </summary>
        protected List<ObjectsBase> m_listLineStyles = new List<ObjectsBase>();
        /// <summary>
        /// List of all loaded Fill Styles. These are used by GraphicObjekts
        /// </summary>
        protected List<ObjectsBase> m_listFillStyles = new List<ObjectsBase>();
        /// <summary>
        /// List of all loaded fonts. These are used by GraphicObjekts.
        /// </summary>
        protected List<ObjectsBase> m_listFonts = new List<ObjectsBase>();
        /// <summary>
        /// Alle erzeugten Control Objekte, die keine Masken, Fenster oder VT-Commands sind.
        /// </summary>
        protected List<ObjectsBase> m_listControls = new List<ObjectsBase>();
        #endregion

        #region public
        /// <summary>
        /// Loads the pool from a file path; a missing or unparsable file leaves an empty pool
        /// instead of throwing.
        /// </summary>
        public ObjectCompiler(Compiler compiler, string sFile)
        {
            // Published before anything else, so code that reaches This through the macro factory
            // already sees this instance.
            m_This = this;
            Compiler = compiler;
            m_MacroCmdFactory = new MacroCommandFactory(this);

            m_nNextTempLineStyleID = 24999;
            m_nNextTempFillStyleID = 25999;

            // A non-existent path skips loading entirely, with no error logged, and falls through
            // to the empty-root fallback.
            if (System.IO.File.Exists(sFile))
            {
                try
                {
                    // If Load throws, m_xmlRoot stays null, so the fallback below still creates a
                    // root.
                    m_xmlDoc.Load(sFile);
                    m_xmlRoot = m_xmlDoc.DocumentElement;
                }
                catch (Exception ex)
                {
                    // The exception text goes only to the trace, while the logged error 2101
                    // carries just the file name.
                    System.Diagnostics.Trace.TraceError(ex.Message);
                    ErrorLogger.Log(2101, 0, new object[] { sFile });
                }
            }
            //Hier wird der root noch angelegt       
            if(m_xmlRoot == null)
            {
                // Guarantees a non-null root, so IsValid is true after either constructor and
                // SelectNodes on the empty root simply finds no objects.
                m_xmlDoc.LoadXml("<JetView-ObjectPool></JetView-ObjectPool>");
                m_xmlRoot = m_xmlDoc.DocumentElement;
            }
        }

        /// <summary>
        /// Uses a caller-supplied document; that document is referenced rather than copied, so
        /// later changes made by either side are seen by both.
        /// </summary>
        public ObjectCompiler(Compiler compiler,XmlDocument xmlDoc)
        {
            m_This = this;
            Compiler = compiler;
            m_MacroCmdFactory = new MacroCommandFactory(this);

            m_nNextTempLineStyleID = 24999;
            m_nNextTempFillStyleID = 25999;

            // A null document, or one without a root element, is replaced by a fresh empty pool in
            // the instance's own document.
            if (xmlDoc == null || xmlDoc.DocumentElement == null)
            {
                m_xmlDoc.LoadXml("<JetView-ObjectPool></JetView-ObjectPool>");
                m_xmlRoot = m_xmlDoc.DocumentElement;
            }
            else
            {
                m_xmlDoc = xmlDoc;
                m_xmlRoot = m_xmlDoc.DocumentElement;
            }
        }

        /// <summary>
        /// Static access to the last constructed compiler; it is null until the first constructor
        /// runs.
        /// </summary>
        public static ObjectCompiler This { get { return m_This; } }
        public Compiler Compiler { get; private set; }

        /// <summary>
        /// Both constructors set a root, so this is false only if m_xmlRoot is later set to null
        /// through the public field.
        /// </summary>
        public bool IsValid { get { return (m_xmlRoot != null); } }
        public XmlElement XmlRoot { get { return m_xmlRoot; } }
        public MacroCommandFactory MacroCmdFactory { get { return m_MacroCmdFactory; } }
        /// <summary>
        /// Builds a new list on every call, ordered by ascending JVS-ID because m_dictObjects is a
        /// SortedDictionary; adding to the result does not change the pool.
        /// </summary>
        public List<ObjectsBase> Objects { get { List<ObjectsBase> l = new List<ObjectsBase>(); foreach (int key in m_dictObjects.Keys) l.Add(m_dictObjects[key]); return l; } }
        /// <summary>
        /// Rückgabe aller Control Objekte, die keine Masken, Fenster oder VT-Commands sind. Diese Liste ist 
        /// die Vereinigung aller Masken- und SoftkeyMasken-Inhalte plus alle Objekte, die keine Masken, Windows oder
        /// Macros sind.
        /// </summary>
        public List<ObjectsBase> Controls { get { return m_listControls; } }
        /// <summary>
        /// Returns all loaded Macros. These can be called as VT commands.
        /// </summary>
        public List<Macro> Macros { get { List<Macro> l = new List<Macro>(); foreach (ObjectsBase obj in m_listMacros) if (obj != null && obj.GetType() == typeof(Macro)) l.Add((Macro)obj); return l; } }
        /// <summary>
        /// Returns all loaded masks.
        /// </summary>
        public List<ObjectsBase> Masks { get { return m_listMask; } }
        /// <summary>
        /// Returns all loaded Softkey masks.
        /// </summary>
        public List<ObjectsBase> SoftKeyMasks { get { return m_listSoftKeyMask; } }
        /// <summary>
        /// Returns all loaded line styles. These are used by GraphicObjekts.
        /// </summary>
        public List<ObjectsBase> LineStyles { get { return m_listLineStyles; } }
        /// <summary>
        /// Returns all loaded fill styles. These are used by GraphicObjekts.
        /// </summary>
        public List<ObjectsBase> FillStyles { get { return m_listFillStyles; } }
        /// <summary>
        /// Returns all loaded fonts. These are used by GraphicObjekts.
        /// </summary>
        public List<ObjectsBase> Fonts { get { return m_listFonts; } }
        /// <summary>
        /// Variables in the order LoadVariable accepted them; SaveObjects splits this list by type
        /// before writing.
        /// </summary>
        public List<VariableBase> Variables { get { return m_listVariables; } }

        /// <summary>
        /// The getter has a side effect: it returns the current value and then decrements it. Calls
        /// yield 24999, 24998, and so on; once the field has reached 24500, every further call
        /// returns 24500.
        /// </summary>
        public int GetNextTempLineStyleID
        {
            get
            {
                // Clamp at the lower bound: when the field is 24501, that value is returned and
                // the field becomes 24500, which is then returned forever.
                if (m_nNextTempLineStyleID <= 24500) return 24500;
                else return m_nNextTempLineStyleID--;
            }
        }
        /// <summary>
        /// Same countdown as the line-style ID: 25999, 25998 and so on, down to 25500, which
        /// repeats once reached. Each read consumes an ID.
        /// </summary>
        public int GetNextTempFillStyleID
        {
            get
            {
                // The lower bound 25500 is returned repeatedly once reached, so IDs from that
                // point on are no longer distinct.
                if (m_nNextTempFillStyleID <= 25500) return 25500;
                else return m_nNextTempFillStyleID--;
            }
        }

        /// <summary>
        /// Exposed as ObjectsBase; the value is null when the document holds no valid working set.
        /// </summary>
        public ObjectsBase WorkingSet { get { return m_WorkingSet; } }

        public Mask FindMask(string sMaskFilePath)
        {
            // Compares paths case-insensitively by lowering both sides and returns the first mask
            // that matches; the foreach cast works because LoadObject adds only Mask instances to
            // m_listMask.
            foreach (Mask m in m_listMask) if (m.FilePath.ToLower() == sMaskFilePath.ToLower()) return m; return null;
        }

        /// <summary>
        /// Gibt die erste Maske der Liste zurück
        /// </summary>
        public ObjectsBase FirstMask
        {
            // The first mask in load order, which is the lowest JVS-ID when loaded by DoExecute;
            // null if no valid mask was loaded.
            get { return (m_listMask.Count > 0) ? m_listMask[0] : null; }
        }

        /// <summary>
        /// Gibt die Linenstyleobjekt zur ID zurück.
        /// </summary>
        /// <param name="ObjectId">ID des Linestyleobjektes</param>
        /// <returns>Inhalt des Linenstyles, oder null</returns>
        public ObjectsBase FindLineStyle(UInt32 ObjectId)
        {
            // Linear search that returns the first style with this RID; styles added through
            // AddLineStyle are searched too.
            foreach (ObjectsBase p in m_listLineStyles)
            {
                if (p.RID == ObjectId) return p;
            }
            return null;
        }
        /// <summary>
        /// Gibt den Inhalt des Fillstyles zurück.
        /// </summary>
        /// <param name="ObjectId">ID des Fillstyleobjektes</param>
        /// <returns>Inhalt des Fillstyles, oder null</returns>
        public ObjectsBase FindFillStyle(UInt32 ObjectId)
        {
            // Linear search over m_listFillStyles; only valid fill styles are ever added, so a
            // missing or invalid style yields null.
            foreach (ObjectsBase p in m_listFillStyles)
            {
                if (p.RID == ObjectId) return p;
            }
            return null;
        }
        /// <summary>
        /// Gibt den Inhalt des Fontobjektes zurück.
        /// </summary>
        /// <param name="ObjectId">ID des Fontobjektes</param>
        /// <returns>Inhalt des Fontobjektes, oder null</returns>
        public ObjectsBase FindFont(UInt32 ObjectId)
        {
            // Linear search over m_listFonts, first match by RID.
            foreach (ObjectsBase p in m_listFonts)
            {
                if (p.RID == ObjectId) return p;
            }
            return null;
        }
        /// <summary>
        /// Findet das Image Objekt anhand seiner ID
        /// </summary>
        public Image FindImage(uint ObjectId)
        {
            // Looks up any loaded object by ID and narrows it with as, so an ID that belongs to a
            // non-image object also returns null.
            ObjectsBase obj;
            // The uint ID is cast to int to match the dictionary key; IDs above int.MaxValue wrap
            // to negative keys.
            if (m_dictObjects.TryGetValue((int)ObjectId, out obj))
                return obj as Image; else return null;
        }
        /// <summary>
        /// Erzeugt alle GUI-Objekte
        /// </summary>
        public void DoExecute()
        {
            // Builds and creates all objects in dependency order: index the nodes, load each one,
            // create the containers, then append the alarm dialog controls.
            if (IsValid == false) return;

            // Only direct Object children of the root's Objects element are considered.
            XmlNodeList nodelist = m_xmlRoot.SelectNodes("Objects/Object");
            if (nodelist == null) return;

            // First pass indexes nodes by JVS-ID without building them, so GetObjectByID can load
            // a referenced object before the main loop reaches it.
            foreach (XmlNode node in nodelist)
            {
                Compiler.StopOnAbortionRequest();
                // A missing or non-numeric JVS-ID is converted by JVConvert.toInt; nodes that
                // convert to the same ID collapse into one entry.
                int nRID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(node, "JVS-ID"));
                // For duplicate IDs the first node in document order wins. The check also keeps
                // IDs already added by DoCompileVariables, so that method must run first, because
                // its plain Add would throw on keys registered here.
                if (m_dictObjectID2XMLNodes.ContainsKey(nRID) == false)
                {
                    m_dictObjectID2XMLNodes.Add(nRID, node);
                }
            }

            // Loads in ascending JVS-ID order. LoadObject returns cached instances, so objects
            // already loaded here through GetObjectByID, or earlier by LoadVariable, are not built
            // twice.
            foreach (var kvp in m_dictObjectID2XMLNodes)
            {
                Compiler.StopOnAbortionRequest();
                LoadObject(kvp.Key, kvp.Value);
            }

            // Masks are created only after every object is loaded, so their contents can resolve
            // any referenced ID through this pool.
            foreach (Mask mask in m_listMask)
            {
                Compiler.StopOnAbortionRequest();
                mask.Create();
            }

            foreach (SoftKeyMask sfmask in m_listSoftKeyMask)
            {
                Compiler.StopOnAbortionRequest();
                sfmask.Create();
            }
            // The working set is created after all masks and soft key masks.
            if (m_WorkingSet != null)
            {
                Compiler.StopOnAbortionRequest();
                m_WorkingSet.Create();
            }

            // An empty pool has no last ID to number alarm controls from, so no alarm dialog
            // controls are made.
            if (m_dictObjectID2XMLNodes.Any() == false) return;

            // Last() on the SortedDictionary yields the largest key. For IDs 5, 12 and 40 this is
            // 40, and that number is passed to the alarm parser as its starting point.
            int lastObjId = m_dictObjectID2XMLNodes.Last().Key;
            // A negative largest ID means every key is negative, and it cannot be cast to uint, so
            // alarm controls are skipped.
            if (lastObjId < 0) return;

            // The parser receives the document that owns the root, which for the file constructor
            // is m_xmlDoc.
            var alarmDlgControls = AlarmEventXmlParser.CreateAlarmDlgControls((uint)lastObjId, m_xmlRoot.OwnerDocument);
            foreach (AlarmDialogControl alarmDlgCtrl in alarmDlgControls)
            {
                Compiler.StopOnAbortionRequest();
                // Every control's node is registered, valid or not. Add throws if its RID already
                // exists, so the parser's IDs must not repeat existing JVS-IDs.
                m_dictObjectID2XMLNodes.Add(alarmDlgCtrl.RID, alarmDlgCtrl.XmlNode);

                // Only valid alarm controls become objects and are written with the other controls
                // by SaveObjects.
                if (alarmDlgCtrl.IsValid == true)
                {
                    m_listObjects.Add(alarmDlgCtrl);
                    m_dictObjects[alarmDlgCtrl.RID] = alarmDlgCtrl;
                    m_listControls.Add(alarmDlgCtrl);
                }
            }
        }
        /// <summary>
        /// Loads only variable nodes. It must run before DoExecute: variable types have no case in
        /// LoadObject, so only variables cached here avoid that method's error log.
        /// </summary>
        public void DoCompileVariables()
        {
            if (IsValid == false) return;

            XmlNodeList nodelist = m_xmlRoot.SelectNodes("Objects/Object");
            if (nodelist == null) return;

            // Nodes that are not elements are skipped, because the class attribute is read from
            // XmlElement.
            foreach (XmlNode node in nodelist)
            {
                if (node is XmlElement element)
                {
                    string classname = element.GetAttribute("Class");
                    // Class names are matched case-insensitively against the five variable
                    // classes; any other node is left for DoExecute.
                    if (classname.Equals("CBoolVariable", StringComparison.OrdinalIgnoreCase)
                        || classname.Equals("CNumberVariable", StringComparison.OrdinalIgnoreCase)
                        || classname.Equals("CStringVariable", StringComparison.OrdinalIgnoreCase)
                        || classname.Equals("CArrayVariable", StringComparison.OrdinalIgnoreCase)
                        || classname.Equals("CStructVariable", StringComparison.OrdinalIgnoreCase)
                        )
                    {
                        // Each variable is loaded before its node is registered, so an invalid
                        // variable still occupies its ID in the node map.
                        int nRID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(node, "JVS-ID"));
                        LoadVariable(nRID, node);
                        // Add throws on a repeated JVS-ID, so two variable nodes with the same ID,
                        // or a second call of this method, stop the pass.
                        m_dictObjectID2XMLNodes.Add(nRID,node);
                    }
                }
            }

            Compiler.StopOnAbortionRequest();
        }

        /// <summary>
        /// Returns a freshly built Macro for every valid macro node. As a side effect it loads
        /// every object through LoadObject, so the pool is filled as in DoExecute's load step but
        /// without creating masks.
        /// </summary>
        public List<Macro> DoCompileMacrosOnly()
        {
            List<Macro> lst_video_control = new List<Macro>();
            // Clearing first means m_listMacros ends up holding only the macros found in this
            // pass.
            m_listMacros.Clear();
            if (IsValid == false) return lst_video_control;

            XmlNodeList nodelist = m_xmlRoot.SelectNodes("Objects/Object");
            if (nodelist == null) return lst_video_control;

            // Nodes are processed in document order, not sorted by ID.
            foreach (XmlNode node in nodelist)
            {
                Compiler.StopOnAbortionRequest();
                int nRID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(node, "JVS-ID"));
                // A first load of a macro node already adds that instance to m_listMacros; a node
                // that was cached earlier returns without being re-added.
                LoadObject(nRID, node);

                // The class is evaluated again because the returned list is built from new
                // instances, independent of what LoadObject stored.
                ObjectType objType = JVConvert.GetTypeFromClass(XmlUtils.GetXmlNodeAttribute(node, "Class"));
                if (objType == ObjectType.Makro)
                {
                    // This second Macro is a separate instance from the one kept in m_dictObjects
                    // for the same node.
                    Macro tmpMacro = new Macro(this, node);
                    if (tmpMacro.IsValid == true)
                    {
                        lst_video_control.Add(tmpMacro);
                        // It is added to m_listMacros only when no macro with that RID is listed,
                        // which happens when LoadObject returned a cached macro. Macros stay
                        // unique by RID, while the returned list may hold repeats.
                        if (!m_listMacros.Any(m => m.RID == tmpMacro.RID)) m_listMacros.Add(tmpMacro);
                    }
                }
            }
            // Empty when the document is invalid or has no valid macro nodes.
            return lst_video_control;
        }

        /// <summary>
        /// Load the object by id and xml node
        /// </summary>
        protected ObjectsBase LoadObject(int nRID, XmlNode node)
        {
            // Builds the typed object for one node, registers it and returns it; invalid or
            // unknown nodes yield null.
            ObjectsBase item = null;
            // Returns the cached object, so repeated calls with the same ID give the same instance
            // regardless of the node passed in.
            if (m_dictObjects.ContainsKey(nRID))
            {
                return m_dictObjects[nRID];
            }
            // The class attribute selects the object type; unknown classes reach the default
            // branch below.
            string classname = XmlUtils.GetXmlNodeAttribute(node, "Class");
            switch (JVConvert.GetTypeFromClass(classname))
            {
                // Only one working set is allowed: a second node logs 2105 and returns null. The
                // working set is registered in m_dictObjects but not in m_listObjects.
                case ObjectType.WorkingSet:
                    {
                        if (m_WorkingSet != null)
                        {
                            ErrorLogger.Log(2105, 0);
                            break;
                        }
                        // An invalid working set leaves m_WorkingSet null, so a later working-set
                        // node is still accepted.
                        WorkingSet wSet = new WorkingSet(node);
                        if (wSet.IsValid)
                        {
                            m_WorkingSet = wSet;
                            m_dictObjects[m_WorkingSet.RID] = m_WorkingSet;
                            item = m_WorkingSet;
                        }
                        break;
                    }
                // Masks are stored in their own list and not in m_listControls. SaveMasks writes
                // them rather than SaveObjects.
                case ObjectType.DataMask:
                    {
                        Mask mask = new Mask(node);
                        if (mask.IsValid == true)
                        {
                            m_listMask.Add(mask);
                            m_listObjects.Add(mask);
                            m_dictObjects[mask.RID] = mask;
                            item = mask;
                        }
                        break;
                    }
                case ObjectType.SoftKeyMask:
                    {
                        SoftKeyMask mask = new SoftKeyMask(node);
                        if (mask.IsValid == true)
                        {
                            m_listSoftKeyMask.Add(mask);
                            m_listObjects.Add(mask);
                            m_dictObjects[mask.RID] = mask;
                            item = mask;
                        }
                        break;
                    }
                // Macros go to m_listMacros, which SaveObjects writes as the Macros collection;
                // Macro is the only type here given the compiler itself.
                case ObjectType.Makro:
                    {
                        Macro tmpMacro = new Macro(this, node);
                        if (tmpMacro.IsValid == true)
                        {
                            m_listObjects.Add(tmpMacro);
                            m_dictObjects[tmpMacro.RID] = tmpMacro;
                            m_listMacros.Add(tmpMacro);
                            item = tmpMacro;
                        }
                        break;
                    }
                // Styles and fonts get their own lists, which are searched by the Find methods and
                // saved as separate collections, not as controls.
                case ObjectType.LineStyle:
                    {
                        LineStyle tmpLineStyle = new LineStyle(node);
                        if (tmpLineStyle.IsValid == true)
                        {
                            m_listObjects.Add(tmpLineStyle);
                            m_dictObjects[tmpLineStyle.RID] = tmpLineStyle;
                            m_listLineStyles.Add(tmpLineStyle);
                            item = tmpLineStyle;
                        }
                        break;
                    }
                case ObjectType.FillStyle:
                    {
                        FillStyle fillstyle = new FillStyle(node);
                        if (fillstyle.IsValid == true)
                        {
                            m_listObjects.Add(fillstyle);
                            m_dictObjects[fillstyle.RID] = fillstyle;
                            m_listFillStyles.Add(fillstyle);
                            item = fillstyle;
                        }
                        break;
                    }
                case ObjectType.Font:
                    {
                        Font font = new Font(node);
                        if (font.IsValid == true)
                        {
                            m_listObjects.Add(font);
                            m_dictObjects[font.RID] = font;
                            m_listFonts.Add(font);
                            item = font;
                        }
                        break;
                    }
                // From here on, every case registers a valid object in m_listObjects,
                // m_dictObjects and m_listControls, so it is saved with the Controls collection.
                case ObjectType.GridObject:
                    {
                        GridObject grid = new GridObject(node);
                        if (grid.IsValid == true)
                        {
                            m_listObjects.Add(grid);
                            m_dictObjects[grid.RID] = grid;
                            m_listControls.Add(grid);
                            item = grid;
                        }
                        break;
                    }
                case ObjectType.XYGraph:
                    {
                        XYGraph graph = new XYGraph(node);
                        if (graph.IsValid == true)
                        {
                            m_listObjects.Add(graph);
                            m_dictObjects[graph.RID] = graph;
                            m_listControls.Add(graph);
                            item = graph;
                        }
                        break;
                    }
                case ObjectType.Line:
                    {
                        Line line = new Line(node);
                        if (line.IsValid == true)
                        {
                            m_listObjects.Add(line);
                            m_dictObjects[line.RID] = line;
                            m_listControls.Add(line);
                            item = line;
                        }
                        break;
                    }
                case ObjectType.Rectangle:
                    {
                        Rectangle rectangle = new Rectangle(node);
                        if (rectangle.IsValid == true)
                        {
                            m_listObjects.Add(rectangle);
                            m_dictObjects[rectangle.RID] = rectangle;
                            m_listControls.Add(rectangle);
                            item = rectangle;
                        }
                        break;
                    }
                case ObjectType.Polygon:
                    {
                        Polygon polygon = new Polygon(node);
                        if (polygon.IsValid == true)
                        {
                            m_listObjects.Add(polygon);
                            m_dictObjects[polygon.RID] = polygon;
                            m_listControls.Add(polygon);
                            item = polygon;
                        }
                        break;
                    }
                case ObjectType.Ellipse:
                    {
                        Ellipse ellipse = new Ellipse(node);
                        if (ellipse.IsValid == true)
                        {
                            m_listObjects.Add(ellipse);
                            m_dictObjects[ellipse.RID] = ellipse;
                            m_listControls.Add(ellipse);
                            item = ellipse;
                        }
                        break;
                    }
                case ObjectType.Arc:
                    {
                        Arc arc = new Arc(node);
                        if (arc.IsValid == true)
                        {
                            m_listObjects.Add(arc);
                            m_dictObjects[arc.RID] = arc;
                            m_listControls.Add(arc);
                            item = arc;
                        }
                        break;
                    }
                case ObjectType.Button:
                    {
                        Button button = new Button(node);
                        if (button.IsValid == true)
                        {
                            m_listObjects.Add(button);
                            m_dictObjects[button.RID] = button;
                            m_listControls.Add(button);
                            item = button;
                        }
                        break;
                    }
                case ObjectType.Text:
                    {
                        Text text = new Text(node);
                        if (text.IsValid == true)
                        {
                            m_listObjects.Add(text);
                            m_dictObjects[text.RID] = text;
                            m_listControls.Add(text);
                            item = text;
                        }
                        break;
                    }
                case ObjectType.Edit:
                    {
                        Edit edit = new Edit(node);
                        if (edit.IsValid == true)
                        {
                            m_listObjects.Add(edit);
                            m_dictObjects[edit.RID] = edit;
                            m_listControls.Add(edit);
                            item = edit;
                        }
                        break;
                    }
                case ObjectType.Checkbox:
                    {
                        Checkbox checkbox = new Checkbox(node);
                        if (checkbox.IsValid == true)
                        {
                            m_listObjects.Add(checkbox);
                            m_dictObjects[checkbox.RID] = checkbox;
                            m_listControls.Add(checkbox);
                            item = checkbox;
                        }
                        break;
                    }
                case ObjectType.Listbox:
                    {
                        Listbox listbox = new Listbox(node);
                        if (listbox.IsValid == true)
                        {
                            m_listObjects.Add(listbox);
                            m_dictObjects[listbox.RID] = listbox;
                            m_listControls.Add(listbox);
                            item = listbox;
                        }
                        break;
                    }
                case ObjectType.Combobox:
                    {
                        Combobox combobox = new Combobox(node);
                        if(combobox.IsValid == true)
                        {
                            m_listObjects.Add(combobox);
                            m_dictObjects[combobox.RID] = combobox;
                            m_listControls.Add(combobox);
                            item = combobox;
                        }
                        break;
                    }
                case ObjectType.Image:
                    {
                        Image image = new Image(node);
                        if (image.IsValid == true)
                        {
                            m_listObjects.Add(image);
                            m_dictObjects[image.RID] = image;
                            m_listControls.Add(image);
                            item = image;
                        }
                        break;
                    }
                case ObjectType.Frame:
                    {
                        Frame frame = new Frame(node);
                        if (frame.IsValid == true)
                        {
                            m_listObjects.Add(frame);
                            m_dictObjects[frame.RID] = frame;
                            m_listControls.Add(frame);
                            item = frame;
                        }
                        break;
                    }
                case ObjectType.Meter:
                    {
                        Meter meter = new Meter(node);
                        if (meter.IsValid == true)
                        {
                            m_listObjects.Add(meter);
                            m_dictObjects[meter.RID] = meter;
                            m_listControls.Add(meter);
                            item = meter;
                        }
                        break;
                    }
                case ObjectType.MeterEx:
                    {
                        MeterEx meter = new MeterEx(node);
                        if (meter.IsValid == true)
                        {
                            m_listObjects.Add(meter);
                            m_dictObjects[meter.RID] = meter;
                            m_listControls.Add(meter);
                            item = meter;
                        }
                        break;
                    }
                case ObjectType.Slider:
                    {
                        Slider slider = new Slider(node);
                        if (slider.IsValid == true)
                        {
                            m_listObjects.Add(slider);
                            m_dictObjects[slider.RID] = slider;
                            m_listControls.Add(slider);
                            item = slider;
                        }
                        break;
                    }
                case ObjectType.SVGControl:
                    {
                        SVGControl scontrol = new SVGControl(node);
                        if (scontrol.IsValid == true)
                        {
                            m_listObjects.Add(scontrol);
                            m_dictObjects[scontrol.RID] = scontrol;
                            m_listControls.Add(scontrol);
                            item = scontrol;
                        }
                        break;
                    }
                case ObjectType.Pointer:
                    {
                        Pointer pointer = new Pointer(node);
                        if (pointer.IsValid == true)
                        {
                            m_listObjects.Add(pointer);
                            m_dictObjects[pointer.RID] = pointer;
                            m_listControls.Add(pointer);
                            item = pointer;
                        }
                        break;
                    }
                case ObjectType.Group:
                    {
                        Group group = new Group(node);
                        if (group.IsValid == true)
                        {
                            m_listObjects.Add(group);
                            m_dictObjects[group.RID] = group;
                            m_listControls.Add(group);
                            item = group;
                        }
                        break;
                    }
                case ObjectType.Proxy:
                    {
                        Proxy proxy = new Proxy(node);
                        if (proxy.IsValid == true)
                        {
                            m_listObjects.Add(proxy);
                            m_dictObjects[proxy.RID] = proxy;
                            m_listControls.Add(proxy);
                            item = proxy;
                        }
                        break;
                    }
                case ObjectType.AlarmGridControl:
                    {
                        AlarmControlItem alarmControl = new AlarmControlItem(node);
                        if (alarmControl.IsValid == true)
                        {
                            m_listObjects.Add(alarmControl);
                            m_dictObjects[alarmControl.RID] = alarmControl;
                            m_listControls.Add(alarmControl);
                            item = alarmControl;
                        }
                        break;
                    }
                case ObjectType.NotificationControl:
                    {
                        // The only control constructed with a reference to this compiler, so it
                        // can look up other pool objects while being built.
                        NotificationControl notificationControl = new NotificationControl(node, this);
                        if (notificationControl.IsValid == true)
                        {
                            m_listObjects.Add(notificationControl);
                            m_dictObjects[notificationControl.RID] = notificationControl;
                            m_listControls.Add(notificationControl);
                            item = notificationControl;
                        }
                        break;
                    }
                case ObjectType.VideoControl:
                    {
                        VideoControl video_control = new VideoControl(node);
                        if (video_control.IsValid == true)
                        {
                            m_listObjects.Add(video_control);
                            m_dictObjects[video_control.RID] = video_control;
                            m_listControls.Add(video_control);
                            item = video_control;
                        }
                        break;
                    }
                case ObjectType.SoftKey:
                    {
                        SoftKey softKey = new SoftKey(node);
                        if (softKey.IsValid == true)
                        {
                            m_listObjects.Add(softKey);
                            m_dictObjects[softKey.RID] = softKey;
                            m_listControls.Add(softKey);
                            item = softKey;
                        }
                        break;
                    }
                case ObjectType.ContainerButton:
                    {
                        ContainerButton button = new ContainerButton(node);
                        if (button.IsValid == true)
                        {
                            m_listObjects.Add(button);
                            m_dictObjects[button.RID] = button;
                            m_listControls.Add(button);
                            item = button;
                        }
                        break;
                    }
                case ObjectType.QrCodeControl:
                    {
                        QrCodeControl qrcodecontrol = new QrCodeControl(node);
                        if (qrcodecontrol.IsValid == true)
                        {
                            m_listObjects.Add(qrcodecontrol);
                            m_dictObjects[qrcodecontrol.RID] = qrcodecontrol;
                            m_listControls.Add(qrcodecontrol);
                            item = qrcodecontrol;
                        }
                        break;
                    }
                case ObjectType.Dial:
                    {
                        Dial dial = new Dial(node);
                        if (dial.IsValid == true)
                        {
                            m_listObjects.Add(dial);
                            m_dictObjects[dial.RID] = dial;
                            m_listControls.Add(dial);
                            item = dial;
                        }
                        break;
                    }
                // Any class without a case, including the variable types handled by LoadVariable,
                // logs 2102 with the class name and yields null.
                default:
                    ErrorLogger.Log(2102, 0, new object[] { classname });
                    break;
            }
            return item;
        }

        /// <summary>
        /// Builds and registers one variable. Unlike LoadObject it logs nothing for unsupported
        /// classes and returns null.
        /// </summary>
        protected ObjectsBase LoadVariable(int nRID, XmlNode node)
        {
            ObjectsBase item = null;
            // An ID already taken by any object, not only a variable, returns that object, and
            // nothing new is registered.
            if (m_dictObjects.ContainsKey(nRID))
            {
                return m_dictObjects[nRID];
            }
            // Each case registers the variable in four places: m_listObjects, m_dictObjects,
            // m_listVariables and m_dictObjectID2Variable.
            switch (JVConvert.GetTypeFromClass(XmlUtils.GetXmlNodeAttribute(node, "Class")))
            {
                case ObjectType.NumberVariable:
                    NumberVariable numberVariable = new NumberVariable(node);
                    if (numberVariable.IsValid == true)
                    {
                        m_listObjects.Add(numberVariable);
                        m_dictObjects[numberVariable.RID] = numberVariable;
                        m_listVariables.Add(numberVariable);
                        // Keyed by the uint form of the RID, so GetVariable must be called with
                        // the same cast value.
                        m_dictObjectID2Variable[(uint)numberVariable.RID] = numberVariable;
                        item = numberVariable;
                    }
                    break;
                case ObjectType.StringVariable:
                    StringVariable stringVariable = new StringVariable(node);
                    if (stringVariable.IsValid == true)
                    {
                        m_listObjects.Add(stringVariable);
                        m_dictObjects[stringVariable.RID] = stringVariable;
                        m_listVariables.Add(stringVariable);
                        m_dictObjectID2Variable[(uint)stringVariable.RID] = stringVariable;
                        item = stringVariable;
                    }
                    break;
                case ObjectType.BoolVariable:
                    BoolVariable boolVariable = new BoolVariable(node);
                    if (boolVariable.IsValid == true)
                    {
                        m_listObjects.Add(boolVariable);
                        m_dictObjects[boolVariable.RID] = boolVariable;
                        m_listVariables.Add(boolVariable);
                        m_dictObjectID2Variable[(uint)boolVariable.RID] = boolVariable;
                        item = boolVariable;
                    }
                    break;
                case ObjectType.ArrayVariable:
                    ArrayVariable arrayVariable = new ArrayVariable(node);
                    if (arrayVariable.IsValid == true)
                    {
                        m_listObjects.Add(arrayVariable);
                        m_dictObjects[arrayVariable.RID] = arrayVariable;
                        m_listVariables.Add(arrayVariable);
                        m_dictObjectID2Variable[(uint)arrayVariable.RID] = arrayVariable;
                        item = arrayVariable;
                    }
                    break;
                case ObjectType.StructVariable:
                    StructVariable structVariable = new StructVariable(node);
                    if (structVariable.IsValid == true)
                    {
                        m_listObjects.Add(structVariable);
                        m_dictObjects[structVariable.RID] = structVariable;
                        m_listVariables.Add(structVariable);
                        m_dictObjectID2Variable[(uint)structVariable.RID] = structVariable;
                        item = structVariable;
                    }
                    break;
            }
            return item;
        }

        /// <summary>
        /// Registers an externally built line style, typically one numbered with
        /// GetNextTempLineStyleID. Invalid styles are ignored, and an existing entry with the same
        /// RID in m_dictObjects is overwritten while the list gains a second entry.
        /// </summary>
        public void AddLineStyle(LineStyle lineStyle)
        {
            if (lineStyle.IsValid == true)
            {
                m_listObjects.Add(lineStyle);
                m_dictObjects[lineStyle.RID] = lineStyle;
                m_listLineStyles.Add(lineStyle);
            }
        }

        /// <summary>
        /// Returns a loaded object, or loads it lazily from the node map filled by DoExecute or
        /// DoCompileVariables; before either runs, only already cached IDs resolve.
        /// </summary>
        public ObjectsBase GetObjectByID(int nRID)
        {
            Compiler.StopOnAbortionRequest();
            // Cached objects come back directly, so references resolve to the same instance.
            if (m_dictObjects.ContainsKey(nRID))
            {
                return m_dictObjects[nRID];
            }
            else
            {
                XmlNode node;
                // An ID whose node produced an invalid object is not cached, so every lookup
                // rebuilds it and again gets null.
                if (m_dictObjectID2XMLNodes.TryGetValue(nRID, out node) && node != null)
                {
                    return LoadObject(nRID, node);
                }
                return null;
            }
        }

        /// <summary>
        /// Writes all non-mask collections in a fixed order, which also sets the order of entries
        /// in the index file.
        /// </summary>
        public void SaveObjects(CompilerStreamWriter writer, CompilerStreamWriter indexFileWriter)
        {
            CollectionWriter collectionWriter = new CollectionWriter(writer);
            collectionWriter.ActivateObjectIndexing(indexFileWriter);

            // Variables are split by type from m_listVariables, so each type forms its own
            // collection regardless of load order.
            collectionWriter.WriteObjects(GetNumberVariables(), CollectionType.NumberVariables);
            collectionWriter.WriteObjects(GetStringVariables(), CollectionType.StringVariables);
            collectionWriter.WriteObjects(m_listMacros, CollectionType.Macros);
            collectionWriter.WriteObjects(m_listLineStyles, CollectionType.LineStyles);
            collectionWriter.WriteObjects(m_listFillStyles, CollectionType.FillStyles);
            collectionWriter.WriteObjects(m_listFonts, CollectionType.Fonts);
            collectionWriter.WriteObjects(m_listControls, CollectionType.Controls);
            collectionWriter.WriteObjects(GetBoolVariables(), CollectionType.BoolVariables);
            collectionWriter.WriteObjects(GetArrayVariables(), CollectionType.ArrayVariable);
            // Struct variables are written only when the project targets JVER Linux; otherwise
            // they are loaded but not saved.
            if (ProjectMgr.Instance.IsJVERLinux)
            {
                collectionWriter.WriteObjects(GetStructVariables(), CollectionType.StructVariable);
            }
        }

        /// <summary>
        /// Uses as, so subclasses of BoolVariable are included as well; the same pattern holds for
        /// the other Get…Variables methods.
        /// </summary>
        protected List<ObjectsBase> GetBoolVariables()
        {
            List<ObjectsBase> returnList = new List<ObjectsBase>();
            foreach (VariableBase var in m_listVariables)
                if (var as BoolVariable != null)
                    returnList.Add(var);
            return returnList;
        }

        protected List<ObjectsBase> GetNumberVariables()
        {
            List<ObjectsBase> returnList = new List<ObjectsBase>();
            foreach (VariableBase var in m_listVariables)
                if (var as NumberVariable != null)
                    returnList.Add(var);
            return returnList;
        }

        protected List<ObjectsBase> GetStringVariables()
        {
            List<ObjectsBase> returnList = new List<ObjectsBase>();
            foreach (VariableBase var in m_listVariables)
                if (var as StringVariable != null)
                    returnList.Add(var);
            return returnList;
        }
        protected List<ObjectsBase> GetArrayVariables()
        {
            List<ObjectsBase> returnList = new List<ObjectsBase>();
            foreach (VariableBase var in m_listVariables)
                if (var as ArrayVariable != null)
                    returnList.Add(var);
            return returnList;
        }
        protected List<ObjectsBase> GetStructVariables()
        {
            List<ObjectsBase> returnList = new List<ObjectsBase>();
            foreach (VariableBase var in m_listVariables)
                if (var as StructVariable != null)
                    returnList.Add(var);
            return returnList;
        }

        /// <summary>
        /// Finds a variable by its uint-cast RID; returns null for unknown IDs and for IDs of
        /// non-variable objects.
        /// </summary>
        public VariableBase GetVariable(uint nObjectID)
        {
            VariableBase retObj;
            if (m_dictObjectID2Variable.TryGetValue(nObjectID, out retObj))
                return retObj;
            return null;
        }
        /// <summary>
        /// Writes the working set first, as a one-element collection and only if present, then data
        /// masks and then soft key masks.
        /// </summary>
        public void SaveMasks(CompilerStreamWriter writer, CompilerStreamWriter indexFileWriter)
        {
            CollectionWriter collectionWriter = new CollectionWriter(writer);
            collectionWriter.ActivateObjectIndexing(indexFileWriter);
            // Without a working set no WorkingSet collection is written at all, not even an empty
            // one.
            if (m_WorkingSet != null)
            {
                List<ObjectsBase> workingSet = new List<ObjectsBase>();
                workingSet.Add(m_WorkingSet);
                collectionWriter.WriteObjects(workingSet, CollectionType.WorkingSet);
            }

            collectionWriter.WriteObjects(m_listMask, CollectionType.Masks);
            collectionWriter.WriteObjects(m_listSoftKeyMask, CollectionType.SoftKeyMask);
        }
        /// <summary>
        /// Returns false when any variable RID equals a tag source ID; error 2413 then reports the
        /// ID span of both groups.
        /// </summary>
        public bool VerifyTagAndVarIDRanges()
        {
            bool bValid = true;
            // List.Contains is a linear search, so the overlap check costs variables times tags.
            List<int> lstTagIDS = VarTagSourceMgr.GetVarSourceIDList();
            foreach (VariableBase varBase in m_listVariables)
            {
                // Stops at the first variable whose ID is also a tag ID; one collision is enough
                // to fail.
                if (lstTagIDS.Contains(varBase.RID))
                {
                    bValid = false;
                    break;
                }
            }

            // The ranges are computed only for the error message; they do not affect the result.
            if (!bValid)
            {
                // Minimum seeded with MinID and maximum with 0. With MinID 1000 and tag IDs 1200
                // and 1500, the report is 1000 to 1500, because the minimum never rises above the
                // seed.
                int minTagID = VarTagSourceMgr.MinID;
                int maxTagID = 0;
                foreach (int nTagID in lstTagIDS)
                {
                    if (nTagID < minTagID)
                    {
                        minTagID = nTagID;
                    }
                    if (nTagID > maxTagID)
                    {
                        maxTagID = nTagID;
                    }
                }

                // Variable range uses the same seeds, so the reported minimum is at most MinID and
                // the maximum is at least 0.
                int minVarID = VarTagSourceMgr.MinID;
                int maxVarID = 0;
                foreach (VariableBase varBase in m_listVariables)
                {
                    if (varBase.RID < minVarID)
                    {
                        minVarID = varBase.RID;
                    }
                    if (varBase.RID > maxVarID)
                    {
                        maxVarID = varBase.RID;
                    }
                }
                // Logs the four bounds in order: tag min, tag max, variable min and variable max.
                ErrorLogger.Log(2413, 0,
                    new object[] {minTagID, maxTagID, minVarID, maxVarID});
            }

            return bValid;
        }

        #endregion
    }
}
