using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons {
	/// <summary>
	/// Manages all the resources used by an application
	/// </summary>
	public class FileMgr {
		/// <summary>
		/// Keys are compared with backslashes turned into forward slashes and lowercased, so
		/// "Img\A.png" and "img/a.png" count as the same name and are reported once.
		/// </summary>
		public static bool WasReportedInvalid(string sFileName) {
			return m_listReportedInvalidFileNames.Contains(sFileName.Replace("\\", "/").ToLower());
		}
		public static void AddReportedInvalid(string sFileName) {
			m_listReportedInvalidFileNames.Add(sFileName.Replace("\\", "/").ToLower());
		}
		public static void ResetReportedInvalid() {
			m_listReportedInvalidFileNames.Clear();
		}

		/// <summary>
		/// Static, so the set of reported names is shared by every manager until
		/// ResetReportedInvalid clears it.
		/// </summary>
		protected static List<String> m_listReportedInvalidFileNames = new List<string>();

		public static bool IsValidLinuxFileName(string fileName)
		{
			// The name check applies only to Linux targets; every other target accepts any name.
			if (!Compiler.This.ProjectMgr.IsJVERLinux)
				return true;

			if (string.IsNullOrEmpty(fileName))
				return false;
			var linuxFileName = Path.GetFileName(fileName);
			var reg = PlatformMgr.GetRegExForFilenameValidation();

			// With no pattern from the platform, every file name passes.
			if (string.IsNullOrEmpty(reg))
				return true;

			// Only the file name part is matched, so directory names never fail this check.
			var regex = new Regex(reg);
			return regex.IsMatch(linuxFileName);
		}

		/// <summary>
		/// our variables
		/// </summary>
		protected FileType	m_FileType = FileType.Other;
		/// <summary>
		/// Keys are lowercased paths, so lookups here ignore case.
		/// </summary>
		protected Dictionary<string, FileHolder> m_dictFiles = new Dictionary<string, FileHolder>();
		/// <summary>
		/// Keyed by lowercased target path, so two different source paths that map to one extern
		/// target can be found.
		/// </summary>
		protected Dictionary<string, FileHolder> m_dictExternFiles = new Dictionary<string, FileHolder>();
		protected Dictionary<int, FileHolder> m_dictRIDtoFile = new Dictionary<int, FileHolder>();
		protected List<ISerialize> m_listFiles = new List<ISerialize>();
		/// <summary>
		/// RIDs start at 1 so that 0 can mean "no file" to callers.
		/// </summary>
		protected int	m_nNextRID = 1;

		protected string m_sDefaultOutputFolder = "";

		/// <summary>
		/// Holds RIDs found missing on disk; Save leaves them out and VerifyFiles reports each only
		/// once.
		/// </summary>
		protected List<int> m_listNonExistingFiles = new List<int>();

		/// <summary>
		/// Constructor for a file manager
		/// </summary>
		/// <param name="sDefaultOutputFolder">Default output folder for images</param>
		/// <param name="type">file type</param>
		public FileMgr(string sDefaultOutputFolder, FileType type)
		{
			m_FileType = type;
			m_sDefaultOutputFolder = sDefaultOutputFolder;
		}

		/// <summary>
		/// File type property
		/// </summary>
		public FileType Type
		{
			set { m_FileType = value; }
			get { return m_FileType; }
		}

		public string DefaultOutputFolder
		{
			set { m_sDefaultOutputFolder = value; }
			get { return m_sDefaultOutputFolder; }
		}

		/// <summary>
		/// Return resource ID for a path.  Add new resource if it does not already exist
		/// </summary>
		/// <param name="sPath">Colon-delimited path (C:\Windows\Sample.cpp)</param>
		/// <returns>Unique Resource ID (RID)</returns>
		public virtual int GetRID(string sPath)
		{
			// An empty path gets RID 0 and is never registered.
			if (sPath.Length < 1)
			{
				return 0;
			}
			
			if (m_dictFiles.ContainsKey(sPath.ToLower()))
				return m_dictFiles[sPath.ToLower()].RID;

			// The RID is taken before the holder is stored, so each new path uses up exactly one
			// number.
			FileHolder fileHolder = new FileHolder(this, sPath, m_nNextRID++, m_FileType);
			m_dictFiles[sPath.ToLower()] = fileHolder;
			if (fileHolder.IsExternFile) m_dictExternFiles[fileHolder.TargetPath.ToLower()] = fileHolder;
			m_listFiles.Add(fileHolder);
			m_dictRIDtoFile[fileHolder.RID] = fileHolder;

			return fileHolder.RID;
		}

		/// <summary>
		/// Check to determine if an external file already existed in other paths
		/// </summary>
		/// <param name="sTargetPath"></param>
		/// <returns></returns>
		public bool DoesExternFileExits(string sTargetPath)
		{
			return m_dictExternFiles.ContainsKey(sTargetPath.ToLower());
		}


		/// <summary>
		/// Check to determine if the path is a file list (multiple fils)
		/// </summary>
		/// <param name="sPath">Path for image</param>
		/// <returns>true if path is a file list</returns>
		public bool IsFileList(string sPath)
		{
			// A path holding a newline is treated as a list; "a.png\nb.png" splits into 2 entries.
			return sPath.Split('\n').Length > 1;
		}

		/// <summary>
		/// Return a list of RIDs which represent a file list
		/// </summary>
		/// <param name="sPath">Path (multi-lined file names)</param>
		/// <returns>List of RIDs</returns>
		public List<int> GetRIDList(string sPath)
		{
			List<int> listRIDs = new List<int>();

			if (sPath.Length > 0)
			{
				string[] aPaths = sPath.Split('\n');
			
				foreach (string sItem in aPaths)
				{
					// Empty lines give RID 0 and are dropped, so "a.png\n\nb.png" yields 2 RIDs.
					int nRID = GetRID(sItem);
					if (nRID > 0) listRIDs.Add(nRID);
				}
			}

			return listRIDs;
		}

		/// <summary>
		/// Logs a missing file against the given parent object, and only the first time that RID is
		/// found missing.
		/// </summary>
		public void VerifyFiles(List<int> listRID, ObjectsBase parent)
		{
			foreach (int nRID in listRID)
			{
				if (m_dictRIDtoFile.ContainsKey(nRID))
				{
					FileHolder fileHolder = m_dictRIDtoFile[nRID];
					if (!m_listNonExistingFiles.Contains(nRID))
						if (!System.IO.File.Exists(fileHolder.SourcePath))
						{
							ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND, parent.RID, fileHolder.SourcePath);
							m_listNonExistingFiles.Add(fileHolder.RID);
						}
				}
			}
		}

		/// <summary>
		/// Write out binary information on all resources.  These will reference by object RID
		/// </summary>
		/// <param name="writer">CompilerStreamWriter class to do the actual writes</param>
		public virtual void Save(CompilerStreamWriter writer)
		{
			// Only files still present on disk are written, so RIDs in the output table can have
			// gaps.
			List<ISerialize> files = new List<ISerialize>();

			foreach (FileHolder file in m_listFiles)
			{
				if (!m_listNonExistingFiles.Contains(file.RID))
					files.Add(file);
			}

			CollectionWriter collection = new CollectionWriter(writer);
			if (Type == FileType.Image)
				collection.WriteItems(files, CollectionType.Images);
			else if (Type == FileType.SVG)
				collection.WriteItems(files, CollectionType.SVGFiles);
			else
				collection.WriteItems(files, CollectionType.Files);
		}
	}
}
