using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.IsoLanguageManagement
{
    /// <summary>
    /// The ISO languages and the user defined languages of a project. Both lists are read from the
    /// language files in the project folder (ResFile.ISO_LANGUAGES_FILE and USER_LANGUAGES_FILE,
    /// copied there from the templates when the project's system files are verified): a root
    /// element with one ResXML.LANGUAGE element per language, with ResXML.NAME and ResXML.CODE
    /// attributes. The files are read on first use, because the manager is created with the
    /// project before its files are copied.
    /// </summary>
    public class IsoLanguagesManager
    {
        private readonly JVProjectItem _projectItem;
        private readonly string _folder;
        private List<IsoLanguage> _languages;
        private DataSet _isoLanguagesDataSet;

        public IsoLanguagesManager(JVProjectItem projectItem)
        {
            _projectItem = projectItem;
        }

        /// <param name="path">a project file path, or the folder holding the language files</param>
        public IsoLanguagesManager(string path)
        {
            _folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
        }

        private string Folder
        {
            get { return _projectItem != null ? Path.GetDirectoryName(_projectItem.ItemPath) : _folder; }
        }

        private string UserLanguagesFile
        {
            get { return Path.Combine(Folder, ResFile.USER_LANGUAGES_FILE); }
        }

        private List<IsoLanguage> Languages
        {
            get
            {
                if (_languages != null)
                    return _languages;

                var isoFile = Path.Combine(Folder, ResFile.ISO_LANGUAGES_FILE);
                var languages = ReadLanguages(isoFile, false);
                languages.AddRange(ReadLanguages(UserLanguagesFile, true)
                    .Where(user => languages.All(iso => iso.Name != user.Name)));

                // Not kept while the ISO file is still missing, so that it is read once it is there.
                if (File.Exists(isoFile))
                    _languages = languages;
                return languages;
            }
        }

        private static List<IsoLanguage> ReadLanguages(string fileName, bool userDefined)
        {
            var languages = new List<IsoLanguage>();
            if (!File.Exists(fileName))
                return languages;

            var doc = XDocument.Load(fileName);
            if (doc.Root == null)
                return languages;

            foreach (var element in doc.Root.Elements(ResXML.LANGUAGE))
            {
                var name = (string)element.Attribute(ResXML.NAME);
                if (!string.IsNullOrEmpty(name))
                    languages.Add(new IsoLanguage(name, (string)element.Attribute(ResXML.CODE) ?? string.Empty, userDefined));
            }
            return languages;
        }

        public IsoLanguage GetIsoLanguageByName(string name)
        {
            return Languages.FirstOrDefault(language => language.Name == name);
        }

        public IsoLanguage GetIsoLanguageByCode(string code)
        {
            return Languages.FirstOrDefault(language => string.Equals(language.Code, code, StringComparison.OrdinalIgnoreCase));
        }

        public List<string> IsoLanguageNames
        {
            get { return Languages.Select(language => language.Name).ToList(); }
        }

        public List<string> IsoLanguageCodes
        {
            get { return Languages.Select(language => language.Code).ToList(); }
        }

        /// <summary>
        /// Table ResXML.LANGUAGE with the columns ResXML.NAME and ResXML.CODE, one row per language.
        /// </summary>
        public DataSet IsoLanguagesDataSet
        {
            get
            {
                if (_isoLanguagesDataSet != null && _languages != null)
                    return _isoLanguagesDataSet;

                var dataSet = new DataSet();
                var table = dataSet.Tables.Add(ResXML.LANGUAGE);
                table.Columns.Add(ResXML.NAME);
                table.Columns.Add(ResXML.CODE);
                foreach (var language in Languages)
                    table.Rows.Add(language.Name, language.Code);
                dataSet.AcceptChanges();
                return _isoLanguagesDataSet = dataSet;
            }
        }

        /// <summary>
        /// Adds the languages of a resource file that are in neither list to the user languages and
        /// saves the user language file.
        /// </summary>
        public void UpdateUserLanguagesFromResourceFile(string resourceFilePath)
        {
            if (!File.Exists(resourceFilePath))
                return;

            var resourceDoc = XDocument.Load(resourceFilePath);
            if (resourceDoc.Root == null)
                return;

            var languages = Languages;
            var added = false;
            foreach (var element in resourceDoc.Root.Elements(ResXML.LANGUAGES).Elements(ResXML.LANGUAGE))
            {
                var name = (string)element.Attribute(ResXML.NAME);
                if (string.IsNullOrEmpty(name) || languages.Any(language => language.Name == name))
                    continue;

                languages.Add(new IsoLanguage(name, (string)element.Attribute(ResXML.CODE) ?? string.Empty, true));
                added = true;
            }

            if (!added)
                return;

            _isoLanguagesDataSet = null;
            var userDoc = new XDocument(new XElement(ResXML.LANGUAGES,
                languages.Where(language => language.UserDefined).Select(language =>
                    new XElement(ResXML.LANGUAGE, new XAttribute(ResXML.NAME, language.Name), new XAttribute(ResXML.CODE, language.Code)))));
            XmlUtils.SaveFormatted(userDoc, UserLanguagesFile);
        }
    }
}
