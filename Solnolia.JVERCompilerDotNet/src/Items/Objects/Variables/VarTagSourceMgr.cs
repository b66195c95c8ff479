/*
 * Holds the static state for the compiler's variable sources. It hands out RIDs that stay stable
 * for each key, separately for hardware, services, groups and tags, and keeps the created objects
 * so that repeated requests reuse them. AddTag is the entry point: a new tag creates its hardware
 * on demand, whose constructor creates and registers the service, and then finds or creates the
 * group for its interval. Load resets all of this state.
 */
using static Solnolia.Jet32DotNet.Jet32;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using System;
using System.Collections.Generic;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables;

public class VarTagSourceMgr
{
    /// <summary>
    /// A value of -1 means no RID has been handed out yet. Hardware, service and group counters
    /// start at 1, and the tag counter starts at MinID.
    /// </summary>
    protected static int m_nNextHardwareRID = -1;
    protected static int m_nNextServiceRID = -1;
    protected static int m_nNextGroupRID = -1;
    protected static int m_nNextTagRID = -1;

    protected static SortedDictionary<String, int> m_dictHardwareRID = new SortedDictionary<string, int>();
    protected static SortedDictionary<String, int> m_dictServiceID = new SortedDictionary<string, int>();
    protected static SortedDictionary<String, int> m_dictGroupID = new SortedDictionary<string, int>();
    protected static SortedDictionary<String, int> m_dictTagID = new SortedDictionary<string, int>();

    protected static SortedDictionary<Guid, VarSourceHardware> m_dictVarSourceHardware = new SortedDictionary<Guid, VarSourceHardware>();
    protected static SortedDictionary<Guid, VarSourceService> m_dictVarSourceService = new SortedDictionary<Guid, VarSourceService>();

    protected static SortedDictionary<String, VarSourceGroup> m_dictVarSourceGroup = new SortedDictionary<string, VarSourceGroup>();
    protected static SortedDictionary<String, VarSourceTag> m_dictVarSourceTag = new SortedDictionary<string, VarSourceTag>();
    protected static SortedDictionary<int, VarSourceTag> m_dictRIDToVarSourceTag = new SortedDictionary<int, VarSourceTag>();

    protected static ProjectMgr _ProjectMgr;

    /// <summary>
    /// Tag RIDs start at this value, so the first tag gets 100000 and the next 100001.
    /// </summary>
    public static int MinID => 100000;

    public static int MaxID => 199999;

    /// <summary>
    /// Resets counters and all dictionaries and stores the project manager that AddTag uses for the
    /// project GUID, so it must run before tags are added.
    /// </summary>
    public static void Load(ProjectMgr PMgr)
    {
        _ProjectMgr = PMgr;

        m_nNextHardwareRID = -1;
        m_nNextServiceRID = -1;
        m_nNextGroupRID = -1;
        m_nNextTagRID = -1;
        m_dictVarSourceHardware.Clear();
        m_dictVarSourceService.Clear();
        m_dictVarSourceGroup.Clear();
        m_dictVarSourceTag.Clear();
        m_dictTagID.Clear();

        m_dictHardwareRID.Clear();
        m_dictServiceID.Clear();
        m_dictGroupID.Clear();
        m_dictTagID.Clear();
        m_dictRIDToVarSourceTag.Clear();
    }

    /// <summary>
    /// Returns the existing RID for a repeated KeyName. For example, the first new key gets 1, a
    /// second new key gets 2, and asking again for the first key gives 1.
    /// </summary>
    public static int GetHardwareRID(VarSourceHardware hardware)
    {
        if (m_nNextHardwareRID < 0)
            m_nNextHardwareRID = 1;
        String sKey = hardware.KeyName;
        if (m_dictHardwareRID.ContainsKey(sKey))
            return m_dictHardwareRID[sKey];
        int nRID = m_nNextHardwareRID++;
        m_dictHardwareRID[sKey] = nRID;
        return nRID;
    }

    public static int GetServiceRID(VarSourceService service)
    {
        if (m_nNextServiceRID < 0)
            m_nNextServiceRID = 1;
        String sKey = service.KeyName;
        if (m_dictServiceID.ContainsKey(sKey))
            return m_dictServiceID[sKey];
        int nRID = m_nNextServiceRID++;
        m_dictServiceID[sKey] = nRID;
        return nRID;
    }

    public static int GetGroupRID(VarSourceGroup group)
    {
        if (m_nNextGroupRID < 0)
            m_nNextGroupRID = 1;
        String sKey = group.KeyName;
        if (m_dictGroupID.ContainsKey(sKey))
            return m_dictGroupID[sKey];
        int nRID = m_nNextGroupRID++;
        m_dictGroupID[sKey] = nRID;
        return nRID;
    }

    /// <summary>
    /// Unlike the other getters, this checks the cache before initializing the counter; new keys
    /// are added with Add, which is reached only when the key is absent.
    /// </summary>
    public static int GetTagRID(VarSourceTag tag)
    {
        String sKey = tag.KeyName;
        if (m_dictTagID.TryGetValue(sKey, out int nRID))
            return nRID;
        if (m_nNextTagRID < 0)
            m_nNextTagRID = VarTagSourceMgr.MinID;
        nRID = m_nNextTagRID++;
        m_dictTagID.Add(sKey, nRID);
        return nRID;
    }

    /// <summary>
    /// The key combines the variable's RID and endpoint, so the same pair returns the cached tag's
    /// RID. An invalid new tag returns -1 and is not cached, so a later call builds it again.
    /// </summary>
    public static int AddTag(VariableBase varBase, String sEndpoint)
    {
        String sKey = VarSourceTag.CreateKeyName(varBase.RID, sEndpoint, "");

        VarSourceTag tag;
        if (!m_dictVarSourceTag.ContainsKey(sKey))
        {
            tag = new VarSourceTag(varBase, sEndpoint);
            if (!tag.IsValid)
                return -1;

            m_dictVarSourceTag[sKey] = tag;

            Guid hardwareKey = varBase.VarTagSource.HardwareGuid;
            VarSourceHardware hardware;
            if (!m_dictVarSourceHardware.ContainsKey(hardwareKey))
            {
                hardware = new VarSourceHardware(_ProjectMgr.GuidProject, hardwareKey);
                m_dictVarSourceHardware[hardwareKey] = hardware;
            }
            else
            {
                hardware = m_dictVarSourceHardware[hardwareKey];
            }
            // The requested interval is rounded by the service, so requests of 120 and 140 share
            // the group for 100.
            VarSourceGroup group = hardware.Service.GetOrCreateGroup(varBase.VarTagSource.UpdateInterval);
            group.AddTag(tag);

            // Copies the rounded value back, so the tag reports the group's interval (e.g. 100)
            // rather than the requested 120.
            tag.UpdateInterval = group.UpdateInterval;

            // Also add in RID dict to avoid searching through all keys and to speed up.
            m_dictRIDToVarSourceTag[tag.RID] = tag;
        }
        else
        {
            tag = m_dictVarSourceTag[sKey];
        }

        if (tag != null)
            return tag.RID;

        return -1;
    }

    public static void AddGroup(VarSourceGroup group)
    {
        if (!m_dictVarSourceGroup.ContainsKey(group.KeyName))
        {
            m_dictVarSourceGroup[group.KeyName] = group;
        }
    }

    public static void AddService(VarSourceService service)
    {
        if (!m_dictVarSourceService.ContainsKey(service.Hardware.GuidHardware))
        {
            m_dictVarSourceService[service.Hardware.GuidHardware] = service;
        }
    }

    /// <summary>
    /// Writes the hardware collection and then the service collection, each in GUID order. Groups
    /// are written inside each service's Save rather than here.
    /// </summary>
    public static void Save(CompilerStreamWriter writer)
    {
        List<ISerialize> sourceHardwareList = new List<ISerialize>(m_dictVarSourceHardware.Count);

        foreach (Guid uHardware in m_dictVarSourceHardware.Keys)
        {
            sourceHardwareList.Add(m_dictVarSourceHardware[uHardware]);
        }

        CollectionWriter cw = new CollectionWriter(writer);
        cw.WriteItems(sourceHardwareList, CollectionType.HardwareItems);

        List<ISerialize> sourceServiceList = new List<ISerialize>(m_dictVarSourceService.Count);

        foreach (Guid uService in m_dictVarSourceService.Keys)
        {
            sourceServiceList.Add(m_dictVarSourceService[uService]);
        }

        cw.WriteItems(sourceServiceList, CollectionType.TagServices);
    }

    /// <summary>
    /// Returns each tag's RID once, in key order of the tag dictionary.
    /// </summary>
    public static List<int> GetVarSourceIDList()
    {
        List<int> result = new List<int>();
        foreach (String key in m_dictVarSourceTag.Keys)
        {
            int RID = m_dictVarSourceTag[key].RID;
            if (!result.Contains(RID))
                result.Add(RID);
        }
        return result;
    }

    /// <summary>
    /// Returns null for a RID that AddTag never registered.
    /// </summary>
    public static VarSourceTag GetTagFromRID(int nRID)
    {
        if (m_dictRIDToVarSourceTag.TryGetValue(nRID, out VarSourceTag tag))
            return tag;

        return null;
    }

    public static SortedDictionary<Guid, VarSourceHardware> DictVarSourceHardware => VarTagSourceMgr.m_dictVarSourceHardware;
}
