/*
 * Writes a fixed header in front of one serialized object, then patches in the object's total
 * length once its body is written. Each constructor records the start position and writes the
 * header at once. The caller then writes the body and calls Close, which fills the length slot
 * that was written as 0. The constructor taking an object reads the type and RID from that object,
 * while the others take them as values.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Singletons;
using System.Diagnostics;
using System.IO;

namespace Solnolia.JVERCompilerDotNet.Utils
{
    public class ObjectWriter
    {
        protected CompilerStreamWriter m_writer;
        protected ObjectsBase m_oObject;
        /// <summary>
        /// The type and RID fields are used only when no object was passed, so that constructor
        /// leaves them at 0 and -1.
        /// </summary>
        protected int m_ObjectType = 0;
        protected long m_PosDataLenght = 0;
        protected long m_PosStart = 0;
        protected int m_nRID = -1;
        protected int m_nVersion = 1;

        /// <summary>
        /// Registers the object's stream position in ObjectHashTable before writing its header.
        /// </summary>
        public ObjectWriter(CompilerStreamWriter writer, ObjectsBase oObject, int nVersion)
        {
            m_writer = writer;
            m_oObject = oObject;
            m_nVersion = nVersion;
            // The start is captured before the header, so the length patched by Close covers the
            // header as well as the body.
            m_PosStart = m_writer.BaseStream.Position;
            WriteHeader();
        }

        public ObjectWriter(CompilerStreamWriter writer, ObjectType type, int nRID, int nVersion)
        {
            m_writer = writer;
            m_ObjectType = (int)type;
            m_nRID = nRID;
            m_nVersion = nVersion;
            m_PosStart = m_writer.BaseStream.Position;
            WriteHeader();
        }

        public ObjectWriter(CompilerStreamWriter writer, ItemType type, int nRID, int nVersion = 1)
        {
            m_writer = writer;
            m_ObjectType = (int)type;
            m_nRID = nRID;
            m_nVersion = nVersion;
            m_PosStart = m_writer.BaseStream.Position;
            WriteHeader();
        }

        /// <summary>
        /// Header: type, RID, version, then a length slot that Close fills in.
        /// </summary>
        protected void WriteHeader()
        {
            if (m_oObject != null)
            {
                // This equals m_PosStart, so the table gets the offset of the header's first byte.
                var position = m_writer.BaseStream.Position;
                ObjectHashTable.Add(m_oObject.RID, (int)position, m_oObject);
                m_writer.Write((int)m_oObject.Type);
                m_writer.Write(m_oObject.RID);
            }
            else
            {
                m_writer.Write(m_ObjectType);
                m_writer.Write(m_nRID);
            }
            m_writer.Write(m_nVersion);
            // The slot position is saved before the placeholder 0 so Close can overwrite exactly
            // those four bytes.
            m_PosDataLenght = m_writer.BaseStream.Position;
            m_writer.Write(0);
        }

        public void Close()
        {
            // A position below 1 means the header was never written, so nothing is patched.
            if (m_PosDataLenght < 1)
            {
                Trace.TraceError("ObjectWriter.Close() => Invalid Position for writing Stream-Info!");
                return;
            }
            var posCurrent = m_writer.BaseStream.Position;
            // The length includes the header. For example, a header with 4 data bytes gives 20.
            var iLength = (int)(posCurrent - m_PosStart);
            m_writer.Seek((int)m_PosDataLenght, SeekOrigin.Begin);
            m_writer.Write(iLength);
            // Seeking back to the saved end lets the next object append after this one instead of
            // overwriting it.
            m_writer.Seek((int)posCurrent, SeekOrigin.Begin);
        }
    }
}
