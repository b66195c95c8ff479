/*
 * Chooses and caches the icon for a tree node based on the type of the alarm service item in its
 * Tag. Each image is scaled once to 16 by 16 against BackColor and stored under the item's type
 * name. Expanded directories use a separate key. Later calls for the same key return the cached
 * bitmap.
 */
using Solnolia.Common.Components.Generics;
using Solnolia.Controls.Properties;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using System.Collections.Generic;
using System.Drawing;

namespace Solnolia.Controls.Dialogs.AlarmService
{
    internal class TreeItemIcons
    {
        /// <summary>
        /// Read only when an image is first scaled. Changing it later does not affect icons already
        /// cached.
        /// </summary>
        public Color BackColor { private get; set; }

        private const int DefaultIconWidthHeigth = 16;

        private readonly Dictionary<string, Image> _scaledImages = new();

        public Image GetImage(TreeNodeAdv node)
        {
            if (node == null)
            {
                return null;
            }
            if (node.Tag is not TreeBaseItem tag)
            {
                return null;
            }

            var imageKey = tag.ItemTypeName;

            Image img;
            switch (tag)
            {
                case AlarmEventItem _:
                    img = Resources.Event;
                    break;
                case CategoryItem _:
                    img = Resources.Category;
                    break;
                case DirectoryItem _:
                    if (node.IsExpanded)
                    {
                        img = Resources.OpenFolder;
                        imageKey += @".Expanded";
                    }
                    else
                    {
                        img = Resources.CloseFolder;
                    }

                    break;
                case TriggerItem _:
                    img = Resources.Trigger;
                    break;
                // Other item types get no icon, and nothing is cached for them.
                default:
                    return null;
            }

            // Keys are ItemTypeName values, with ".Expanded" added for an open directory, so open
            // and closed folders are cached separately.
            if (_scaledImages.TryGetValue(imageKey, out var bitmap))
            {
                return bitmap;
            }

            bitmap = img.ScaleToFixedSize(DefaultIconWidthHeigth, BackColor);
            _scaledImages.Add(imageKey, bitmap);
            return bitmap;
        }
    }
}
