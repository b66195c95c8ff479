/*
 * Resolves a tag string into a variable reference for dynamics and writes it to the compiled
 * output. Init parses the bit filter, object ID and endpoint from the string, looks up the
 * variable, and registers it with the tag-source or OPC UA source manager. For Linux projects it
 * also derives an access path RID, and for grid parents table meta info. Save writes a three-slot
 * record whose first two slots depend on the platform and the source kind. SaveEmpty writes the
 * same shape with no tag, and SaveMetaInfo writes the grid meta info.
 */
namespace Solnolia.JVERCompilerDotNet.Items.Dynamics
{
    using System;
    using System.Collections.Generic;
    using Solnolia.Common.Components.CommunicationService;
    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.JVERCompilerDotNet.Contracts;
    using Solnolia.JVERCompilerDotNet.Items.Objects;
    using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
    using Solnolia.JVERCompilerDotNet.Singletons;
    using Solnolia.JVERCompilerDotNet.Utils;

    public class DynTag
    {
        private string _name = "";
        private string _endpoint = "";
        private readonly BitFilter _bitFilter = new BitFilter("");
        /// <summary>
        /// Stays -1 unless the variable has a tag source; Save treats any value below 1 as having
        /// no tag source.
        /// </summary>
        private int _varSourceTagId = -1;
        /// <summary>
        /// Stays -1 unless the variable has an OPC UA source and no tag source, because the tag
        /// source is checked first.
        /// </summary>
        private int _varSourceOpcUaId = -1;
        /// <summary>
        /// Stays 0 unless a Linux project finds a non-empty structure access path for the endpoint.
        /// </summary>
        private int _LinuxStructureItemAccessPathRID = 0;
        private IStxDynamicMetaInfo _metaInfo = null;

        /// <summary>
        /// Verweis auf Variable, um Typ auszulesen
        /// </summary>
        public VariableBase Variable { get; set; }

        public DynTag(string sTagName, ObjectsBase parent)
        {
            Variable = null;
            Init(sTagName, parent, true);
        }

        public DynTag(string sTagName, ObjectsBase parent, bool bSetActive)
        {
            Variable = null;
            Init(sTagName, parent, bSetActive);
        }

        protected void Init(string sTagName, ObjectsBase parent, bool bAddToActiveTagList)
        {
            var csu = CommunicationServiceUtils.Instance;

            _bitFilter.Set(csu.GetBitFilterFromTagString(sTagName));
            VarID = csu.GetObjectIDFromTagString(sTagName);
            // A null ID is reported only when the tag string is exactly "@". Any other
            // unresolvable string leaves VarID null and the endpoint empty without an error, and
            // the move and scale IsValid checks then return false.
            if (CommunicationServiceUtils.IsNullID(VarID))
            {
                if (sTagName == "@")
                {
                    ErrorLogger.Log((int)ECompilerError.CMP_ERR_ZERO_OBJECT_ID_NOT_ALLOWED, parent.RID, parent.RID);
                }
            }
            else
            {
                _endpoint = csu.GetEndpointFromTagString(sTagName, false);

                // Error 1001 is used both for a missing variable and for a source ID below MinID,
                // always with the parent RID and VarID.
                Variable = ObjectCompiler.This.GetVariable(VarID);
                if (Variable == null)
                {
                    ErrorLogger.Log(1001, parent.RID, VarID, parent.RID);
                }
                else
                {
                    if (Variable.HasTagSource)
                    {
                        _varSourceTagId = VarTagSourceMgr.AddTag(Variable, _endpoint);
                        // An ID below MinID is logged but still stored, and Save writes it later.
                        if (_varSourceTagId < VarTagSourceMgr.MinID)
                        {
                            ErrorLogger.Log(1001, parent.RID, VarID, parent.RID);
                        }
                    }
                    else if (Variable.HasOpcUaSource)
                    {
                        _varSourceOpcUaId = VarOpcUaSourceMgr.Add(Variable);
                        if (_varSourceOpcUaId < VarOpcUaSourceMgr.MinID)
                        {
                            ErrorLogger.Log(1001, parent.RID, VarID, parent.RID);
                        }
                    }
                }
            }

            // The name is stored even when resolution failed, so Name returns the original string.
            _name = sTagName;

            // Only a variable with a tag source and a TagDB item can supply an access path; an
            // empty path leaves the RID at 0.
            if (ProjectMgr.Instance.IsJVERLinux)
            {
                if (Variable != null && Variable.HasTagSource && Variable.VarTagSource.TagDBItem != null)
                {
                    string sAccessPath = Variable.VarTagSource.TagDBItem.GetStructureItemAccessPath(_endpoint);
                    if (!String.IsNullOrEmpty(sAccessPath))
                    {
                        _LinuxStructureItemAccessPathRID = StringMgr.GetRID(sAccessPath);
                    }
                }
            }

            // Only grid parents get meta info. Its TagID is overwritten with the tag source ID
            // registered above, so it matches the ID Save writes.
            if (parent is GridObject)
            {
                if (Variable != null && Variable.HasTagSource && Variable.VarTagSource.TagDBItem != null)
                {
                    _metaInfo = Variable.VarTagSource.TagDBItem.GetDynamicMetaInfo(_endpoint);
                    if(_metaInfo != null)
                    {
                        _metaInfo.TagID = _varSourceTagId;
                    }
                }
            }

        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public uint VarID
        {
            get;
            private set;
        }

        public string Endpoint
        {
            get
            {
                return _endpoint;
            }
        }

        public int VarSourceTagID
        {
            get
            {
                return _varSourceTagId;
            }
        }

        public int VarSourceOpcUaID
        {
            get
            {
                return _varSourceOpcUaId;
            }
        }

        public int LinuxStructureItemAccessPathRID
        {
            get
            {
                return _LinuxStructureItemAccessPathRID;
            }
        }

        /// <summary>
        /// Gibt das Tag aus.
        /// </summary>
        /// <param name="writer">Ausgabestrom</param>
        public void Save(CompilerStreamWriter writer)
        {
            // For example, a non-Linux tag with tag source ID 5 writes 5 and 0, while one without
            // a tag source (ID -1) writes -1 and the raw VarID. Linux output always writes the
            // access path RID and VarID, whatever the source.
            if(ProjectMgr.Instance.IsJVERLinux)
            {
                writer.Write(LinuxStructureItemAccessPathRID);
                writer.Write(VarID);

            }
            else if(Variable != null && Variable.HasOpcUaSource)
            {
                writer.Write(VarSourceOpcUaID);
                writer.Write(VarID);
            }
            else
            {
                writer.Write(VarSourceTagID);
                writer.Write((VarSourceTagID < 1) ? VarID : 0);

            }

            // Every branch ends with the bit mask, giving the same three-slot shape that SaveEmpty
            // writes.
            writer.Write(_bitFilter.BitMask);
        }

        public void SaveMetaInfo(CompilerStreamWriter writer)
        {
            // Without meta info, eight zeros keep the header slots in place, but no column
            // collection follows them.
            if (_metaInfo == null)
            {
                writer.Write(0); // IsValid
                writer.Write(0); // Tag ID
                writer.Write(0); // first tag addr
                writer.Write(0); // block size
                writer.Write(0); // row count
                writer.Write(0); // col count
                writer.Write(0); // row offset
                writer.Write(0); // elements count
                return;
            }

            writer.Write(_metaInfo.IsValid ? 1 : 0);
            writer.Write(_metaInfo.TagID);
            writer.Write(_metaInfo.StartAddress);
            writer.Write(_metaInfo.WholeBlockSize);
            writer.Write(_metaInfo.RowCount);
            writer.Write(_metaInfo.ColCount);
            writer.Write(_metaInfo.RowOffset);
            writer.Write(0); // elements count

            // Columns are numbered from 0 in the order ColTypes enumerates them.
            int nCol = 0;
            List <ISerialize> listItems = new List<ISerialize>();
            foreach (IStxColumnDynMetaInfo colMetaInfo in _metaInfo.ColTypes)
            {
                listItems.Add(new DynDataColTypeInfo(nCol++, colMetaInfo));
            }

            var objectSaver = new CollectionWriter(writer);
            objectSaver.WriteItems(listItems, CollectionType.DynDataColMetaInfo);
        }

        public static void SaveEmpty(CompilerStreamWriter writer)
        {
            writer.Write(0);
            writer.Write(0);
            writer.Write(BitFilter.BitMaskNone);
        }
    }
}
