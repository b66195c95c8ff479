/*
 * View model for the notification item grid. It keeps the edited items in an observable collection
 * whose contents are copied into the current notification model on every change, and its selection
 * decides what the property grid shows. SetModel loads a model's items and only then attaches the
 * model; ClearControl writes deep copies back and detaches it. The context-menu commands only
 * raise AddRowEvent or DeleteRowEvent and leave the grid operation to whichever view subscribes.
 */
using NotificationPolicy_Contracts.Cloneable;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;
using NotificationPolicy_Contracts.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Xpf;
using Solnolia.Common.Contracts.Resources;

namespace NotificationPolicy_Impl.ViewModels
{
	public class VMMain : ViewModelBase, IVMMain
	{
		/// <summary>
		/// Null from ClearControl until the end of SetModel; while it is null, collection changes
		/// are neither copied nor used to set the selection.
		/// </summary>
		private IUiNotificationModel _model;

		private ObservableCollection<IUiNotificationItem> _items;

		public ObservableCollection<IUiNotificationItem> Items
		{
			get => _items;
			set
			{
				_items = value; 
				OnPropertyChanged();
			}
		}

		public ObservableCollection<IUiNotificationItem> SelectedItems
		{
			get;
			set;
		}

		public event AddRowEventHandler AddRowEvent;
		public event DeleteRowEventHandler DeleteRowEvent;

		/// <summary>
		/// Declared with new, so OnPropertyChanged raises this event and not the one inherited from
		/// ViewModelBase.
		/// </summary>
		public new event PropertyChangedEventHandler PropertyChanged;

		private IUiNotificationItemFactory ItemFactory { get; set; }

		private Action<IUiNotificationItem[], IEnumerable<string>, Action<string, string>> SendNotfiyItemToPropertyGrid { get; set; }

		/// <summary>
		/// False for the whole of SetModel; the model is marked modified only while it is true.
		/// </summary>
		bool isReady;

		private const string NewItemPrefix = "NewNotification";

		public VMMain(IUiNotificationItemFactory itemFactory, Action<IUiNotificationItem[], IEnumerable<string>, Action<string, string>> sendNotfiyItemToPropertyGrid)
		{
			this.ItemFactory = itemFactory;
			this.SendNotfiyItemToPropertyGrid = sendNotfiyItemToPropertyGrid;
			this.Items = new ObservableCollection<IUiNotificationItem>();
			this.Items.CollectionChanged += Items_CollectionChanged;
			this.SelectedItems = new ObservableCollection<IUiNotificationItem>();
			this.SelectedItems.CollectionChanged += SelectedItemsChanged;

		}

		/// <summary>
		/// Replaces the model's item list with a fresh copy of the grid's items after each change,
		/// then moves the selection to the affected row.
		/// </summary>
		private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (this._model != null)
			{
				var copy = new List<IUiNotificationItem>();
				copy.AddRange((ObservableCollection<IUiNotificationItem>)sender);
				this._model.Items = copy;
				if (this.isReady)
				{
					this._model.SetModifiedTrue();
				}

				// A Reset, as raised by Clear, has neither new nor old items, so the selection
				// stays empty.
				this.SelectedItems.Clear();
				if (copy.Count > 0)
				{
					if (e.NewItems != null)
					{
						this.SelectedItems.Add(copy[copy.Count - 1]);
					}

					if (e.OldItems != null)
					{
						// Removing the third of three items leaves Count 2 with OldStartingIndex
						// 2, so index 1, the new last item, is selected; removing the first item
						// selects the one that moved into index 0.
						int selectedIndex = copy.Count <= e.OldStartingIndex ? copy.Count - 1 : e.OldStartingIndex;
						this.SelectedItems.Add(copy[selectedIndex]);
					}
				}
			}
		}

		[Command]
		public void AddingNewRow(NewRowArgs args)
		{
			args.Item = GenerateNewItem();
		}

		[Command]
		public void ContextMenuAdd(ItemClickEventArgs args)
		{
			//Is Null when an event is not registered
			this.AddRowEvent?.Invoke();
		}

		[Command]
		public void ContextMenuDelete(ItemClickEventArgs args)
		{
			//Is Null when an event is not registered
			this.DeleteRowEvent?.Invoke();
		}

		public void ClearControl()
		{
			if (this._model != null)
			{
				// The model receives deep copies in place of the observable collection SetModel
				// gave it, so clearing Items below does not empty the model.
				this._model.Items = this.Items.Select(item => item.CreateDeepCopy()).ToArray();
			}
			this._model = null;
			this.Items.Clear();
			this.SelectedItems.Clear();
		}


		public void SetModel(IUiNotificationModel model)
		{
			this.isReady = false;
			this.ClearControl();
			if (model != null)
			{
				// _model is still null here, so each Add fires Items_CollectionChanged without
				// syncing or changing the selection.
				foreach(var item in model.Items)
				{
					_items.Add(item);
				}
				this._model = model;
				// The model holds the observable collection itself until the first change, when
				// Items_CollectionChanged replaces it with a copied list.
				this._model.Items = _items;
			}
			this.isReady = true;
		}

		public void LoadItemsToPropertyGrid()
		{
			if (this.SelectedItems.Count > 0)
			{
				// Sends the selected items, the distinct module names and the model's
				// VariableChanged callback, which is null when no model is set.
				this.SendNotfiyItemToPropertyGrid(this.SelectedItems.ToArray(), this.GetAllModules(), this._model?.VariableChanged);
			}
		}

		private IUiNotificationItem GenerateNewItem()
		{
			var guid = Guid.NewGuid();
			// The default name counts existing rows: with two items the new one is named
			// NewNotification3. Without a model, the user level, project item and callback are
			// null.
			return this.ItemFactory.Create(guid, ResXML.RESOURCE_NULL_NONE, VMMain.NewItemPrefix + (this.Items.Count + 1), default(NotificationType), ResXML.RESOURCE_NULL_NONE, "", ResXML.RESOURCE_NULL_NONE, "", null, false, 0u, this._model?.ProjectItem.GetGuestIJetLevel(), new List<IUiNotificationItemTrigger>(), false, this._model?.ProjectItem, this._model?.Callback);
		}

		private void SelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			if (this._model != null)
			{
				this.LoadItemsToPropertyGrid();
			}
		}

		private IEnumerable<string> GetAllModules()
		{
			var modules = new List<string>();
			foreach (var item in this.Items)
			{
				// Keeps first-seen order and skips null or empty module names; duplicates are
				// compared as exact, case-sensitive strings.
				if (item.Module != null && item.Module.Any() && !modules.Contains(item.Module))
				{
					modules.Add(item.Module);
				}
			}
			return modules;
		}

		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// ReSharper disable once UseNullPropagation
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
