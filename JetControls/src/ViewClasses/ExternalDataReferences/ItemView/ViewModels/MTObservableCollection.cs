/*
 * Raises collection-change notifications on the thread of a subscriber that is a DispatcherObject,
 * so items can be added from worker threads. The event is overridden so that this class holds the
 * handler list and can scan it, and only the first dispatcher found is used.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Threading;


namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.ViewModels
{
    public class MTObservableCollection<T> : ObservableCollection<T>
    {
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var eh = CollectionChanged;
            if (eh != null)
            {
                var dispatcher = (from NotifyCollectionChangedEventHandler nh in eh.GetInvocationList()
                                  let dpo = nh.Target as DispatcherObject
                                  where dpo != null
                                  select dpo.Dispatcher).FirstOrDefault();

                if (dispatcher != null && !dispatcher.CheckAccess())
                {
                    // Invoke blocks the caller; the recursive call then passes CheckAccess and
                    // runs every handler on that thread.
                    dispatcher.Invoke(DispatcherPriority.DataBind, new Action(() => OnCollectionChanged(e)));
                }
                else
                {
                    foreach (NotifyCollectionChangedEventHandler nh in eh.GetInvocationList())
                        nh(this, e);
                }
            }
        }
    }
}
