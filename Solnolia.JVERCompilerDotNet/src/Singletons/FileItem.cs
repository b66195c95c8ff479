/*
 * Wraps one project-tree XML node, classifying it by the extension of its Path attribute and
 * resolving that path against the project file. A mask item may carry its own CommServices file.
 * Any item without one falls back, through CSFile, to the nearest ancestor that has one.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
    public class FileItem
    {
        FileItem _parent = null;
        List<string> _listCSFiles = new List<string>();
        String _filePath = "";
        FileType _fileType = FileType.None;

        public XmlNode ProjectXmlNode { get; private set; }


        public FileItem (XmlNode node, FileItem parent)
        {
            _parent = parent;
            ProjectXmlNode = node;
            String strAttr = XmlUtils.GetXmlNodeAttribute(ProjectXmlNode, "Path");
            FileInfo fileInfo = new FileInfo(strAttr);
            // The leading dot is trimmed and the extension lowercased, so "Main.JVI" counts as a
            // mask. A path with no extension is a folder, and any other extension is classed as
            // Other.
            switch (fileInfo.Extension.Trim(new char[] { '.' }).ToLower())
            {
                case "jvi": _fileType = FileType.Mask; break;
                case "jcs": _fileType = FileType.Tags; break;
                case "jrc": _fileType = FileType.Resource; break;
                case "jas": _fileType = FileType.AlarmList; break;
                case "jde": _fileType = FileType.TagDB; break;
                case "": _fileType = FileType.Folder; break;
                default: _fileType = FileType.Other; break;
            }

            _filePath = JetFileUtils.MakeAbsolutePath(ProjectMgr.Instance.ProjectFile, strAttr);
            if (_fileType == FileType.Mask)
            {
                String csFile = XmlUtils.GetXmlNodeAttribute(node, "CommServicesPath");
                if (csFile != null && csFile.Length > 0)
                    _listCSFiles.Add(JetFileUtils.MakeAbsolutePath(ProjectMgr.Instance.ProjectFile, csFile).ToLower());
            }
        }

        public bool IsValid { get { return _fileType != FileType.None; } }
        public FileItem Parent { get { return _parent; } }
        public String FilePath { get { return _filePath; } }
        /// <summary>
        /// For example, a mask with no CS file inside a folder item that has one returns the
        /// folder's first entry. If no item up to the root has one, it returns an empty string.
        /// </summary>
        public String CSFile { get { return _listCSFiles.Count > 0 ? _listCSFiles[0] : (_parent != null ? _parent.CSFile : ""); } }
        public List<String> CSFiles { get { return _listCSFiles; } }
        public FileType FileType { get { return _fileType; } }

        /// <summary>
        /// A path that matches an existing entry, ignoring case, is skipped, so the first entry
        /// added remains the one CSFile returns.
        /// </summary>
        public void AddCSFile(String sCSFile)
        {
            String cFile = sCSFile.ToLower();
            if (_listCSFiles.Contains(cFile) == false)
                _listCSFiles.Add(cFile);
        }
    }
}
