/*
 * BinaryWriter that adds a text record: marker 0x7E000000, the character count, then the UTF-16
 * little-endian bytes with no further prefix. Null and empty text both write a count of 0 and no
 * bytes. The byte length is twice the count, because Length counts UTF-16 code units.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Solnolia.JVERCompilerDotNet.Utils
{
    [DebuggerDisplay("Position={BaseStream.Position}")]
    public class CompilerStreamWriter : BinaryWriter
    {
        public CompilerStreamWriter(Stream stream) : base(stream)
        {
        }

        public void WriteText(string sText)
        {
            Write(0x7E000000);
            if (string.IsNullOrEmpty(sText))
            {
                Write(0);
                return;
            }

            Write(sText.Length);
            byte[] textData = Encoding.Unicode.GetBytes(sText);
            Write(textData);

        }
    }
}
