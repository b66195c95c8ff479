/*
 * Code-behind of the output list control. It takes a list view model as its data context,
 * registers itself with that view model once loaded, forwards tooltip openings, and rebuilds the
 * grid columns from the definitions the view model passes in. Image definitions get a cell
 * template with a bound Image, and all others get a plain text binding.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using OutputWindow_Contracts.Models;
using OutputWindow_Contracts.ViewModels;
using OutputWindow_Contracts.Views;

namespace OutputWindow_Impl.Views
{
    /// <summary>
    ///     Interaction logic for OutputList.xaml
    /// </summary>
    public partial class OutputList : UserControl, IOutputListView
    {
        public OutputList()
        {
            InitializeComponent();
        }

        public OutputList(IOutputListViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// Runs on Loaded, so a DataContext assigned after construction, such as one inherited from
        /// a parent, is also picked up.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is IOutputListViewModel vm) vm.SetView(this);
        }

        private void ListViewItem_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (DataContext is IOutputListViewModel vm) vm.OnToolTipOpening(e);
        }

        public void ConfigureColumns(IList<IOutputListTextColumnDefinition> colDefinitions)
        {
            // Existing columns are removed first, so calling this again replaces the layout
            // instead of appending to it.
            GridViewOutputList.Columns.Clear();
            foreach (var colDefinition in colDefinitions)
            {
                // A NaN width from the definition leaves the column auto-sized.
                var col = new GridViewColumn
                    { Header = colDefinition.Caption, Width = colDefinition.Width };

                if (colDefinition is IOutputListImageColumnDefinition imageColDefinition)
                {
                    // The template is built in code because the bound property and the converter
                    // are known only at runtime. The converter turns the property value into the
                    // image source.
                    var imageFactory = new FrameworkElementFactory(typeof(Image));

                    imageFactory.SetBinding(Image.SourceProperty,
                        new Binding(imageColDefinition.PropertyName) { Converter = imageColDefinition.Converter });

                    var cellTemplate = new DataTemplate { VisualTree = imageFactory };

                    col.CellTemplate = cellTemplate;
                }
                else
                {
                    col.DisplayMemberBinding = new Binding(colDefinition.PropertyName);
                }

                GridViewOutputList.Columns.Add(col);
            }
        }
    }
}
