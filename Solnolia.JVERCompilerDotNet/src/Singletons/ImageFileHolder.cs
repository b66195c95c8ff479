/*
 * Tracks one image file for output. When pre-compilation is enabled and an image object is given,
 * construction decides whether the file must become a PNG sized to that object. Saving copies or
 * converts the file into the output folder and then writes its path relative to that folder.
 * Errors are logged rather than thrown, and a failed copy leaves the image out of the stream.
 */
using System;
using System.Drawing;
using System.IO;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Utils;
using Image = Solnolia.JVERCompilerDotNet.Items.Objects.Image;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
	/// <summary>
	/// Summary description for ImageFileHolder.
	/// </summary>
	public class ImageFileHolder : FileHolder
	{
		protected Image m_objImage;

		/// <summary>
		/// Init runs before the relative path is taken because it may switch the target to a PNG
		/// path. With output path "C:\out" and target "C:\out\img\a.png", the relative path is
		/// "img\a.png".
		/// </summary>
		public ImageFileHolder(ImageFileMgr parent, string sPath, int nRID, Image objImage) :
			base(parent, sPath, nRID, FileType.Image)
		{
			IsConverted = false;
			m_objImage = objImage;
			Init();
			if (m_sTargetPath.Length > ProjectMgr.Instance.OutputPath.Length + 1)
				m_sRelPath = m_sTargetPath.Substring(ProjectMgr.Instance.OutputPath.Length + 1);
		}

		protected void Init()
		{
			try
			{
				if (m_objImage == null || !ProjectMgr.Instance.PreCompileImages)
					return;

				if (!File.Exists(m_sSourcePath))
				{
					ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND_1, 0, m_sSourcePath);
					return;
				}

				Bitmap bm = new Bitmap(m_sSourcePath);
				IsConverted = false;

				int width = (int)Math.Round(m_objImage.Width);
				int height = (int)Math.Round(m_objImage.Height);
				// Conversion is needed when the image is transparent or when the file's pixel size
				// differs from the rounded object size.
				IsConverted = m_objImage.IsTransparent || ((bm.Width != width) || (bm.Height != height));

				if (IsConverted)
				{
					m_sTargetPath = toPngFilePath(m_sTargetPath, m_objImage);
					m_objImage.HasPreCompiledImage = true;
				}
			}
			catch (Exception)
			{
				ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND_2, 0, m_sSourcePath);
			}
		}

		protected override bool CopyToOutput()
		{
			try
			{
				if (m_objImage == null || !ProjectMgr.Instance.PreCompileImages)
					return base.CopyToOutput();

				if (string.IsNullOrEmpty(m_sSourcePath) || !File.Exists(m_sSourcePath))
				{
					ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND_1, 0, m_sSourcePath);
					return false;
				}

				// An invalid file name is logged once per path, compared without case and with
				// backslashes turned into slashes, but the image is skipped every time.
				if(!FileMgr.IsValidLinuxFileName(m_sSourcePath))
                {
					if(!FileMgr.WasReportedInvalid(m_sSourcePath))
                    {
						FileMgr.AddReportedInvalid(m_sSourcePath);
						ErrorLogger.Log(CompilerError.INVALID_IMAGE_FILE_NAME, 0, m_sSourcePath);
					}
					return false;
				}

				FileInfo fi = new FileInfo(m_sTargetPath);
				if (fi.DirectoryName != null)
				{
					if (!Directory.Exists(fi.DirectoryName))
						Directory.CreateDirectory(fi.DirectoryName);
				}

				if (File.Exists(m_sTargetPath))
					File.Delete(m_sTargetPath);

				string sDir = Path.GetDirectoryName(m_sTargetPath);
				if (sDir != null && !Directory.Exists(sDir))
					Directory.CreateDirectory(sDir);

				if (sDir != null && Directory.Exists(sDir))
				{
					try
					{
						// Converted images are resized by the compiler and other images are
						// copied. A false result or an exception is logged, but the target-file
						// check below decides the return value.
						if (IsConverted ? Compiler.This.ConvertImage(m_sSourcePath, m_sTargetPath,
						m_objImage.Width, m_objImage.Height,
						m_objImage.IsTransparent, m_objImage.TransColor) :
							Compiler.This.CopyImage(m_sSourcePath, m_sTargetPath, true))
						{
						}
						else
							ErrorLogger.Log(CompilerError.IMAGE_CONVERSION_ERROR,
								m_objImage.RID, m_sTargetPath);
					}
					catch (Exception)
					{
						ErrorLogger.Log(CompilerError.IMAGE_CONVERSION_ERROR,
							m_objImage.RID, m_sTargetPath);
					}
				}

				if (!File.Exists(m_sTargetPath))
				{
					ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND_2, 0, m_sTargetPath);
					return false;
				}
			}
			catch (Exception)
			{
				ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND_2, 0, m_sSourcePath);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Nothing is written when the file could not be placed in the output folder.
		/// </summary>
		public override void Save(CompilerStreamWriter writer)
		{
			if (!CopyToOutput())
				return;

			ObjectWriter objWriter = new ObjectWriter(writer, ObjectType.Image, m_nRID, 1);

			// Write relative path
			writer.WriteText(m_sRelPath);

			objWriter.Close();
		}

		public bool IsConverted
		{
			get;
			set;
		}

		/// <summary>
		/// Get a new path representing a PNG file at the image size
		/// </summary>
		/// <param name="sPath">Original path</param>
		/// <param name="objImage">Image object containing dimensions/etc</param>
		/// <returns>PNG path for this image</returns>
		public static string toPngFilePath(string sPath, Image objImage)
		{
			// For "img/logo.bmp" at 100.4 by 50.6 with transparency, the result is
			// "img\logo_100x51_t.png".
			if (string.IsNullOrEmpty(sPath) || objImage == null)
				return sPath;

			sPath = sPath.Replace('/', '\\');

			int width = (int)Math.Round(objImage.Width);
			int height = (int)Math.Round(objImage.Height);
			string sPng = string.Format("{0}\\{1}_{2}x{3}{4}.png",
				Path.GetDirectoryName(sPath),
				Path.GetFileNameWithoutExtension(sPath),
				width,
				height,
				objImage.IsTransparent ? "_t" : "");

			return sPng;
		}

		public static bool NeedConversion(string sPath, Image objImage)
		{
			if (objImage == null || !ProjectMgr.Instance.PreCompileImages)
				return false;

			// Transparent images always need conversion, and the file is not read.
			if (objImage.IsTransparent)
				return true;

			// Replace / with \
			sPath = sPath.Replace('/', '\\');

			// If it's an absolute path, do not trim the beginning
			if (!Path.IsPathRooted(sPath))
				sPath = sPath.TrimStart('\\');

			// Get absolute path
			sPath = JetFileUtils.MakeAbsolutePath(ProjectMgr.Instance.ProjectFile, sPath);

			// Canonicalize path
			sPath = JetFileUtils.PathCanonicalize(sPath);

			// A path that cannot be resolved or found counts as not needing conversion.
			if (string.IsNullOrEmpty(sPath) || !File.Exists(sPath))
			{
				return false;
			}

			Bitmap bm = new Bitmap(sPath);
			int width = (int)Math.Round(objImage.Width);
			int height = (int)Math.Round(objImage.Height);
			return (bm.Width != width) || (bm.Height != height);
		}
	}
}
