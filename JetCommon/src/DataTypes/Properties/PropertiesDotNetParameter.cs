/*
 * Pairs a project Guid, set by the constructor and read-only outside the class, with public fields
 * for document type, platform, item and project paths and two working-set flags.
 */
using System;
using Solnolia.Common.Contracts.Enum;


namespace Solnolia.Common.DataTypes.Properties {
    public class PropertiesDotNetParameter {
        
        public PropertiesDotNetParameter(Guid guidProject) {
            ProjectGuid = guidProject;
        }

        
        public WorkspaceItemType DocType;

        public PlatformType PlatformID;

        public string ItemPath;

        public string ProjectPath;

        public bool ProjectNeedsAWorkingSetIsVisible;

        public bool ProjectNeedsAWorkingSet;

        public Guid ProjectGuid { get; private set; }
    }
}
