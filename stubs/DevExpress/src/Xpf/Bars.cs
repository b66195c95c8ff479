// Stand-in for the DevExpress UI library (Xpf.Bars): tool bars that a BarManager holds and a
// BarContainerControl shows.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    /// <summary>Holds the bars of the content it wraps.</summary>
    public class BarManager : ContentControl
    {
        public ObservableCollection<Bar> Bars { get; } = new ObservableCollection<Bar>();
    }

    public class Bar : ToolBar
    {
        public string Caption { get; set; }

        public BarDockInfo DockInfo { get; set; }
    }

    public class BarDockInfo
    {
        /// <summary>Name of the BarContainerControl that shows the bar.</summary>
        public string ContainerName { get; set; }
    }

    public class BarCheckItem : ToggleButton
    {
    }

    /// <summary>Shows, once loaded, the bars of the enclosing BarManager whose DockInfo names this control.</summary>
    public class BarContainerControl : ContentControl
    {
        public BarContainerControl()
        {
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Content != null)
                return;
            DependencyObject parent = this;
            while (parent != null && !(parent is BarManager))
                parent = VisualTreeHelper.GetParent(parent) ?? LogicalTreeHelper.GetParent(parent);
            if (!(parent is BarManager manager))
                return;
            var tray = new ToolBarTray();
            foreach (var bar in manager.Bars.Where(b => b.DockInfo?.ContainerName == Name))
                tray.ToolBars.Add(bar);
            Content = tray;
        }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }
}
