// Stand-in for the DevExpress UI library (Xpf.Grid): a data grid whose table view adds and deletes
// rows, and a tree list view that reports changes of its nodes.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data.TreeList;
using DevExpress.Mvvm.Xpf;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode
    {
        None,
        Row
    }

    /// <summary>Shows ItemsSource in its View and keeps SelectedItems and the view's selection in step.</summary>
    public class GridControl : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource),
            typeof(IEnumerable), typeof(GridControl), new PropertyMetadata(null, (d, e) => ((GridControl)d).Apply()));

        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(nameof(SelectedItems),
            typeof(IList), typeof(GridControl), new PropertyMetadata(null, (d, e) => ((GridControl)d).OnSelectedItemsChanged(e)));

        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(nameof(SelectionMode),
            typeof(MultiSelectMode), typeof(GridControl), new PropertyMetadata(MultiSelectMode.None, (d, e) => ((GridControl)d).Apply()));

        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(nameof(View),
            typeof(TableView), typeof(GridControl), new PropertyMetadata(null, (d, e) => ((GridControl)d).Apply()));

        private bool syncing;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public MultiSelectMode SelectionMode
        {
            get => (MultiSelectMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public TableView View
        {
            get => (TableView)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        private void Apply()
        {
            var view = View;
            Content = view;
            if (view == null)
                return;
            view.Grid = this;
            view.DataGrid.SelectionMode = SelectionMode == MultiSelectMode.Row
                ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;
            view.DataGrid.ItemsSource = ItemsSource;
            SelectInView();
        }

        private void OnSelectedItemsChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is INotifyCollectionChanged oldList)
                oldList.CollectionChanged -= OnSelectedItemsCollectionChanged;
            if (e.NewValue is INotifyCollectionChanged newList)
                newList.CollectionChanged += OnSelectedItemsCollectionChanged;
            SelectInView();
        }

        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => SelectInView();

        private void SelectInView()
        {
            var grid = View?.DataGrid;
            if (syncing || grid == null || SelectedItems == null)
                return;
            syncing = true;
            try
            {
                if (grid.SelectionMode == DataGridSelectionMode.Single)
                    grid.SelectedItem = SelectedItems.Count > 0 ? SelectedItems[0] : null;
                else
                {
                    grid.SelectedItems.Clear();
                    foreach (var item in SelectedItems)
                        grid.SelectedItems.Add(item);
                }
            }
            finally
            {
                syncing = false;
            }
        }

        internal void OnViewSelectionChanged()
        {
            var list = SelectedItems;
            if (syncing || list == null)
                return;
            syncing = true;
            try
            {
                list.Clear();
                foreach (var item in View.DataGrid.SelectedItems)
                    list.Add(item);
            }
            finally
            {
                syncing = false;
            }
        }
    }

    /// <summary>The rows of a GridControl; a row handle is the row's index in the shown order.</summary>
    public class TableView : ContentControl
    {
        public static readonly DependencyProperty AddingNewRowCommandProperty = DependencyProperty.Register(
            nameof(AddingNewRowCommand), typeof(ICommand), typeof(TableView), new PropertyMetadata(null));

        internal readonly DataGrid DataGrid = new DataGrid { AutoGenerateColumns = true, CanUserAddRows = false };
        internal GridControl Grid;

        public TableView()
        {
            Content = DataGrid;
            DataGrid.SelectionChanged += (s, e) => Grid?.OnViewSelectionChanged();
        }

        /// <summary>Runs with a NewRowArgs whose Item it then appends to the grid's items.</summary>
        public ICommand AddingNewRowCommand
        {
            get => (ICommand)GetValue(AddingNewRowCommandProperty);
            set => SetValue(AddingNewRowCommandProperty, value);
        }

        public int FocusedRowHandle
        {
            get => DataGrid.SelectedIndex;
            set => DataGrid.SelectedIndex = value;
        }

        public void AddNewRow()
        {
            var args = new NewRowArgs();
            var command = AddingNewRowCommand;
            if (command != null && command.CanExecute(args))
                command.Execute(args);
            if (args.Item != null && Grid?.ItemsSource is IList items)
                items.Add(args.Item);
        }

        public void DeleteRow(int rowHandle)
        {
            if (rowHandle >= 0 && rowHandle < DataGrid.Items.Count && Grid?.ItemsSource is IList items)
                items.Remove(DataGrid.Items[rowHandle]);
        }
    }

    public class TreeListNode
    {
        private object content;
        private bool isExpanded;

        internal TreeListView View;

        public TreeListNode(object content)
        {
            this.content = content;
            Nodes.CollectionChanged += (s, e) => View?.OnNodesChanged(e);
        }

        public ObservableCollection<TreeListNode> Nodes { get; } = new ObservableCollection<TreeListNode>();

        public object Content
        {
            get => content;
            set
            {
                content = value;
                View?.RaiseNodeChanged(this, NodeChangeType.Content);
            }
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded == value)
                    return;
                isExpanded = value;
                View?.RaiseNodeChanged(this, NodeChangeType.Expand);
            }
        }
    }

    /// <summary>A tree of nodes that raises NodeChanged when a node is added, removed, expanded or gets other content.</summary>
    public class TreeListView : Control
    {
        public TreeListView()
        {
            Nodes.CollectionChanged += (s, e) => OnNodesChanged(e);
        }

        public ObservableCollection<TreeListNode> Nodes { get; } = new ObservableCollection<TreeListNode>();

        public event EventHandler<TreeListNodeChangedEventArgs> NodeChanged;

        public TreeListNode GetNodeByContent(object content) => Find(Nodes, content);

        private static TreeListNode Find(Collection<TreeListNode> nodes, object content)
        {
            foreach (var node in nodes)
            {
                var found = Equals(node.Content, content) ? node : Find(node.Nodes, content);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal void OnNodesChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (TreeListNode node in e.OldItems)
                {
                    RaiseNodeChanged(node, NodeChangeType.Remove);
                    node.View = null;
                }
            if (e.NewItems != null)
                foreach (TreeListNode node in e.NewItems)
                {
                    node.View = this;
                    RaiseNodeChanged(node, NodeChangeType.Add);
                }
        }

        internal void RaiseNodeChanged(TreeListNode node, NodeChangeType changeType)
        {
            NodeChanged?.Invoke(this, new TreeListNodeChangedEventArgs(node, changeType));
        }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListNodeChangedEventArgs : EventArgs
    {
        public TreeListNodeChangedEventArgs(TreeListNode node, NodeChangeType changeType)
        {
            Node = node;
            ChangeType = changeType;
        }

        public TreeListNode Node { get; }

        public NodeChangeType ChangeType { get; }
    }
}

namespace DevExpress.Data.TreeList
{
    public enum NodeChangeType
    {
        Add,
        Remove,
        Expand,
        Content,
        CheckBox,
        Image,
        ExpandButton,
        IsCheckBoxEnabled
    }
}

namespace DevExpress.Xpf.Grid.DragDrop
{
    /// <summary>Passed when rows of a tree list start to be dragged.</summary>
    public class TreeListStartDragEventArgs : EventArgs
    {
        public TreeListStartDragEventArgs(GridControl dataControl, object manager)
        {
            DataControl = dataControl;
            Manager = manager;
        }

        public GridControl DataControl { get; }

        public object Manager { get; }
    }
}
