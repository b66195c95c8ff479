/*
 * Picks the tree-view image for a workspace item. GetIcon tests a fixed list of item classes first
 * and returns a bundled resource for each. Object items supply their own image, and everything
 * else goes to GetWorkspaceItemIcon. That method switches on ItemType and refines the choice by
 * link state, start-page status, mask type or active communication service. For unlisted types it
 * asks the operating system for the file's associated icon, then falls back to generic or
 * missing-file images. Neither method keeps state, so calls can come in any order.
 */
using System.IO;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceView.WorkspaceController
{
    public class TreeViewIconMgr
    {
        /// <summary>
        /// Returns null for a null item or for an item that matches nothing. The type tests run top
        /// to bottom and the first match wins, so a derived class must be tested before any base
        /// class it shares with a later entry, or it would get the base's icon.
        /// </summary>
        public static System.Drawing.Image GetIcon(JVItemBase item)
        {
            if (item == null) return null;

            if (item is JVHardwareItem) return Properties.Resources.Hardware;
            if (item is JVSimulationItem) return Properties.Resources.Simulation;
            if (item is JVControllerListItem) return Properties.Resources.ControllerList;
            if (item is JVControllerItem) return Properties.Resources.Controller;
            if (item is JVDisplayListItem) return Properties.Resources.DisplayList;
            if (item is JVDisplayItem) return Properties.Resources.Display;
            if (item is JVDataSourceListItem) return Properties.Resources.DataSources;
            if (item is JVOpcUaEndpointListItem) return Properties.Resources.OpcItems;
            if (item is JVOpcUaEndpointItem) return Properties.Resources.OpcServer;
            if (item is JVCameraItem) return Properties.Resources.Camera;
            if (item is JVCameraListItem) return Properties.Resources.CameraList;

            // handling of object tree item type
            var objectItem = item as JVObjectItem;
            // The object's own icon is returned even when it is null; object items never reach the
            // workspace-item switch.
            if (objectItem != null) return objectItem.ObjectIcon;

            // The `as` cast yields null for items that are not workspace items, and
            // GetWorkspaceItemIcon then returns null.
            return GetWorkspaceItemIcon(item as JVWorkspaceItemBase);
        }


        /// <summary>
        /// Cases that do not assign img, such as a WorkingSet entry that is not a file item, return
        /// null.
        /// </summary>
        protected static System.Drawing.Image GetWorkspaceItemIcon(JVWorkspaceItemBase item)
        {
            if (item == null) return null;

            System.Drawing.Image img = null;

            // Null for workspace items that are not files; each case that reads file properties
            // checks this first.
            var file = item as JVFileItem;

            switch (item.ItemType)
            {
                case WorkspaceItemType.ResourceFolder:
                    img = Properties.Resources.Languages;
                    break;

                case WorkspaceItemType.ResourcesFolder:
                    img = Properties.Resources.ResourcesFolder;
                    break;

                case WorkspaceItemType.Workspace:
                    img = Properties.Resources.Workspace;
                    break;

                case WorkspaceItemType.Project:
                    img = Properties.Resources.Project;
                    break;

                case WorkspaceItemType.Visualisation:
                    img = Properties.Resources.Visualisation;
                    break;

                case WorkspaceItemType.WorkingSet:
                    if (file != null)
                    {
                        // Soft keymaps only distinguish link from non-link and skip the start-page
                        // test.
                        if (file.MaskType == MaskType.SoftKeymap)
                            img = file.IsLink ? Properties.Resources.WorkingsetLnk : Properties.Resources.Workingset;
                        else
                        {
                            // A page counts as a start page if either the normal or the extended
                            // start-page check accepts it. file.Project is used without a null
                            // check, so file items reaching this point need a project.
                            var isStartPage = file.Project.IsStartPage(file) || file.Project.IsStartPageExtended(file);

                            // In the JetViewSoft environment every non-keymap mask gets the
                            // generic mask image, with only start-page and link variants. The
                            // other branch chooses by mask type and ignores IsLink.
                            if (JVEnvironment.IsJetViewSoft)
                            {
                                if (isStartPage)
                                {
                                    img = file.IsLink ? Properties.Resources.MaskActiveLnk : Properties.Resources.MaskActive;
                                }
                                else
                                {
                                    img = file.IsLink ? Properties.Resources.MaskLnk : Properties.Resources.Mask;
                                }
                            }
                            else
                            {
                                // Mask types not listed here, for example Frameset, leave img
                                // null, so no icon is shown.
                                switch (file.MaskType)
                                {
                                    case MaskType.Alarm:
                                        img = isStartPage ? Properties.Resources.AlarmMaskActive : Properties.Resources.AlarmMask;
                                        break;
                                    case MaskType.Data:
                                        img = isStartPage ? Properties.Resources.DataMaskActive : Properties.Resources.DataMask;
                                        break;
                                    case MaskType.Document:
                                        img = Properties.Resources.SoftkeyMask;
                                        break;
                                    case MaskType.SoftKeymap2:
                                        img = Properties.Resources.SoftkeyMask;
                                        break;
                                    case MaskType.Favorite:
                                        img = Properties.Resources.DataMask;
                                        break;
                                }
                            }
                        }
                    }
                    break;

                case WorkspaceItemType.Objects:
                    img = Properties.Resources.Objects;
                    break;

                case WorkspaceItemType.HtmlPage:
                    if (file != null) img = file.IsLink ? Properties.Resources.HtmlLnk : Properties.Resources.Html;
                    break;

                case WorkspaceItemType.Image:
                    if (file != null) img = file.IsLink ? Properties.Resources.ImageLnk : Properties.Resources.Image;
                    break;

                case WorkspaceItemType.HardwareHost:
                    img = Properties.Resources.CloseFolder;
                    break;

                case WorkspaceItemType.Language:
                    // Only the default language gets the active variant. Any other JVLanguageItem,
                    // or an item of another class, gets the plain language image.
                    if (item is JVLanguageItem && (item as JVLanguageItem).IsDefault)
                    {
                        img = Properties.Resources.LanguageActive;
                    }
                    else
                    {
                        img = Properties.Resources.Language;
                    }

                    break;

                case WorkspaceItemType.Resource:
                    if (file != null)
                    {
                        // Standard resources take precedence over system resources, and those over
                        // hardware resources. A file that is none of these gets no icon.
                        if (file.IsStandardResource) img = file.IsLink
                            ? Properties.Resources.ResourceActiveLnk
                            : Properties.Resources.ResourceActive;
                        else if (file.IsSystemResource) img =
                            Properties.Resources.SystemResource;
                        else if (file.IsHardwareResource) img = Properties.Resources.HardwareResource;
                    }
                    break;

                case WorkspaceItemType.CommService:
                    {
                        // Null when the parent is missing or is not a workspace item; the later
                        // branches handle that case separately.
                        var parent = (item.Parent as JVWorkspaceItemBase);

                        // Returns straight away with the link image rather than falling through to
                        // the break, so a non-file comm service always looks like a link.
                        if (file == null)
                            return Properties.Resources.CommServiceLnk;

                        if (parent != null)
                        {
                            // Under a hardware host, the active state is shown only if the host
                            // has at least one file child whose mask type is not Frameset. For
                            // example, a host whose file children are all framesets shows the
                            // plain image even for its active service.
                            if (parent.ItemType == WorkspaceItemType.HardwareHost)
                            {
                                var hasPagesInComService = false;
                                foreach (var childItem in parent.Items)
                                {
                                    var childFile = childItem as JVFileItem;
                                    if (childFile != null && childFile.MaskType != MaskType.Frameset)
                                    {
                                        hasPagesInComService = true;
                                        break;
                                    }
                                }

                                if (hasPagesInComService)
                                {
                                    if (file.IsLink)
                                    {
                                        img = parent.IsActiveCommService(file)
                                            ? Properties.Resources.CommServiceActiveLnk
                                            : Properties.Resources.CommServiceLnk;
                                    }
                                    else
                                    {
                                        img = parent.IsActiveCommService(file)
                                            ? Properties.Resources.CommServiceActive
                                            : Properties.Resources.CommService;
                                    }
                                }
                                else
                                {
                                    img = file.IsLink
                                        ? Properties.Resources.CommServiceLnk
                                        : Properties.Resources.CommService;
                                }
                            }
                            else if (file.IsLink)
                            {
                                img = parent.IsActiveCommService(file)
                                    ? Properties.Resources.CommServiceActiveLnk
                                    : Properties.Resources.CommServiceLnk;
                            }
                            else
                            {
                                img = parent.IsActiveCommService(file)
                                    ? Properties.Resources.CommServiceActive
                                    : Properties.Resources.CommService;
                            }
                        }
                        else
                        {
                            // Without a usable parent there is no way to ask which service is
                            // active, so only the link variant is chosen.
                            img = file.IsLink
                                ? Properties.Resources.CommServiceLnk
                                : Properties.Resources.CommService;
                        }
                    }
                    break;

                case WorkspaceItemType.OtherFile:
                    img = Properties.Resources.OtherFile;
                    break;

                case WorkspaceItemType.CodeComponent:
                    // Unlike the HtmlPage and Image cases, these cases still assign the non-link
                    // image when the item is not a file item.
                    img = file != null && file.IsLink 
                        ? Properties.Resources.CodeComponentLnk 
                        : Properties.Resources.CodeComponent;
                    break;

                case WorkspaceItemType.TagDB:
                    img = file != null && file.IsLink 
                        ? Properties.Resources.TagDBLnk 
                        : Properties.Resources.TagDB;
                    break;

                case WorkspaceItemType.CodeComponentHeader:
                    img = file != null && file.IsLink 
                        ? Properties.Resources.CodeComponentHeaderLnk 
                        : Properties.Resources.CodeComponentHeader;
                    break;

                // Angular masks reuse the HTML page images.
                case WorkspaceItemType.AngularMask:
                    img = file != null && file.IsLink 
                        ? Properties.Resources.HtmlLnk 
                        : Properties.Resources.Html;
                    break;

                case WorkspaceItemType.Script:
                    img = file != null && file.IsLink 
                        ? Properties.Resources.ScriptLnk 
                        : Properties.Resources.Script;
                    break;

                default:

                    // For unlisted types, the file's shell-associated icon is tried first, but
                    // only when the path is non-empty and the file exists on disk. ToBitmap makes
                    // a new bitmap on each call.
                    if (file != null && !string.IsNullOrEmpty(file.ItemPath) && File.Exists(file.ItemPath))
                    {
                        var icn = System.Drawing.Icon.ExtractAssociatedIcon(file.ItemPath);
                        if (icn != null)
                        {
                            img = icn.ToBitmap();
                        }
                    }

                    // Fallback when the associated icon was not available. It separates link from
                    // plain files and existing from missing paths, so a link to a deleted file
                    // gets MissingOtherFileLnk. Items that are not files stay null.
                    if (img == null && file != null)
                    {
                        if (file.IsLink)
                        {
                            img = File.Exists(file.ItemPath) ? Properties.Resources.OtherFileLnk : Properties.Resources.MissingOtherFileLnk;
                        }
                        else
                        {
                            img = File.Exists(file.ItemPath) ? Properties.Resources.OtherFile : Properties.Resources.MissingOtherFile;
                        }
                    }

                    break;
            }

            return img;
        }
    }
}
