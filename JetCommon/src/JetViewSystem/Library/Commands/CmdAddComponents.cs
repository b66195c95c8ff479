/*
 * Adds a list of components to a target composite, either as clones or by moving the originals.
 * Execute locks the target's Gate and runs in two phases. In the first phase, CollectActions
 * checks each component for a same-named child of the same type in the target. When there is a
 * clash, it asks the library manager for a CopyAction. HandleAction and HandleComponent then sort
 * each component into one of four pending lists. In the second phase, UpdateDataAndSendEvents
 * applies removals, then inserts, then raises the added and changed events, so an exception during
 * collection leaves the target unchanged.
 */
using Solnolia.Common.Components.Keywords;
using Solnolia.Common.Components.TreePath;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Solnolia.Common.Components.Extensions;

namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    internal class CmdAddComponents:CmdLibraryManager
    {
        #region Constructor
             
        /// <summary>
        /// Pending work filled by HandleComponent and HandleAction: copy-mode clones go here, and
        /// the lists below hold moved components that need a new path, replaced or moved-away
        /// components to remove, and moved components whose parent is already Target.
        /// </summary>
        private List<JVLibComponent> ToAdd { get; set; }
        private List<JVLibComponent> ToAddAndUpdate { get; set; }
        private List<JVLibComponent> ToRemove { get; set; }
        private List<JVLibComponent> ToChange { get; set; }
        #endregion
        #region Properties

        /// <summary>
        /// Stored in the base Context; if Context is not a JVLibComposite the getter yields null,
        /// and Execute's lock then throws, which is caught and traced.
        /// </summary>
        internal JVLibComposite Target
        {
            private get { return Context as JVLibComposite; }
            set { Context = value; }
        }
        internal IList<JVLibComponent> Components { private get; set; }
        /// <summary>
        /// True moves the given instances out of their current parents; false inserts clones and
        /// leaves the originals untouched.
        /// </summary>
        internal bool MoveComponents { private get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Parent is set before InsertChild so the child is already linked to Target when the
        /// target stores it.
        /// </summary>
        private void InsertComponent(JVLibComponent component)
        {
            component.Parent = Target;
            Target.InsertChild(component);
        }
        /// <summary>
        /// Only the "All" answers are reused for later clashes, so the user is asked once per clash
        /// unless they picked one of these.
        /// </summary>
        private static bool LastActionConcernsFollowing(CopyAction action)
        {
            switch (action)
            {
                case CopyAction.SaveBothAll:
                case CopyAction.ReplaceAll:
                case CopyAction.DiscardAll:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Replace queues the existing same-named child for removal and then queues the incoming
        /// one, so both are applied in UpdateDataAndSendEvents. A Library may not be replaced.
        /// Discard skips the component. Cancel never arrives here because CollectActions returns
        /// first.
        /// </summary>
        private void HandleAction(CopyAction action,JVLibComponent component, JVLibComponent targetComponent)
        {
            switch (action)
            {
                case CopyAction.ReplaceSingle:
                case CopyAction.ReplaceAll:
                   if (targetComponent is DataClasses.Library)
                       throw new NotSupportedException("It is not allowed to move a library!");
                    ToRemove.Add(targetComponent);
                    HandleComponent(component);
                    break;
                case CopyAction.SaveBothSingle:
                case CopyAction.SaveBothAll:
                    HandleComponent(component);
                    break;
                case CopyAction.DiscardSingle:
                case CopyAction.DiscardAll:
                    break;
                default:
                    throw new ApplicationException("CmdAddComponents.Execute");
            }
        }
        /// <summary>
        /// The lists are rebuilt on every run with capacity Components.Count. A null Components
        /// makes the call a no-op, and any exception is traced rather than rethrown.
        /// </summary>
        public override void Execute()
        {
            try
            {
                if (Components == null)
                    return;
                ToChange = new List<JVLibComponent>(Components.Count);
                ToRemove = new List<JVLibComponent>(Components.Count);
                ToAdd = new List<JVLibComponent>(Components.Count);
                ToAddAndUpdate = new List<JVLibComponent>(Components.Count);
                // Holding the gate across both phases keeps the name lookups in CollectActions
                // valid until the inserts are done.
                lock (Target.Gate)
                {
                    CollectActions();
                    UpdateDataAndSendEvents();
                }
            }
            catch (Exception e)
            {
                JetViewSystem.Library.LibraryManager.LibraryManager.LibTracer.TraceEvent(TraceEventType.Error,0,e.ToString());
            }
        }

        /// <summary>
        /// Removal runs first so replaced children and moved components are detached before
        /// anything is inserted; a moved component sits in both ToRemove and ToAddAndUpdate.
        /// </summary>
        private void UpdateDataAndSendEvents()
        {
            if (ToRemove.Count > 0)
                CommandHandler.Remove(ToRemove).Execute();
            if (ToAddAndUpdate.Count > 0)
                ToAddAndUpdate.Do(InsertComponent)
                    .Execute((comp =>
                    {
                        // A moved component changed parent, so its stored path is rebuilt after
                        // insertion; clones in ToAdd skip this.
                        comp.RecreatePath();
                    }));
            if (ToAdd.Count > 0)
                ToAdd.Execute(InsertComponent);
            // Clones and moved components are reported together as one added batch; moves within
            // Target are reported only as changes.
            if (ToAdd.Count + ToAddAndUpdate.Count > 0)
                LibraryManager.OnComponentsAdded(ToAdd.Union(ToAddAndUpdate).ToList());
            if (ToChange.Count > 0)
                LibraryManager.OnComponentsChanged(ToChange);

        }

        private void CollectActions()
        {
            // Starts with a non-"All" value so the first clash always asks for an action.
            CopyAction lastAction = CopyAction.SaveBothSingle;
            foreach (JVLibComponent comp in Components)
            {
                // A clash needs both the same name and the same runtime type, so same-named
                // components of different types are added side by side.
                JVLibComponent targetComponent = Target.SearchChildWithName(comp.Name, comp.GetType());
                if (targetComponent == null)
                {
                    HandleComponent(comp);
                    continue;
                }

                if (!LastActionConcernsFollowing(lastAction))
                {
                    // On Cancel the loop stops, but components queued before it are still applied,
                    // because Execute goes on to UpdateDataAndSendEvents.
                    lastAction = JetViewSystem.Library.LibraryManager.LibraryManager.Instance.FireRequestCopyAction(Target, comp);
                    if (lastAction == CopyAction.Cancel)
                        return;
                }
                HandleAction(lastAction, comp, targetComponent);
            }
        }
        /// <summary>
        /// Example in move mode: component A under folder X goes to ToRemove and ToAddAndUpdate. If
        /// A's parent is already Target, it goes only to ToChange. In copy mode, a clone goes to
        /// ToAdd.
        /// </summary>
        private void HandleComponent(JVLibComponent component)
        {
            if (MoveComponents)
            {
                if (component is DataClasses.Library)
                    throw new ApplicationException("It is not allowed to move a Library");
                // Parent is read under the component's own gate so the check is not mixed with a
                // concurrent change to its parent.
                lock (component.Gate)
                {
                    if (Target.Equals(component.Parent))
                    {
                        ToChange.Add(component);
                    }
                    else
                    {
                        ToRemove.Add(component);
                        ToAddAndUpdate.Add(component);
                    }
                }
            }
            else
            {
                ToAdd.Add(component.Clone());
            }
        }

        #endregion
    }
}
