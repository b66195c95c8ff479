/*
 * Groups the tags of one service that share an update interval and serializes them as a TagGroup
 * record. The constructor registers the group with VarTagSourceMgr and then takes its RID from
 * there. Tags are added later, keyed by their RID, and Save writes them in ascending RID order.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

#endregion

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables
{
    public class VarSourceGroup : ISerialize
    {
        protected int _RID;
        protected VarSourceService _Service;
        protected int _nUpdateInterval;
        protected SortedDictionary<int, VarSourceTag> _dictTags = new SortedDictionary<int, VarSourceTag>();

        public VarSourceGroup(int nUpdateInterval, VarSourceService service)
        {
            _Service = service;
            _nUpdateInterval = nUpdateInterval;
            VarTagSourceMgr.AddGroup(this);
            // The RID is requested only after AddGroup, so the group is already known to the
            // manager.
            _RID = VarTagSourceMgr.GetGroupRID(this);
        }

        public int RID => _RID;

        /// <summary>
        /// Built from the hardware GUID and the interval; for example, interval 500 gives
        /// Group_&lt;guid&gt;_500.
        /// </summary>
        public string KeyName => "Group_" + _Service.Hardware.GuidHardware + "_" + _nUpdateInterval;

        public int UpdateInterval => _nUpdateInterval;

        public VarSourceService Service => _Service;

        public void AddTag(VarSourceTag tag)
        {
            // A second tag with the same RID replaces the first.
            _dictTags[tag.RID] = tag;
        }

        public void Save(CompilerStreamWriter writer)
        {
            var tagGroupObjectWriter = new ObjectWriter(writer, ItemType.TagGroup, RID, 1);
            // Writes a constant 1 before the interval; both precede the optional tag collection.
            writer.Write(1);

            writer.Write(UpdateInterval);

            // files that are compiled for the Linux target do not contain any OPC tag items
            // (the variables are already included and should be mapped by the Linux server)
            if (!(ProjectMgr.Instance.IsJVERLinux))
            {
                var list = new List<ISerialize>(_dictTags.Count);
                foreach (var key in _dictTags.Keys)
                {
                    list.Add(_dictTags[key]);
                }

                var collection = new CollectionWriter(writer);
                collection.WriteItems(list, CollectionType.TagItems);
            }

            tagGroupObjectWriter.Close();
        }
    }
}
