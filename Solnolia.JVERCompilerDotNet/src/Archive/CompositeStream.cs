/*
 * Extends a record with an ordered list of child records that are serialized right after the
 * parent's own header and attributes. The header gains an int child count and a long total child
 * size, and Size recurses through the children, so a reader can skip a whole subtree. Disposing
 * the parent also disposes every child.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Solnolia.JVERCompilerDotNet.Archive
{
    public class CompositeStream : ComponentStream
    {
        #region constructor
        public CompositeStream()
        {
            this.StreamType = StreamType.Composite;
            Children = new List<ComponentStream>();
        }

        #endregion

        #region dispose
        public override void Dispose()
        {
            // Checked before base.Dispose, which sets Disposed, so the children are disposed only
            // on the first call.
            if (Disposed) return;
            base.Dispose();

            if (Children == null) return;
            Children.ForEach(child => child.Dispose());
            Children.Clear();
            Children = null;
        }

        #endregion

        #region public properties
        public List<ComponentStream> Children
        {
            get;
            private set;
        }

        protected long ChildrenSize
        {
            get
            {
                if (null != Children)
                    return Children.Sum(child => child.Size);
                else
                    return 0;
            }
        }

        public override long Size
        {
            get
            {
                return base.Size + ChildrenSize;
            }
        }

        protected override int HeaderSize
        {
            get
            {
                // Adds 4 bytes for the int count and 8 for the long size, giving 30 bytes together
                // with the base fields.
                return base.HeaderSize + Marshal.SizeOf(Children.Count) + Marshal.SizeOf(ChildrenSize);
            }
        }

        #endregion

        #region protected methods
        protected override void WriteHeader(BinaryWriter writer)
        {
            base.WriteHeader(writer);
            writer.Write(Children.Count);
            writer.Write(ChildrenSize);
        }

        #endregion

        #region public methods
        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Flush();

            // Each child writes its own header and attributes, in list order, through the same
            // writer.
            Children.ForEach(child => child.Write(writer));
        }

        #endregion
    }
}
