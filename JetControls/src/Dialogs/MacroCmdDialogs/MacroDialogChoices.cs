using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.DataClasses;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Values the macro command dialogs offer, taken from the project.
    /// </summary>
    internal static class MacroDialogChoices
    {
        /// <summary>
        /// Every object of the pool as "id - name", the form object parameters are read in.
        /// </summary>
        public static IEnumerable<string> Objects(JVProjectItem project)
        {
            if (project == null || project.ObjectPool == null)
            {
                return Enumerable.Empty<string>();
            }
            return project.ObjectPool.GetAll()
                          .Select(item => string.Format(CultureInfo.InvariantCulture, "{0} - {1}", item.ObjectId, item.Name));
        }

        public static IEnumerable<string> Cameras(JVProjectItem project)
        {
            if (project == null || project.HardwareItem == null || project.HardwareItem.CameraListItem == null)
            {
                return Enumerable.Empty<string>();
            }
            return project.HardwareItem.CameraListItem.Items.Select(item => item.Name);
        }

        /// <summary>
        /// The pages of the project as the compiler finds them: the names of the enclosing folders
        /// and the file name, joined by '/'.
        /// </summary>
        public static IEnumerable<string> Masks(JVProjectItem project)
        {
            if (project == null)
            {
                return Enumerable.Empty<string>();
            }
            return Model.Instance.GetFileItemsByType(project, WorkspaceItemType.Mask, true).Select(MaskPath);
        }

        public static string MaskPath(JVFileItem mask)
        {
            string path = Path.GetFileName(mask.ItemPath);
            for (var folder = mask.Parent as JVWorkspaceItemBase; folder != null && folder.ItemType == WorkspaceItemType.Folder; folder = folder.Parent as JVWorkspaceItemBase)
            {
                path = Path.GetFileName(folder.ItemPath.TrimEnd('\\', '/')) + "/" + path;
            }
            return path;
        }

        public static IEnumerable<string> Tags(JVProjectItem project, JVFileItem mask)
        {
            return project == null ? Enumerable.Empty<string>() : new TagView(null, project, mask, false).GetTags().Select(tag => tag.Name);
        }
    }
}
