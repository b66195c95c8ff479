/*
 * Compresses and decompresses single files and streams with GZip, marking compressed output with a
 * fixed ASCII identifier written before the data. Detection reads the identifier from the start of
 * a seekable stream. Zip copies already-marked data unchanged, and Unzip copies unmarked data
 * unchanged. The public methods catch errors, write them to Trace and return false instead of
 * throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Solnolia.Common.Components.Extensions;

namespace Solnolia.Common.Components.Zip
{
	public static class SingleFileZip
	{
		#region Attribute

		public class FileZipException : ApplicationException
		{
			#region CTor

			public FileZipException() : base() { }
			public FileZipException(string message) : base(message) { }
			public FileZipException(string message, Exception innerException) : base(message, innerException) { }
			/// <summary>
			/// Builds a message such as "Cannot compress File: in", a newline, "to Location: out",
			/// a newline and then the given reason.
			/// </summary>
			public FileZipException(string inFilePathName, string outFilePathName, CompressionMode mode, string message) : base(string.Concat
			(
				"Cannot ",
				mode.ToString().ToLower(),
				" File: ",
				inFilePathName, Environment.NewLine,
				"to Location: ",
				outFilePathName, Environment.NewLine,
				message)
			) {}

			#endregion
		}

		private const string CompressionId = "JetViewSoft-Zip";
		private static readonly byte[] CompressionIdArray;
		private const int BufferLength = 4096;
		#endregion

		#region static CTor

		static SingleFileZip()
		{
			CompressionIdArray = new byte[CompressionId.Length];
			// Each character is cast to a single byte, which leaves ASCII characters unchanged.
			for (int ii = 0; ii < CompressionId.Length; ++ii)
				CompressionIdArray[ii] = (byte)CompressionId[ii];
		}

		#endregion

		#region Public Interface

		public static bool IsFileCompressed(string filePathName)
		{
			using (var fs = new FileStream(filePathName, FileMode.Open, FileAccess.Read, FileShare.Read))
				return IsCompressed(fs);
		}

		#endregion

		#region Private Helper

		private static bool IsCompressed(Stream stream)
		{
			// Seeking is required because the check reads from position 0.
			if (!stream.CanSeek) throw new FileZipException("Failed to check compression status of the stream!");
			if (stream.Length < CompressionIdArray.Length) return false;

			// When the identifier matches, the stream is left just after it, so callers read only
			// the payload; otherwise the earlier position is restored.
			var oldPosition = stream.Position;

			stream.Position = 0;
			var firstBytes = new byte[CompressionIdArray.Length];
			if (stream.Read(firstBytes, 0, CompressionIdArray.Length) == CompressionIdArray.Length
				&& CompressionIdArray.All((arrByte, index) => firstBytes[index] == arrByte))
				return true;

			stream.Position = oldPosition;
			return false;
		}

		#endregion

		#region Compress/Decompress

		private static void Compress(ref string sourceFilepath, ref string destinationFilepath)
		{
			using (var sourceStream = new FileStream(sourceFilepath, FileMode.Open, FileAccess.Read, FileShare.Read, BufferLength, FileOptions.SequentialScan))
			using (var destinationStream = new FileStream(destinationFilepath, FileMode.Create, FileAccess.Write, FileShare.None, BufferLength, FileOptions.SequentialScan))
				Zip(sourceStream, destinationStream);
		}

		private static void Decompress(ref string sourceFilepath, ref string destinationFilepath)
		{
			using (var sourceStream = new FileStream(sourceFilepath, FileMode.Open, FileAccess.Read, FileShare.Read, BufferLength, FileOptions.SequentialScan))
			using (var destinationStream = new FileStream(destinationFilepath, FileMode.Create, FileAccess.Write, FileShare.None, BufferLength, FileOptions.SequentialScan))
				Unzip(sourceStream, destinationStream);
		}

		//Folder is File and File is File(!)
		public static bool Zip(string fileToZipFilePathName, string zippedFilePathName, bool overrideOutFile)
		{
			try
			{
				// When overrideOutFile is false, an existing target raises an exception, which is
				// caught below and reported as false.
				if (!overrideOutFile && File.Exists(zippedFilePathName)) throw new FileZipException(fileToZipFilePathName, zippedFilePathName, CompressionMode.Compress, "Cannot override outputfile!");
				Compress(ref fileToZipFilePathName, ref zippedFilePathName);
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
				return false;
			}
		}

		public static bool Unzip(string fileToUnzipFilePathName, string unZippedFilePathName, bool overrideOutFile)
		{
			try
			{
				if (!overrideOutFile && File.Exists(unZippedFilePathName)) throw new FileZipException(fileToUnzipFilePathName, unZippedFilePathName, CompressionMode.Decompress, "Cannot override outputfile!");
				Decompress(ref fileToUnzipFilePathName, ref unZippedFilePathName);
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
				return false;
			}
		}
		#endregion

		#region Stream to File

		public static bool ZipToFile(this Stream toCompress, string targetFilePathName, bool overrideOutFile = true)
		{
			if (!overrideOutFile && File.Exists(targetFilePathName))
			{
				Trace.WriteLine("TargetfilePathName is invalid or " + Environment.NewLine + "targetfile exit and should not be overridden!" + Environment.NewLine + "Set overrideOutFile to true!!!");
				return false;
			}
			try
			{
				// FileMode.Create truncates an existing file; this is reached only when
				// overwriting is allowed.
				using (var fileStream = new FileStream(targetFilePathName, FileMode.Create, FileAccess.Write, FileShare.None, BufferLength, FileOptions.SequentialScan))
					return toCompress.Zip(fileStream);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
				return false;
			}
		}

		#endregion

		#region Stream to Stream

		public static bool Zip(this Stream toZip, Stream zipped)
		{

			if (zipped == null || !zipped.CanWrite) return false;

			long position = -1;
			if (zipped.CanSeek) position = zipped.Position;

			try
			{
				// A non-seekable source makes IsCompressed throw, and the catch turns that into
				// false.
				if (IsCompressed(toZip))
				{
					// IsCompressed has moved the source past its identifier, so writing the
					// identifier and then copying the rest reproduces the input exactly.
					zipped.Write(CompressionIdArray, 0, CompressionIdArray.Length);
					toZip.CopyTo(zipped, BufferLength);
				}
				else
				{
					zipped.Write(CompressionIdArray, 0, CompressionIdArray.Length);
					// The plain identifier is flushed before GZipStream starts writing compressed
					// bytes after it.
					zipped.Flush();
					// leaveOpen true keeps zipped usable after the GZipStream is disposed, and
					// that disposal writes the final compressed block.
					using (var zipStream = new GZipStream(zipped, CompressionMode.Compress, true))
						toZip.CopyTo(zipStream, BufferLength);
				}
				zipped.Flush();
				return true;
			}
			catch (Exception e)
			{
				// When the destination is seekable, it is rewound to the position where writing
				// began.
				if (position >= 0) zipped.Position = position;
				Trace.WriteLine(e.ToString());
				return false;
			}
		}

		public static bool Unzip(this Stream toUnzip, Stream unzippedStream)
		{
			if (unzippedStream == null || !unzippedStream.CanWrite) return false;

			long position = -1;
			if (unzippedStream.CanSeek) position = unzippedStream.Position;

			try
			{
				// The source is now past the identifier, so GZip reads only the compressed
				// payload.
				if (IsCompressed(toUnzip))
				{
					using (var zipStream = new GZipStream(toUnzip, CompressionMode.Decompress, true))
						zipStream.CopyTo(unzippedStream, BufferLength);
				}
				else
				{
					// For unmarked input, IsCompressed restored the position, so the data is
					// copied as-is from that point.
					toUnzip.CopyTo(unzippedStream, BufferLength);
				}
				unzippedStream.Flush();
				return true;
			}
			catch (Exception e)
			{
				if (position >= 0) unzippedStream.Position = position;
				Trace.WriteLine(e.ToString());
				return false;
			}
		}
		#endregion
	}
}
