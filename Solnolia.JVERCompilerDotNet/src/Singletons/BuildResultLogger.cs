/*
 * Collects the error and warning entries of one build in two separate lists and writes them as an
 * XML report under the project's obj folder. The constructor records the start time, and Save
 * records the finish time. Save then replaces any earlier report and writes an Errors element and
 * a Warnings element, each holding its items in the order they were added. Failures while deleting
 * or writing the report are only traced, so Save does not throw them to its caller.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using Solnolia.Common.Contracts.FileUtils;


namespace Solnolia.JVERCompilerDotNet.Singletons
{
    /// <summary>
    /// Bound to the project manager whose ProjectPath decides where Save writes the report.
    /// </summary>
    public class BuildResultLogger
    {
        protected ProjectMgr m_ProjectMgr = null;

        protected DateTime m_dtBegin = DateTime.Now;
        protected DateTime m_dtFinished = DateTime.Now;

        /// <summary>
        /// Errors and warnings are kept in separate lists so the two counts and the two XML
        /// sections stay apart. Entries are not deduplicated.
        /// </summary>
        protected List<BuildResultItem> m_listErrorItems = new List<BuildResultItem>();
        protected List<BuildResultItem> m_listWarningItems = new List<BuildResultItem>();

        public static BuildResultLogger m_This = null;
        public static BuildResultLogger This { get { return m_This; } }


        public BuildResultLogger(ProjectMgr projectMgr)
        {
            m_ProjectMgr = projectMgr;

            m_dtBegin = DateTime.Now;
        }

        public Int32 ErrorCount
        {
            get { return m_listErrorItems.Count; }
        }
        public Int32 WarningCount
        {
            get { return m_listWarningItems.Count; }
        }
        /// <summary>
        /// Appends without any check, so the same code and object ID can be recorded more than
        /// once.
        /// </summary>
        public void AddError(Int64 nError, Int32 nObjectID, String sDescription)
        {
            m_listErrorItems.Add(new BuildResultItem(nError, nObjectID, sDescription));
        }
        public void AddWarning(Int64 nWarning, Int32 nObjectID, String sDescription)
        {
            m_listWarningItems.Add(new BuildResultItem(nWarning, nObjectID, sDescription));
        }

        public void Save()
        {
            // The finish time is taken on every call, so calling Save again rewrites the report
            // with a later finish time.
            m_dtFinished = DateTime.Now;

            string sPath = m_ProjectMgr.ProjectPath + "/obj";
            if (!Directory.Exists(sPath))
                Directory.CreateDirectory(sPath);

            string sFilepath = sPath + "/BuildResults.xml";
            try
            {
                // Deleting first means an old report is gone even if the write below then fails. A
                // failed delete is only traced, and the write is still attempted.
                if (File.Exists(sFilepath))
                    File.Delete(sFilepath);
            }
            catch(System.Exception caught)
            {
                Trace.TraceError("BuildResultLogger.Save() => " + caught.Message);
            }
            try
            {
                XmlTextWriter writer = new XmlTextWriter(sFilepath, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;

                writer.WriteStartDocument();
                writer.WriteStartElement("JVER-Build");
                // DateTime.ToString uses the current culture, so the timestamp format depends on
                // the machine running the build.
                writer.WriteAttributeString("BuildTime-Start", m_dtBegin.ToString());
                writer.WriteAttributeString("BuildTime-Finished", m_dtFinished.ToString());

                writer.WriteStartElement("Errors");
                foreach (BuildResultItem item in m_listErrorItems)
                {
                    // The flag is true for errors and false for warnings, so each item writes
                    // itself for the section it belongs to.
                    item.Save(writer, true);
                }
                writer.WriteEndElement();

                writer.WriteStartElement("Warnings");
                foreach (BuildResultItem item in m_listWarningItems)
                {
                    item.Save(writer, false);
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();

                writer.Flush();
                writer.Close();
            }
            catch (System.Exception caught)
            {
                Trace.TraceError("BuildResultLogger.Save() => " + caught.Message);
            }
        }
    }
}
