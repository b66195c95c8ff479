/*
 * An immutable entry for the output list. ProjectName and ProjectGuid are read from the stored
 * project on every access, so the project must not be null when they are read.
 */
using Solnolia.JVWorkspaceModel.Workspace.Project;
using OutputWindow_Contracts.Enums;
using OutputWindow_Contracts.Models;
using System;

namespace Solnolia.Controls.UserControls.OutputWindow
{
    internal class OutputListItemBuild : IOutputListItemBuild
    {
        private JVProjectItem Project { get; }

        public OutputListItemBuild(OutputListCategory category, JVProjectItem project, int objectId, uint errorCode, string description)
        {
            Category = category;
            Project = project;

            ObjectId = objectId;
            ErrorCode = errorCode;
            Description = description;
        }

        public OutputListCategory Category { get; }
        public string Description { get; }
        public string ProjectName { get => Project.Name; }
        public int ObjectId { get; }
        public uint ErrorCode { get; }
        public Guid ProjectGuid { get => Project.Guid; }
    }
}
