/*
 * Keeps output messages in an observable collection and exposes a view of them filtered by
 * category, along with per-category count labels for the filter buttons. Callers add or clear
 * items through the service methods. Each change re-raises the count labels and refreshes the
 * view, whose filter reads the three toggle flags. Column definitions are stored and pushed to the
 * view once one is attached through SetView, or at once if one already is. Tooltip text and
 * double-click navigation come from the callback set in the constructor or through SetCallback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using OutputWindow_Contracts.Callback;
using OutputWindow_Contracts.Enums;
using OutputWindow_Contracts.Models;
using OutputWindow_Contracts.ViewModels;
using OutputWindow_Contracts.Views;

namespace OutputWindow_Impl.ViewModels
{
    public class OutputListViewModel : ViewModelBase, IOutputListViewModel, IOutputListService, INotifyPropertyChanged
    {
        /// <summary>
        /// A static lock shared by all instances guards the item collection while it is changed or
        /// counted.
        /// </summary>
        private static readonly object Lock = new object();

        private readonly ObservableCollection<IOutputListItem> _listItems =
            new ObservableCollection<IOutputListItem>();

        /// <summary>
        /// Wraps _listItems, which is wired up in the parameterless constructor, so the UI binds to
        /// a filtered view rather than to the raw collection.
        /// </summary>
        private readonly CollectionViewSource _itemsViewSource = new CollectionViewSource();
        private IOutputListCallback _callback;
        /// <summary>
        /// Kept so that a view attached later through SetView still gets the columns that were
        /// configured before it existed.
        /// </summary>
        private IList<IOutputListTextColumnDefinition> _colDefinitions = new List<IOutputListTextColumnDefinition>();
        private IOutputListView _outputListView;

        private string _toolTip = string.Empty;


        /// <summary>
        /// All three filter toggles start true, so every category is shown. A change to a toggle
        /// has no visible effect until Refresh re-runs the filter.
        /// </summary>
        public bool ButtonFilterErrorIsChecked { get; set; } = true;

        public bool ButtonFilterWarningIsChecked { get; set; } = true;

        public bool ButtonFilterInfoIsChecked { get; set; } = true;

        public OutputListViewModel()
        {
            // Both constructors run this one, so the source and the filter are set before any item
            // is added.
            _itemsViewSource.Source = _listItems;
            _itemsViewSource.Filter += ItemsViewSource_Filter;
        }

        public OutputListViewModel(IOutputListCallback callback) : this()
        {
            SetCallback(callback);
        }

        public static OutputListViewModel Create(IOutputListCallback callback)
        {
            // Builds the instance through the DevExpress POCO factory, which generates a subclass
            // from the given constructor expression.
            return ViewModelSource.Create(() => new OutputListViewModel(callback));
        }

        public void SetCallback(IOutputListCallback callback)
        {
            _callback = callback;
        }

        /// <summary>
        /// Decides visibility for each item: a category passes when its toggle is checked. For
        /// example, with ButtonFilterWarningIsChecked set to false, warnings are hidden while infos
        /// and errors stay visible. Objects that are not items are rejected, and Undefined
        /// categories throw during refresh.
        /// </summary>
        private void ItemsViewSource_Filter(object sender, FilterEventArgs e)
        {
            if (e.Item is IOutputListItem item)
                switch (item.Category)
                {
                    case OutputListCategory.Info:
                        e.Accepted = ButtonFilterInfoIsChecked;
                        break;
                    case OutputListCategory.Warning:
                        e.Accepted = ButtonFilterWarningIsChecked;
                        break;
                    case OutputListCategory.Error:
                        e.Accepted = ButtonFilterErrorIsChecked;
                        break;
                    case OutputListCategory.Undefined:
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            else
                e.Accepted = false;
        }

        /// <summary>
        /// Must run after every collection change or toggle change, because the view neither
        /// re-filters nor updates the count labels on its own.
        /// </summary>
        private void Refresh()
        {
            OnPropertyChanged(nameof(ButtonContentInfos));
            OnPropertyChanged(nameof(ButtonContentWarnings));
            OnPropertyChanged(nameof(ButtonContentErrors));

            Items.Refresh();
        }

        public ICollectionView Items => _itemsViewSource.View;

        public string ToolTip
        {
            get => _toolTip;
            set
            {
                // Equal values return early, so no redundant change notification is raised.
                if (value == _toolTip)
                    return;
                _toolTip = value;
                OnPropertyChanged();
            }
        }

        public string ButtonContentErrors
        {
            get
            {
                lock (Lock)
                {
                    // Counts all items, not only the visible ones. For example, three errors
                    // hidden by the filter still read "3 Errors".
                    var count = _listItems.Count(item => item.Category == OutputListCategory.Error);
                    return $"{count} Errors";
                }
            }
        }

        public string ButtonContentWarnings
        {
            get
            {
                lock (Lock)
                {
                    var count = _listItems.Count(item => item.Category == OutputListCategory.Warning);
                    return $"{count} Warnings";
                }
            }
        }

        public string ButtonContentInfos
        {
            get
            {
                lock (Lock)
                {
                    var count = _listItems.Count(item => item.Category == OutputListCategory.Info);
                    return $"{count} Messages";
                }
            }
        }

        [Command]
        public void OnButtonFilterClicked()
        {
            Refresh();
        }

        /// <summary>
        /// The view calls this on load, and it applies whatever columns are stored at that moment.
        /// </summary>
        public void SetView(IOutputListView view)
        {
            _outputListView = view;
            _outputListView.ConfigureColumns(_colDefinitions);
        }

        [Command]
        public void OnToolTipOpening(ToolTipEventArgs e)
        {
            // This placeholder remains if the event source is not a list item that holds an output
            // item.
            ToolTip = "loading...";

            if (e.Source is ListViewItem listViewItem)
                if (listViewItem.Content is IOutputListItem item)
                    ToolTip = _callback.OnGetToolTip(item);
        }

        [Command]
        public void OnDoubleClick(MouseButtonEventArgs e)
        {
            // Acts only on the selected item of the list that raised the event. With no selection,
            // nothing happens.
            if (e.Source is ListView listView)
                if (listView.SelectedItem is IOutputListItem item)
                    _callback.OnGoToContext(item);
        }

        public void ConfigColumns(IList<IOutputListTextColumnDefinition> colDefinitions)
        {
            // Stores the definitions so that SetView can apply them later. The null-conditional
            // call lets this run before any view is attached.
            _colDefinitions = colDefinitions;
            _outputListView?.ConfigureColumns(_colDefinitions);
        }

        public void Add(params IOutputListItem[] items)
        {
            lock (Lock)
            {
                // All items are appended before one Refresh, so a batch of items costs a single
                // filter pass. An empty array still refreshes.
                foreach (var item in items) _listItems.Add(item);
            }

            Refresh();
        }

        public void Clear()
        {
            lock (Lock)
            {
                _listItems.Clear();
            }

            Refresh();
        }

        /// <summary>
        /// Hides the base class event. Because the class re-implements INotifyPropertyChanged,
        /// bindings subscribe to this event, which OnPropertyChanged raises.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
