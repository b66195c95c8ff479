/*
 * Event data that names the object pool item whose change affected macro code and the property
 * that changed. Both values are fixed at construction and exposed read-only. Dispose releases
 * nothing and only suppresses finalization.
 */
using System;

namespace Solnolia.JetComponentFactory.Managed
{
    public class MacroCodeChangedByReferencedObjectEventArgs : EventArgs, IDisposable
    {
        private ObjectPoolItem _changedByObjectPoolItem = null;

        private string _changedProperty = null;

        /// <summary>
        /// Neither argument is checked; each is stored exactly as passed, including null.
        /// </summary>
        public MacroCodeChangedByReferencedObjectEventArgs(ObjectPoolItem changeByObjectPoolItem, string changedProperty)
        {
            _changedByObjectPoolItem = changeByObjectPoolItem;
            _changedProperty = changedProperty;
        }

        #region IDisposable Members

        protected virtual void Dispose(bool calledFromDispose)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion // IDiposable Members

        public ObjectPoolItem ChangedByObjectPoolItem
        {
            get
            {
                return _changedByObjectPoolItem;
            }
        }

        public string ChangedProperty
        {
            get
            {
                return _changedProperty;
            }
        }

    }

}
