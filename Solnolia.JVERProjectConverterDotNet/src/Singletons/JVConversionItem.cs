/*
 * Names the part of the conversion a logged message belongs to, passed as the first argument to
 * the conversion logger.
 */
using System;

namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    public enum JVConversionItem
    {
        Converter,
        Mask,
        ObjectpoolWriter,
        ObjectPoolCompressor,
        PageID,
        Project,
        Resource,
        Utility,
        Workspace,
        Hardware,
        JVERDevice,
        JVERDeviceCE,
        /// <summary>
        /// The resource consistency checker logs all of its messages under this item.
        /// </summary>
        ResourceConsistencyCheck,
        ISODevice,
        ObjectPool,
        CommService,
        JverId,
        AlarmService,
        JVER2STX,
        SystemResourceUpdate,
        VG2Linux
    }
}
