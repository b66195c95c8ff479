/*
 * Represents one project file that is copied into the build output and referenced by its resource
 * ID in the compiled stream. The constructor normalises the source path, resolves it against the
 * project file and derives a lowercase target path. Files under the project path keep their
 * relative layout under the output path. Files outside it go flat into the parent's default output
 * folder, with a numbered suffix if that name is already taken. Save copies the file and writes an
 * object record holding the path relative to the output folder, but only when the copy succeeds.
 */
using System;
using System.IO;
using System.Diagnostics;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Enum;

using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;


namespace Solnolia.JVERCompilerDotNet.Singletons
{
    [DebuggerDisplay("RID={m_nRID}, Path={m_sPath}, RelPath={m_sRelPath}")]
    public class FileHolder : ISerialize
    {
        protected int m_nRID = 0;
        protected String m_sPath = "";
        protected String m_sSourcePath = "";
        protected String m_sTargetPath = "";
        protected String m_sRelPath = "";
        protected FileType m_FileType = FileType.None;
        protected FileMgr m_Parent = null;
        /// <summary>
        /// Set only for files outside the project path, which are placed in the default output
        /// folder.
        /// </summary>
        protected bool m_bIsExternFile = false;

        public bool IsExternFile
        {
            get { return m_bIsExternFile; }
        }
        public int RID
        {
            get { return m_nRID; }
        }
        public String SourcePath
        {
            get { return m_sSourcePath;  }
        }
        public String TargetPath
        {
            get { return m_sTargetPath; }
        }
        public String RelPath
        {
            get { return m_sRelPath; }
        }

        public FileHolder()
        {
        }

        public FileHolder(FileMgr parent, String sPath, int nRID, FileType type)
        {
            m_Parent = parent;
            m_FileType = type;
            m_nRID = nRID;
			// Backslashes become forward slashes and carriage returns are removed, so the later
			// prefix and substring steps deal with a single separator style.
			m_sPath = sPath.Replace("\\", "/").Replace("\r", "");
            if (Path.IsPathRooted(m_sPath) == false)
                m_sPath.TrimStart(new char[] {'/'});

            // The base name and extension are appended to this folder directly, with no separator
            // inserted between them.
            String strOutputFolder = m_Parent.DefaultOutputFolder.Replace("\\", "/").ToLower();
            m_sSourcePath = JetFileUtils.MakeAbsolutePath(ProjectMgr.Instance.ProjectFile, m_sPath);
            m_sSourcePath = JetFileUtils.PathCanonicalize(m_sSourcePath);

            // Check if file is physically inside the project
            if (m_sSourcePath.ToLower().IndexOf(ProjectMgr.Instance.ProjectPath.ToLower()) == 0)
            {
                // For example, project path "c:/proj" and source "c:/proj/img/a.png" give
                // "/img/a.png", which is then appended to the output path.
                String strRelPath = m_sSourcePath.Substring(ProjectMgr.Instance.ProjectPath.Length);
                m_sTargetPath = (ProjectMgr.Instance.OutputPath + strRelPath).Replace("\\", "/").ToLower();
            }
            else
            {
                // External path ---> put it into the default output folder
                m_bIsExternFile = true;
                FileInfo fileInfo = new FileInfo(m_sSourcePath);
                String strName = JetFileUtils.GetBaseFilename(m_sSourcePath).ToLower();
                String strExt = fileInfo.Extension.ToLower();
                m_sTargetPath = strOutputFolder + strName + strExt;

                int nCount = 1;
                // For example, if another external file already holds "logo.png", the loop tries
                // "logo(1).png", then "logo(2).png", and so on until the parent reports no clash.
                while (m_Parent.DoesExternFileExits(m_sTargetPath))
                {
                    m_sTargetPath = strOutputFolder + strName + "(" + nCount.ToString() + ")" + strExt;
                    nCount++;
                }
            }
            // Cuts off the output path plus one separator. For example, output "c:/out" and target
            // "c:/out/img/a.png" give "img/a.png". Only lengths are compared, so casing does not
            // matter here. If the target is not longer, RelPath stays empty.
            if (m_sTargetPath.Length > ProjectMgr.Instance.OutputPath.Length + 1)
            	m_sRelPath = m_sTargetPath.Substring(ProjectMgr.Instance.OutputPath.Length + 1);
        }

		/// <summary>
		/// Returns false after logging when the source is missing, the name is invalid, or any
		/// exception occurs. An invalid name is logged only once per path, through FileMgr's shared
		/// record of paths already reported.
		/// </summary>
		protected virtual bool CopyToOutput()
		{
            try
            {
                if (File.Exists(m_sSourcePath) == false)
                {
                    ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND_1, 0, m_sSourcePath);
                    return false;
                }
                if (!FileMgr.IsValidLinuxFileName(m_sSourcePath))
                {
                    if (!FileMgr.WasReportedInvalid(m_sSourcePath))
                    {
                        FileMgr.AddReportedInvalid(m_sSourcePath);
                        ErrorLogger.Log(CompilerError.INVALID_IMAGE_FILE_NAME, 0, m_sSourcePath);
                    }
                    return false;
                }

                FileInfo fileInfo = new FileInfo(m_sTargetPath);
                if (Directory.Exists(fileInfo.DirectoryName) == false)
                    Directory.CreateDirectory(fileInfo.DirectoryName);

                // File.Copy without the overwrite flag throws when the target already exists, so
                // any existing target is removed first.
                if (File.Exists(m_sTargetPath))
                    File.Delete(m_sTargetPath);

                // copy file
                File.Copy(m_sSourcePath, m_sTargetPath);
                if (File.Exists(m_sTargetPath) == false)
                {
                    ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND_2, 0, m_sTargetPath);
                    return false;
                }
            }
            catch
            {
                // Any exception in the steps above, including a failed copy or directory creation,
                // is logged against the source path.
                ErrorLogger.Log(CompilerError.IMAGE_FILE_NOT_FOUND_2, 0, m_sSourcePath);
                return false;
            }

			return true;
		}

        public virtual void Save(CompilerStreamWriter writer)
        {
			if (CopyToOutput() == false)
				return;

            // Only Image and SVG map to specific object types; every other file type is written as
            // Undefined.
            ObjectType objectType = ObjectType.Undefined;
            if (m_FileType == FileType.Image)
                objectType = ObjectType.Image;
            else if (m_FileType == FileType.SVG)
                objectType = ObjectType.SVG;

            // The record carries the holder's RID and the relative path as its text, and is then
            // closed. When the copy fails, no record is written at all.
            ObjectWriter ow = new ObjectWriter(writer, objectType, m_nRID, 1);
			writer.WriteText(m_sRelPath);
			ow.Close();
        }
    }
}
