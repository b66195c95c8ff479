/*
 * Serializes one record as a fixed binary header followed by a block of attribute bytes.
 * AddAttribute calls append values to a private in-memory buffer through a BinaryWriter using
 * UTF-16 (Encoding.Unicode), and they keep a running count and byte total. WriteHeader emits that
 * count and total so a reader can size or skip the record, and Write puts the header and then the
 * buffered bytes onto the caller's writer. Subclasses extend the header by overriding HeaderSize
 * and WriteHeader together, and Size has to keep matching the bytes Write actually produces.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.JVERCompilerDotNet.Archive
{
	/// <summary>
	/// Written as the leading byte of the ComponentStream part of each header.
	/// </summary>
	public enum StreamType : byte
	{
		None = 0x00,
		Component = 0x01,
		Composite = 0x02
	}

	public class ComponentStream : IDisposable
	{
		#region constructor
		public ComponentStream()
			: base()
		{
			Encoding = System.Text.Encoding.Unicode;

			AttributeStream = new MemoryStream();
			AttributeWriter = new BinaryWriter(AttributeStream, Encoding);

			this.StreamType = StreamType.Component;
			StreamVersion = 1;
			TypeVersion = 1;
		}

		#endregion

		#region properties
		public bool Disposed { get; private set; }

		#endregion

		#region dispose
		/// <summary>
		/// Idempotent through Disposed; after it runs the attribute buffer and writer are gone, so
		/// the object can no longer write or collect attributes.
		/// </summary>
		public virtual void Dispose()
		{
			if (Disposed) return;
			Disposed = true;

			if(AttributeWriter != null)
			{
				AttributeWriter.Dispose();
				AttributeWriter = null;
			}
			if(AttributeStream != null)
			{
				AttributeStream.Dispose();
				AttributeStream = null;
			}

			Encoding = null;
		}

		#endregion

		#region protected properties
		protected System.Text.Encoding Encoding { get; set; }

		private MemoryStream AttributeStream { get; set; }
		protected BinaryWriter AttributeWriter { get; private set; }

		protected StreamType StreamType { get; set; }
		protected byte StreamVersion { get; set; }
		/// <summary>
		/// Must equal what WriteHeader writes, field for field in the same order: 1 + 1 + 4 + 2 + 8
		/// + 1 + 1 = 18 bytes for this class.
		/// </summary>
		protected virtual int HeaderSize
		{
			get
			{
				return Marshal.SizeOf(typeof(byte)) +	// byte - Type
						Marshal.SizeOf(StreamVersion) +	// byte - StreamVersion
						Marshal.SizeOf(typeof(int)) +	// int  - SizeOfHeader
						Marshal.SizeOf(AttributeCounter) +	// ushort - AttributeCounter
						Marshal.SizeOf(AttributeListSize) +	// long - AttributeSize
						Marshal.SizeOf(TypeId) +	// byte - TypeId
						Marshal.SizeOf(TypeVersion);	// byte - TypeVersion
			}
		}

		protected ushort AttributeCounter { get; private set; }
		/// <summary>
		/// Kept in step with every attribute write, so Size is known without measuring the stream.
		/// </summary>
		protected long AttributeListSize { get; private set; }

		#endregion

		#region public properties
		public byte TypeId { get; set; }
		public byte TypeVersion { get; set; }
		public virtual long Size
		{
			get
			{
				return HeaderSize + AttributeListSize;
			}
		}
		#endregion

		#region protected methods
		/// <summary>
		/// The size written here is the computed HeaderSize, not a measured length, so an override
		/// must change both.
		/// </summary>
		protected virtual void WriteHeader(BinaryWriter writer)
		{
			int headerSize = HeaderSize;

			writer.Write((byte)StreamType);
			writer.Write(StreamVersion);
			writer.Write(headerSize);

			writer.Write(AttributeCounter);
			writer.Write(AttributeListSize);

			writer.Write(TypeId);
			writer.Write(TypeVersion);
		}

		#endregion

		#region public methods
		public virtual void Write(BinaryWriter writer)
		{
			WriteHeader(writer);

			// The header passes through the writer's own buffer, but the attributes are copied
			// straight to BaseStream, so without this flush the attribute bytes could land ahead
			// of the header.
			writer.Flush();
			AttributeWriter.Flush();
			AttributeStream.Flush();

			// MemoryStream.WriteTo copies the whole buffer regardless of its position, so calling
			// Write again repeats the same attributes.
			AttributeStream.WriteTo(writer.BaseStream);
		}

		public void AddAttribute(bool value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			// sizeof(bool) is 1, the single byte BinaryWriter writes for a bool.
			AttributeListSize += sizeof(bool);
		}

		public void AddAttribute(char value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += sizeof(char);
		}

		public void AddAttribute(sbyte value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			// Marshal.SizeOf of a primitive gives its width, the same byte count BinaryWriter
			// writes; the numeric overloads below follow this pattern.
			AttributeListSize += Marshal.SizeOf(value);
		}
		public void AddAttribute(byte value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += Marshal.SizeOf(value);
		}

		public void AddAttribute(short value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += Marshal.SizeOf(value);
		}
		public void AddAttribute(ushort value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += Marshal.SizeOf(value);
		}

		public void AddAttribute(int value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += Marshal.SizeOf(value);
		}
		public void AddAttribute(uint value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += Marshal.SizeOf(value);
		}

		public void AddAttribute(long value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += Marshal.SizeOf(value);
		}
		public void AddAttribute(ulong value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += Marshal.SizeOf(value);
		}

		public void AddAttribute(float value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += Marshal.SizeOf(value);
		}

		public void AddAttribute(double value)
		{
			AttributeWriter.Write(value);

			AttributeCounter++;
			AttributeListSize += Marshal.SizeOf(value);
		}

		public void AddAttribute(string value)
		{
			// WriteString returns 0 only when AttributeWriter is null, as after Dispose; a blank
			// string still counts as an attribute of 2 bytes.
			int len = WriteString(AttributeWriter, value);
			if(len > 0)
			{
				AttributeCounter++;
				AttributeListSize += len;
			}
		}

		/// <summary>
		/// Writes a ushort byte-length prefix, then the text's bytes in Encoding, and returns the
		/// total. Null, empty or whitespace-only text becomes a bare zero length of 2 bytes.
		/// Example: "AB" is 4 bytes in UTF-16, so the length 4 and then those 4 bytes are written,
		/// and 6 is returned.
		/// </summary>
		public int WriteString(BinaryWriter writer, string text)
		{
			if (null == writer) return 0;

			ushort len = 0;

			if(string.IsNullOrWhiteSpace(text))
			{
				writer.Write(len);
				return 2;
			}

			byte[] bytes = Encoding.GetBytes(text);
			len = bytes.Length.ConvertTo<ushort>();
			writer.Write(len);
			writer.Write(bytes);

			return len+2;
		}

		/// <summary>
		/// Predicts WriteString's return value without writing, using the same whitespace rule, so
		/// header sizes can be computed before anything is written.
		/// </summary>
		public int GetByteCount(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return 2;

			return 2 + Encoding.GetByteCount(text);
		}
		#endregion
	}
}
