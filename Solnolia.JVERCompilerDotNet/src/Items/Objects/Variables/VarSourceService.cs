/*
 * Groups one hardware's tags by update interval, with one service per hardware. On construction it
 * registers itself with VarTagSourceMgr and takes a RID, and it serializes its groups in ascending
 * interval order.
 */
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;
using System;
using System.Collections.Generic;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables;

public class VarSourceService : ISerialize
{
    protected int _RID = -1;
    protected VarSourceHardware _Hardware = null;
    protected SortedDictionary<int, VarSourceGroup> _dictGroups = new SortedDictionary<int, VarSourceGroup>();

    public VarSourceService(VarSourceHardware hardware)
    {
        _Hardware = hardware;
        VarTagSourceMgr.AddService(this);
        _RID = VarTagSourceMgr.GetServiceRID(this);
    }

    public int RID
    {
        get { return _RID; }
    }

    public String KeyName
    {
        get
        {
            return "Service_" + _Hardware.GuidHardware.ToString();
        }
    }

    public VarSourceHardware Hardware
    {
        get { return _Hardware; }
    }

    /// <summary>
    /// Rounds to the nearest 100 ms, with a remainder of exactly 50 rounding down. Values below 1
    /// become 500, and anything that would round to 0 becomes 100. For example, 150 gives 100, 151
    /// gives 200, 30 gives 100, and 0 gives 500.
    /// </summary>
    public VarSourceGroup GetOrCreateGroup(int nUpdateInterval)
    {
        int nTime = nUpdateInterval;
        if (nTime < 1)
            nTime = 500;
        int nRest = nTime % 100;
        nUpdateInterval = nTime / 100 * 100;
        // For 249, nRest is 49 and the base is 200, so the result stays 200; for 251, it becomes
        // 300.
        if (nRest > 50 || nUpdateInterval == 0)
        {
            nUpdateInterval += 100;
        }

        if (_dictGroups.TryGetValue(nUpdateInterval, out VarSourceGroup group))
        {
            return group;
        }
        group = new VarSourceGroup(nUpdateInterval, this);
        _dictGroups[nUpdateInterval] = group;
        return group;
    }

    public void Save(CompilerStreamWriter writer)
    {
        ObjectWriter wr = new ObjectWriter(writer, ItemType.TagService, RID);

        // Writes a constant 1 ahead of the owning hardware's RID, which links the service to its
        // hardware in the output.
        writer.Write(1);
        writer.Write(_Hardware.RID);

        List<ISerialize> groupList = new List<ISerialize>(_dictGroups.Count);

        // SortedDictionary enumerates keys in ascending order, so groups are written from the
        // shortest interval to the longest.
        foreach (int key in _dictGroups.Keys)
        {
            groupList.Add(_dictGroups[key]);
        }

        CollectionWriter cw = new CollectionWriter(writer);
        cw.WriteItems(groupList, CollectionType.TagGroups);

        wr.Close();
    }
}
