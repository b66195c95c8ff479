// Stand-in for WPF's PresentationFramework (not run by Mono): CollectionViewSource with its Filter
// event and a filtered ICollectionView over its source, FilterEventArgs, and ToolTipEventArgs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Data
{
    public delegate void FilterEventHandler(object sender, FilterEventArgs e);

    public class FilterEventArgs : EventArgs
    {
        public FilterEventArgs(object item) { Item = item; Accepted = true; }
        public object Item { get; }
        public bool Accepted { get; set; }
    }

    public class CollectionViewSource
    {
        private IEnumerable source;
        public event FilterEventHandler Filter;
        public object Source { get => source; set { source = (IEnumerable)value; View = new FilteredView(this); } }
        public ICollectionView View { get; private set; }

        private sealed class FilteredView : ICollectionView
        {
            private readonly CollectionViewSource owner;
            public FilteredView(CollectionViewSource owner) { this.owner = owner; }
            private IEnumerable<object> Items => owner.source.Cast<object>().Where(i => { var e = new FilterEventArgs(i); owner.Filter?.Invoke(owner, e); return e.Accepted; });
            public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
            public void Refresh() => CollectionChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            public bool Contains(object item) => Items.Contains(item);
            public bool IsEmpty => !Items.Any();
            public IEnumerable SourceCollection => owner.source;
            public Predicate<object> Filter { get; set; }
            /// <summary>
            /// All three report false here, so the view never sorts, groups or filters by its
            /// Filter predicate. WPF's view over a list source reports true for all three.
            /// </summary>
            public bool CanFilter => false; public bool CanSort => false; public bool CanGroup => false;
            public CultureInfo Culture { get; set; }
            public SortDescriptionCollection SortDescriptions => null;
            public System.Collections.ObjectModel.ObservableCollection<GroupDescription> GroupDescriptions => null;
            public System.Collections.ObjectModel.ReadOnlyObservableCollection<object> Groups => null;
            /// <summary>
            /// The current item is always null and the position always -1. WPF's view starts on the
            /// first item of a non-empty source.
            /// </summary>
            public object CurrentItem => null; public int CurrentPosition => -1;
            public bool IsCurrentAfterLast => false; public bool IsCurrentBeforeFirst => true;
            public IDisposable DeferRefresh() => null;
            /// <summary>
            /// Every move does nothing here and returns false. In WPF these move the current item.
            /// </summary>
            public bool MoveCurrentTo(object item) => false; public bool MoveCurrentToFirst() => false; public bool MoveCurrentToLast() => false;
            public bool MoveCurrentToNext() => false; public bool MoveCurrentToPosition(int position) => false; public bool MoveCurrentToPrevious() => false;
            public event EventHandler CurrentChanged; public event CurrentChangingEventHandler CurrentChanging;
            public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;
        }
    }
}

namespace System.Windows.Controls
{
    public class ToolTipEventArgs : EventArgs { }
}
