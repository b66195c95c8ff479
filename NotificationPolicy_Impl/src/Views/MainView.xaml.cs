/*
 * Code-behind that binds the main view to its view model and turns the view model's add and delete
 * requests into operations on the NotificationView grid.
 */
using NotificationPolicy_Contracts.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace NotificationPolicy_Impl.Views
{
	public partial class MainView
	{
		public MainView(IVMMain viewModelMain)
		{
			this.InitializeComponent();
			this.DataContext = viewModelMain;
		}

		/// <summary>
		/// Handlers are attached on Loaded and detached on Unloaded, so each load cycle adds them
		/// once. Nothing is registered if the DataContext is not an IVMMain.
		/// </summary>
		private void MainView_OnLoaded(object sender, RoutedEventArgs e)
		{
			//Register Events
			if (!(this.DataContext is IVMMain main)) { return; }

			main.AddRowEvent += AddRow;
			main.DeleteRowEvent += DeleteRow;
		}

		private void AddRow()
		{
			this.NotificationView.AddNewRow();
		}

		private void DeleteRow()
		{
			// Deletes the row that has focus in the grid, not the view model's selected items.
			this.NotificationView.DeleteRow(this.NotificationView.FocusedRowHandle);
		}

		private void MainView_OnUnloaded(object sender, RoutedEventArgs e)
		{
			//UnRegister Events
			if (!(this.DataContext is IVMMain main)) { return; }

			main.AddRowEvent -= AddRow;
			main.DeleteRowEvent -= DeleteRow;
		}
	}
}
