using System;
using System.Collections.Generic;
using System.IO;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
	/// <summary>
	/// Summary description for ImageFileMgr.
	/// </summary>
	public class ImageFileMgr : FileMgr
	{
		/// <summary>
		/// Constructor for ImageFileMgr
		/// </summary>
		/// <param name="sDefaultOutputFolder">Default output path for images</param>
		public ImageFileMgr(string sDefaultOutputFolder) :
			base(sDefaultOutputFolder, FileType.Image)
		{
		}

		public List<int> GetRIDList(string sPath, Image objImage)
		{
			List<int> listRIDs = new List<int>();

			if (sPath.Length > 0)
			{
				string[] aPaths = sPath.Split('\n');

				foreach (string sItem in aPaths)
				{
					int nRID = GetRID(sItem, objImage);
					if (nRID > 0) listRIDs.Add(nRID);
				}
			}
			return listRIDs;
		}

		public int GetRID(string sPath, Image objImage)
		{
			if (sPath.Length < 1)
			{
				return 0;
			}

			// Converted images are keyed by their PNG name, so one source used at two sizes gets
			// two RIDs, while the same size reuses one.
			if (ProjectMgr.Instance.PreCompileImages && ImageFileHolder.NeedConversion(sPath, objImage))
			{
				string sPng = ImageFileHolder.toPngFilePath(sPath, objImage).ToLower();
				if (m_dictFiles.ContainsKey(sPng))
				{
					// A reused conversion still marks this image object, because the holder's Init
					// ran only for the first object.
					objImage.HasPreCompiledImage = true;
					return m_dictFiles[sPng].RID;
				}

				ImageFileHolder ifh = new ImageFileHolder(this, sPath, m_nNextRID++, objImage);
				m_dictFiles[sPng] = ifh;
				if (ifh.IsExternFile) m_dictExternFiles[ifh.TargetPath.ToLower()] = ifh;
				m_listFiles.Add(ifh);
				m_dictRIDtoFile[ifh.RID] = ifh;

				return ifh.RID;
			}
			else
			{
				if (m_dictFiles.ContainsKey(sPath.ToLower()))
					return m_dictFiles[sPath.ToLower()].RID;

				ImageFileHolder fileHolder = new ImageFileHolder(this, sPath, m_nNextRID++, objImage);
				m_dictFiles[sPath.ToLower()] = fileHolder;
				if (fileHolder.IsExternFile) m_dictExternFiles[fileHolder.TargetPath.ToLower()] = fileHolder;
				m_listFiles.Add(fileHolder);
				m_dictRIDtoFile[fileHolder.RID] = fileHolder;

				return fileHolder.RID;
			}
		}

		/// <summary>
		/// Write out binary information on all resources.  These will reference by object RID
		/// </summary>
		/// <param name="writer">CompilerStreamWriter class to do the actual writes</param>
		public override void Save(CompilerStreamWriter writer)
		{
			List<ISerialize> files = new List<ISerialize>();

			foreach (var file in m_listFiles)
			{
				var fileHolder = file as FileHolder;
				// Entries that are not FileHolder are kept, since their RID cannot be checked.
				if (fileHolder == null || !m_listNonExistingFiles.Contains(fileHolder.RID))
					files.Add(fileHolder);
			}

			CollectionWriter collection = new CollectionWriter(writer);
			collection.WriteItems(files, CollectionType.Images);
		}

		public void CheckImageSize(Image image, string hardwareFilePath)
		{
			// A resource ID above 0 means the image differs per language, so every language's file
			// is checked.
			if (image.ResourceID > 0)
			{
				List<string> allFilePaths;

				if (ResourceMgr.GetResourceValuesForAllLanguages(image.ResourceID, out allFilePaths))
				{
					foreach (var fileName in allFilePaths)
					{
						CheckImageSizeWithFileName(image, fileName, hardwareFilePath);
					}
				}
			}
			else
			{
				CheckImageSizeWithFileName(image, image.Path, hardwareFilePath);
			}
		}

		private void CheckImageSizeWithFileName(Image image, string fileName, string hardwareFilePath)
		{
			// For image lists the index of each entry is passed on so that warnings name the
			// entry; -1 means a single image.
			if (image.IsImageList)
			{
				string[] aPaths = fileName.Split('\n');

				var index = 0;
				foreach (string path in aPaths)
				{
					CheckImageSizeInternal(image, hardwareFilePath, path, index);
					++index;
				}
			}
			else
			{
				CheckImageSizeInternal(image, hardwareFilePath, fileName, -1);
			}
		}

		private void CheckImageSizeInternal(Image image , string hardwareFilePath, string fileName, int index)
		{
			var fullPath = JetFileUtils.MakeAbsolutePath(ProjectMgr.Instance.ProjectPath, fileName);
			if (string.IsNullOrEmpty(fullPath))
			{
				// (3611, "Image file path is invalid"),
				ErrorLogger.Log(CompilerError.IMAGE_INVALID_FILE_PATH, image.RID);
				return;
			}

			if (!File.Exists(fullPath))
			{
				// (3610, "Image file not found"),
				ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND_3, image.RID);
				return;
			}

			// if file is not exists, we do not have to check further,
			// we have already report an error

			System.Drawing.Image img = System.Drawing.Image.FromFile(fullPath);
			var realImageWidth = img.Width;
			var realImageHeight = img.Height;

			bool sameSize = (realImageWidth == image.RealImageWidth) &&
			                (realImageHeight == image.RealImageHeight);

			// The buffer limit is checked when the file already matches the object size or when
			// images are pre-compiled.
			if (sameSize || ProjectMgr.Instance.PreCompileImages)
			{

				JVDisplay display;
				try
				{
					display = JVDisplay.GetActiveDisplayFromHardwareFile(hardwareFilePath, JVDisplayType.Graphical);
				}
				catch
				{
					// (3609, "Parsing hardware file is failed"),
					ErrorLogger.Log(CompilerError.FAILE_TO_PARSING_HARDWARE, image.RID);
					return;
				}
				// The check compares areas: an image of 800 x 600 = 480000 pixels is too big for a
				// 640 x 480 = 307200 mask.
				var displayMaskSize = display.DataMaskWidth * display.DataMaskHeight;

				if (image.RealImageWidth * image.RealImageHeight > displayMaskSize)
				{
					if (image.IsImageList)
					{
						if (!sameSize)
						{
							// (1039, "Image exceeds graphics controller buffer size (convert from YRC is needed)"),
							WarningLogger.Log(CompilerError.IMAGE_LIST_EXCEEDS_GRAPHIC_BUFFER_SIZE_2, image.RID, index);
						}
						else
						{
							// (1036, "Image exceeds graphics controller buffer size (select Pre-Compile image option)"),
							WarningLogger.Log(CompilerError.IMAGE_LIST_EXCEEDS_GRAPHIC_BUFFER_SIZE_1, image.RID, index);
						}
					}
					else
					{
						if (!sameSize)
						{
							// (1038, "Image exceeds graphics controller buffer size (convert from YRC is needed)"),
							WarningLogger.Log(CompilerError.IMAGE_EXCEEDS_GRAPHIC_BUFFER_SIZE_2, image.RID);
						}
						else
						{
							// (1035, "Image exceeds graphics controller buffer size (select Pre-Compile image option)"),
							WarningLogger.Log(CompilerError.IMAGE_EXCEEDS_GRAPHIC_BUFFER_SIZE_1, image.RID);
						}
					}
				}
			}
			else
			{
				// A file that needs resizing and has either side above 150 pixels gets a hint to
				// pre-compile.
				bool rawImageSizeTooBig = image.RealImageWidth > 150 || image.RealImageHeight > 150;

				if (image.IsImageList)
				{
					if (rawImageSizeTooBig)
					{
						// (1044, "Image size could be large, consider using Pre-Compile image option"),
						WarningLogger.Log(CompilerError.IMAGE_LIST_LARGE_IMAGE_PRECOMPILE, image.RID, index);
					}
				}
				else
				{
					if (rawImageSizeTooBig)
					{
						// (1037, "Image size could be large, consider using Pre-Compile image option"),
						WarningLogger.Log(CompilerError.IMAGE_LARGE_IMAGE_PRECOMPILE, image.RID);
					}
				}
			}
		}
	}
}
