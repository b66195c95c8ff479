/*
 * Lets COM callers look up tag sources through a ProjectCollection for one active project, with
 * every call guarded by a single lock. SetActiveProject replaces the collection and starts it with
 * the current Error and Warning delegates. The two-argument GetTagSource does this again on every
 * call before the lookup.
 */
using System;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.TagDB;

namespace Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper
{
    [ComVisible(true)]
    [Guid("8BB35F53-050E-46D4-A69C-31DEA1CD974F")]
    [ClassInterface(ClassInterfaceType.None)]
    public class JVTagDBCompilerHelper : IJVTagDBCompilerHelper
    {
        public JVTagDBCompilerHelper()
        {
            Gate = new object();
        }

        private object Gate { get; set; }

        public LogDelegate Error { get; set; }

        public LogDelegate Warning { get; set; }

        private ProjectCollection ActiveProjectCollection { get; set; }
        
        public Guid GetActiveProject()
        {
            lock (Gate)
            {
                return ActiveProjectCollection.ProjectGuid;
            }
        }
        
        public void SetActiveProject(Guid guidProject)
        {
            lock (Gate)
            {
                // Error and Warning are copied here, so assigning new delegates later does not
                // reach the collection that is already running.
                ActiveProjectCollection = new ProjectCollection {Error = Error, Warning = Warning, ProjectGuid = guidProject};
                ActiveProjectCollection.StartCollection();
            }
        }

        public string  GetTagSource(string tagDef, Guid guidProject)
        {
            lock (Gate)
            {
                // Monitor locks are re-entrant, so the nested locks in SetActiveProject and
                // GetTagSource do not deadlock.
                SetActiveProject(guidProject);
                return GetTagSource(tagDef);
            }
        }
        
        public string GetTagSource(string tagDef)
        {
            lock (Gate)
            {
                return ActiveProjectCollection?.GetTagSource(tagDef);
            }
        }
    }
}
