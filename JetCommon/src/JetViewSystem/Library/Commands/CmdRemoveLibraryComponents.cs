/*
 * Detaches a list of components from their parents and raises a single OnComponentsRemoved event
 * listing what was detached. Each component is handled under its own Gate lock, and libraries in
 * the list are skipped.
 */
namespace Solnolia.Common.JetViewSystem.Library.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using Solnolia.Common.Components.Extensions;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;

    /// <summary>
    /// The cmd remove library components.
    /// </summary>
    /// <remarks>
    /// Internal use only
    /// </remarks>
    internal class CmdRemoveLibraryComponents : CmdLibraryManager
    {
        /// <summary>
        /// The _removed components.
        /// </summary>
        private readonly List<JVLibComponent> _removedComponentsList = new List<JVLibComponent>();

        /// <summary>
        /// The components.
        /// </summary>
        public List<JVLibComponent> Components
        {
            private get
            {
                return this.Context as List<JVLibComponent>;
            }

            set
            {
                this.Context = value;
            }
        }

        /// <summary>
        /// executes the command
        /// </summary>
        public override void Execute()
        {
            try
            {
                if (this.Components != null)
                {
                    // Each item goes through RemoveComponent, which fills _removedComponentsList
                    // with the components actually detached.
                    this.Components.Execute(this.RemoveComponent);

                    // Raised once for the whole batch, after all removals, even when every item
                    // was null or a library and the list is empty.
                    LibraryManager.OnComponentsRemoved(this._removedComponentsList);
                }
            }
            catch (Exception ex)
            {
                LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
        }

        /// <summary>
        /// This method removes a component and all his children.
        /// </summary>
        /// <param name="component">The component.</param>
        private void RemoveComponent(JVLibComponent component)
        {
            // Null entries are skipped instead of failing the whole batch.
            if (component == null)
            {
                return;
            }

            lock (component.Gate)
            {
                // Libraries are not detached here; CmdRemoveComponents deletes them through
                // LibraryManager.DeleteLibrary instead.
                if (component is Library)
                {
                    return;
                }

                component.Parent.RemoveChild(component);

                // A component listed twice is reported only once in the removed event.
                if (!this._removedComponentsList.Contains(component))
                {
                    this._removedComponentsList.Add(component);
                }
            }
        }
    }
}
