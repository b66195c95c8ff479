/*
 * Writes lists to the compiled binary stream as framed collections. Each collection has a header
 * of marker 0x7F000000, collection type, version, item count and a length placeholder, followed by
 * the items. Close then patches the total byte length. WriteHeader and Close must be paired on the
 * same writer with no other header in between, because only one start and length position is kept.
 * When an index writer is set, WriteItems also records where each item landed.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items;
using Solnolia.JVERCompilerDotNet.Items.Dynamics;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using static Solnolia.JVERCompilerDotNet.Items.PainterPath;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Singletons.ISODeviceMgr;
using System;
using System.Collections.Generic;
using System.IO;

namespace Solnolia.JVERCompilerDotNet.Utils
{
    public class CollectionWriter
    {
        private readonly CompilerStreamWriter _writer;
        /// <summary>
        /// Null unless ActivateObjectIndexing has been called. When set, WriteItems appends one
        /// 16-byte entry per item: type, RID, offset and length.
        /// </summary>
        private CompilerStreamWriter _IndexFileWriter;

        private long _posDataLength;
        private const int Version = 1;
        private long _posStart;

        public CollectionWriter(CompilerStreamWriter writer)
        {
            _writer = writer;
            _IndexFileWriter = null;
        }

        public void ActivateObjectIndexing(CompilerStreamWriter indexFileWriter)
        {
            _IndexFileWriter = indexFileWriter;
        }

        public void WriteHeader(int nCount, CollectionType ct)
        {
            _posStart = _writer.BaseStream.Position;
            _writer.Write(0x7F000000);
            _writer.Write((int)ct);
            _writer.Write(Version);
            _writer.Write(nCount);
            _posDataLength = _writer.BaseStream.Position;
            _writer.Write(0);
        }

        public void Close()
        {
            // The length counts from the marker, so it includes the 20-byte header. Example: three
            // RIDs give 20 + 12 = 32.
            var length = (int)(_writer.BaseStream.Position - _posStart);
            var posCurrent = _writer.BaseStream.Position;
            _writer.Seek((int)_posDataLength, SeekOrigin.Begin);
            _writer.Write(length);
            _writer.Seek((int)posCurrent, SeekOrigin.Begin);
        }

        /// <summary>
        /// Writes a header even when the list is empty, unlike most other writers here.
        /// </summary>
        public void WriteItems(List<ISerialize> listItems, CollectionType ct)
        {
            WriteHeader(listItems.Count, ct);
            foreach (var item in listItems)
            {
                var iItemPosition = _writer.BaseStream.Position;
                item.Save(_writer);
                if (_IndexFileWriter == null)
                {
                    continue;
                }
                // The cast throws InvalidCastException if an item is not an ObjectsBase, so only
                // such items can be written while indexing is active.
                ObjectsBase oItem = (ObjectsBase)item;
                var iEndPosition = _writer.BaseStream.Position;
                _IndexFileWriter.Write((int)oItem.Type);
                _IndexFileWriter.Write(oItem.RID);
                // Offsets and lengths are stored as ints, so they are only exact for streams under
                // 2 GB.
                _IndexFileWriter.Write((int)iItemPosition);
                _IndexFileWriter.Write((int)(iEndPosition - iItemPosition));
            }
            Close();
        }

        public void WriteObjects(List<ObjectsBase> listObjects, CollectionType ct)
        {
            if (listObjects.Count < 1)
            {
                return;
            }
            // A List<ObjectsBase> cannot be passed as a List<ISerialize> because List<T> is
            // invariant, so the items are copied into a new list.
            List<ISerialize> temp = new List<ISerialize>();
            foreach (var item in listObjects)
            {
                temp.Add(item);
            }
            WriteItems(temp, ct);
        }

        public void WriteReferences(List<ObjectsBase> listObjects)
        {
            if (listObjects.Count < 1)
            {
                return;
            }
            // Each reference is written as two ints, type then RID, rather than as the full
            // object.
            WriteHeader(listObjects.Count, CollectionType.ObjectRefrences);
            foreach (var item in listObjects)
            {
                _writer.Write((int)item.Type);
                _writer.Write(item.RID);
            }
            Close();
        }

        public void WritePathElements(List<PathElement> listElements)
        {
            if (listElements.Count < 1)
            {
                return;
            }
            WriteHeader(listElements.Count, CollectionType.PathElements);
            foreach (var item in listElements)
            {
                _writer.Write(item.X);
                _writer.Write(item.Y);
                _writer.Write(item.Type);
            }
            Close();
        }

        public void WritePoints(List<JVPoint> listPoints)
        {
            if (listPoints.Count < 1)
            {
                return;
            }
            WriteHeader(listPoints.Count, CollectionType.Points);
            // The listed platforms get X and Y written as they are, while all other platforms get
            // them cast to int. The count in the header is the same either way, so a reader must
            // know the platform to know the size of each point.
            switch (ProjectMgr.Instance.Platform)
            {
                case PlatformType.VC200_EV:
                case PlatformType.VCMX_EV:
                case PlatformType.VC500_EV:
                case PlatformType.VCMX_QT:
                case PlatformType.VC200_QT:
                    WriteDoublePoints(listPoints);
                    break;
                default:
                    WriteIntPoints(listPoints);
                    break;
            }
            Close();
        }

        private void WriteIntPoints(IEnumerable<JVPoint> listPoints)
        {
            foreach (var item in listPoints)
            {
                _writer.Write((int)item.X);
                _writer.Write((int)item.Y);
            }
        }

        private void WriteDoublePoints(IEnumerable<JVPoint> listPoints)
        {
            foreach (var item in listPoints)
            {
                _writer.Write(item.X);
                _writer.Write(item.Y);
            }
        }

        /// <summary>
        /// With bWriteEvenIfNoItems set, an empty list still produces a header-only collection with
        /// a count of 0.
        /// </summary>
        public void WriteRIDList(List<int> listRID, CollectionType ct, bool bWriteEvenIfNoItems = false)
        {
            if (listRID.Count < 1 && bWriteEvenIfNoItems == false)
            {
                return;
            }
            WriteHeader(listRID.Count, ct);
            foreach (int nRID in listRID)
            {
                _writer.Write(nRID);
            }
            Close();
        }

        public void WriteRanges(List<Range> listRanges, CollectionType ct)
        {
            if (listRanges.Count < 1)
            {
                return;
            }
            WriteHeader(listRanges.Count, ct);
            foreach (Range range in listRanges)
            {
                _writer.Write(range.StartRow);
                _writer.Write(range.StartCol);
                _writer.Write(range.EndRow);
                _writer.Write(range.EndCol);
            }
            Close();
        }

        /// <summary>
        /// Writes a header even for an empty list, and each value takes 8 bytes.
        /// </summary>
        public void WriteItems(List<double> listValue, CollectionType ct)
        {
            WriteHeader(listValue.Count, ct);
            foreach (double dvalue in listValue)
            {
                _writer.Write(dvalue);
            }
            Close();
        }
    }
}
