/*
 * Root record that writes the whole tree to FilePath when it is disposed. Its header starts with a
 * fixed identifier string, a FileVersion byte and a FileId string, each written by WriteString,
 * and then comes the composite header. HeaderSize counts this prefix with GetByteCount, so the
 * size stored in the header includes it.
 */
using System.IO;

namespace Solnolia.JVERCompilerDotNet.Archive
{
    public class FileStreamObject : CompositeStream
    {
        #region
        private const string FileStreamId = "SolnoliaBinaryStream";
        #endregion

        #region constructor
        public FileStreamObject() : base()
        {
            FileVersion = 2;
            FileId = string.Empty;
        }

        #endregion

        #region public properties
        public string FilePath
        {
            get;
            set;
        }

        public byte FileVersion
        {
            get;
            set;
        }

        public string FileId
        {
            get;
            set;
        }
        #endregion

        #region dispose
        public override void Dispose()
        {
            if (Disposed) return;

            // Runs before base.Dispose, because that releases the attribute buffers and children
            // the output is built from; a blank FilePath skips writing.
            Write();

            base.Dispose();
        }

        #endregion

        #region protected properties
        protected override int HeaderSize
        {
            get
            {
                // In Unicode the 20-character identifier counts 2 + 40 = 42 bytes; with an empty
                // FileId (2) and FileVersion (1) the header totals 42 + 1 + 2 + 30 = 75.
                int idLength = GetByteCount(FileStreamId);
                int idFileVersion = System.Runtime.InteropServices.Marshal.SizeOf(FileVersion);
                int idFileId = GetByteCount(FileId);
                int parentHeader = base.HeaderSize;

                int headerSize = idLength + idFileVersion + idFileId + parentHeader;
                return headerSize;
            }
        }

        #endregion

        #region protected methods
        protected override void WriteHeader(BinaryWriter writer)
        {
            WriteString(writer, FileStreamId);
            writer.Write(FileVersion);
            WriteString(writer, FileId);

            base.WriteHeader(writer);
        }

        #endregion

        #region private methods
        private void Write()
        {
            if (string.IsNullOrWhiteSpace(FilePath)) return;

            // FileMode.Create replaces any existing file at the path.
            using (var stream = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (var writer = new BinaryWriter(stream, Encoding))
                {
                    Write(writer);
                }
            }
        }

        #endregion
    }
}
