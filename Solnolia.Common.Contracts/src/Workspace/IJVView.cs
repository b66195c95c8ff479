/*
 * A Windows Forms view (an IWin32Window) that the workspace drives. It reports its type and
 * visibility, updates or refreshes objects with a ViewUpdateHint, redraws, and tracks selection,
 * expansion and tree changes through IJVItemBase items.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace Solnolia.Common.Contracts.Workspace
{
    [ComVisible(false)]
    public interface IJVView : IWin32Window
    {
        ViewType GetViewType();
        bool IsVisible();

        void UpdateView(ViewUpdateHint hint);

        /// <summary>
        /// The object is passed as a pointer; RefreshObject2 identifies it by Guid instead.
        /// </summary>
        void RefreshObject(IntPtr ptrObject, ViewUpdateHint hint);

        void RefreshObject2(Guid guidObject, ViewUpdateHint hint);

        void Redraw();

        void RedrawItem(IJVItemBase item);

        void SelectItem(IJVItemBase selectedItem);

        IJVItemBase GetSelectedItem();

        Int32 GetSelectItemNodeIndex();

        IJVItemBase GetContextPrevItem();

        IJVItemBase GetContextNextItem();

        void OnCollapseAll();

        /// <summary>
        /// Collapses every node except the path to the given sender item.
        /// </summary>
        void OnCollapseAllButThis(IJVItemBase sender);

        void Expand(IJVItemBase sender, bool bComplete);

        void OnItemAdded(IJVItemBase item);

        /// <summary>
        /// Receives the parent of the removed item and the item to select next, not the removed
        /// item itself.
        /// </summary>
        void OnItemRemoved(IJVItemBase itemParent, IJVItemBase itemNewSelection);

        void SetShowTooltip(bool value);

        bool GetShowTooltip();
    }
}
