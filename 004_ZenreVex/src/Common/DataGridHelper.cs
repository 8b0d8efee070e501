/*
 * Lets a WPF DataGrid take its columns and sort state from bound attached properties.
 * BindableColumns copies an ObservableCollection of columns into the grid and then keeps mirroring
 * later changes to that collection. AllowCustomSort hooks the grid's Sorting event, so a column
 * carrying a CustomSorter is sorted by that comparer on the ListCollectionView. SortingColumnId
 * marks the column with a matching ColumnId as sorted descending, and reapplies this after each
 * ItemsSource change and on Loaded. SubscribedOnItemsChanged records whether the ItemsSource watch
 * is live, and ToSortInUIThread decides whether a SortDescription is added or only the header
 * arrow is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenreVex.Common
{
	/// <summary>
	/// Specific helper class that allows DataGridColumns to be defined in ViewModel
	/// </summary>
	public class DataGridHelper
	{
		public static readonly DependencyProperty BindableColumnsProperty = DependencyProperty.RegisterAttached("BindableColumns",
			typeof(ObservableCollection<DataGridColumn>),
			typeof(DataGridHelper),
			new UIPropertyMetadata(new ObservableCollection<DataGridColumn>(), HandleBindableColumnsChanged));

		/// <summary>
		/// Read from the clicked column in DataGridSortingHandle; the sorter must implement
		/// ICustomSorter so that its SortDirection can be set there.
		/// </summary>
		public static readonly DependencyProperty CustomSorterProperty = DependencyProperty.RegisterAttached("CustomSorter", typeof(ICustomSorter), typeof(DataGridHelper));

		public static readonly DependencyProperty AllowCustomSortProperty = DependencyProperty.RegisterAttached("AllowCustomSort", typeof(bool), typeof(DataGridHelper),
			new UIPropertyMetadata(false, UIDataGridSorting));

		public static readonly DependencyProperty ColumnIdProperty = DependencyProperty.RegisterAttached("ColumnId", typeof(string), typeof(DataGridHelper),
			new PropertyMetadata(null));

		public static readonly DependencyProperty SortingColumnIdProperty = DependencyProperty.RegisterAttached("SortingColumnId", typeof(string), typeof(DataGridHelper),
			new FrameworkPropertyMetadata(null, OnSortingColumnIdChangeCallback));

		public static readonly DependencyProperty SubscribedOnItemsChangedProperty = DependencyProperty.RegisterAttached("SubscribedOnItemsChanged", typeof(bool), typeof(DataGridHelper),
			new PropertyMetadata(false));

		public static readonly DependencyProperty ToSortInUIThreadProperty = DependencyProperty.RegisterAttached("ToSortInUIThread", typeof(bool), typeof(DataGridHelper),
			new PropertyMetadata(true));

		/// <summary>
		/// Runs whenever BindableColumns is assigned: the grid's columns are replaced by the new
		/// collection's contents, then a handler keeps the grid in step with later edits to that
		/// collection. Assigning null leaves the grid with no columns.
		/// </summary>
		private static void HandleBindableColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DataGrid dataGrid = d as DataGrid;
			ObservableCollection<DataGridColumn> bindableColumns = e.NewValue as ObservableCollection<DataGridColumn>;

			dataGrid.Columns.Clear();
			if (bindableColumns == null)
			{
				return;
			}

			foreach (DataGridColumn column in bindableColumns)
			{
				dataGrid.Columns.Add(column);
			}

			// This handler lets the tracking collection know 
			// if the DataGrid's columns list has changed
			bindableColumns.CollectionChanged += (sender, e2) =>
			{
				NotifyCollectionChangedEventArgs collectionChangedEventArgs = e2;

				// Reset carries no item lists, so the grid is rebuilt from the whole collection.
				if (collectionChangedEventArgs.Action == NotifyCollectionChangedAction.Reset)
				{
					dataGrid.Columns.Clear();
					foreach (DataGridColumn column in bindableColumns)
					{
						dataGrid.Columns.Add(column);
					}

					return;
				}

				if (collectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add)
				{
					foreach (DataGridColumn column in collectionChangedEventArgs.NewItems)
					{
						dataGrid.Columns.Add(column);
					}

					return;
				}

				if (collectionChangedEventArgs.Action == NotifyCollectionChangedAction.Move)
				{
					// A Move shifts one column from its old index to its new one, matching the
					// positions in the source collection.
					dataGrid.Columns.Move(collectionChangedEventArgs.OldStartingIndex, collectionChangedEventArgs.NewStartingIndex);

					return;
				}

				if (collectionChangedEventArgs.Action == NotifyCollectionChangedAction.Remove)
				{
					foreach (DataGridColumn column in collectionChangedEventArgs.OldItems)
					{
						dataGrid.Columns.Remove(column);
					}

					return;
				}

				if (collectionChangedEventArgs.Action == NotifyCollectionChangedAction.Replace)
				{
					// Only the first replaced item is applied, at the index the collection reports
					// for it.
					dataGrid.Columns[collectionChangedEventArgs.NewStartingIndex] = collectionChangedEventArgs.NewItems[0] as DataGridColumn;
				}
			};
		}

		#region BindableColumns

		public static void SetBindableColumns(DependencyObject element, ObservableCollection<DataGridColumn> value)
		{
			element.SetValue(BindableColumnsProperty, value);
		}

		public static ObservableCollection<DataGridColumn> GetBindableColumns(DependencyObject element)
		{
			return (ObservableCollection<DataGridColumn>)element.GetValue(BindableColumnsProperty);
		}

		#endregion

		#region CustomSorter

		public static ICustomSorter GetCustomSorter(DataGridColumn gridColumn)
		{
			return (ICustomSorter)gridColumn.GetValue(CustomSorterProperty);
		}

		public static void SetCustomSorter(DataGridColumn gridColumn, ICustomSorter value)
		{
			gridColumn.SetValue(CustomSorterProperty, value);
		}

		#endregion

		#region AllowCustomSort

		public static bool GetAllowCustomSort(DataGrid grid)
		{
			return (bool)grid.GetValue(AllowCustomSortProperty);
		}

		public static void SetAllowCustomSort(DataGrid grid, bool value)
		{
			grid.SetValue(AllowCustomSortProperty, value);
		}

		/// <summary>
		/// Attaches the shared Sorting handler when AllowCustomSort goes from false to true and
		/// detaches it when it goes back to false; the callback runs only on a real change, so
		/// these are the only two cases.
		/// </summary>
		private static void UIDataGridSorting(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			DataGrid dataGrid = dependencyObject as DataGrid;

			if (dataGrid == null)
			{
				return;
			}

			bool oldValue = (bool)dependencyPropertyChangedEventArgs.OldValue;
			bool newValue = (bool)dependencyPropertyChangedEventArgs.NewValue;
			if (!oldValue && newValue)
			{
				dataGrid.Sorting += DataGridSortingHandle;
			}
			else
			{
				dataGrid.Sorting -= DataGridSortingHandle;
			}
		}

		/// <summary>
		/// Replaces the default sort only for a column that has a CustomSorter; a column without
		/// one falls through to the grid's normal sorting because Handled stays false.
		/// </summary>
		private static void DataGridSortingHandle(object sender, DataGridSortingEventArgs e)
		{
			DataGrid dataGrid = sender as DataGrid;

			if (dataGrid == null || !GetAllowCustomSort(dataGrid))
			{
				return;
			}

			ListCollectionView view = dataGrid.ItemsSource as ListCollectionView;

			if (view == null)
			{
				// CustomSort exists only on ListCollectionView, so any other ItemsSource is
				// rejected as soon as a sort starts while custom sorting is on.
				throw new Exception(@"The DataGrid's ItemsSource property must be of type, ListCollectionView");
			}

			ICustomSorter customSorter = GetCustomSorter(e.Column);

			if (customSorter == null)
			{
				return;
			}

			e.Handled = true;

			// Toggles the direction: a column showing Ascending becomes Descending, and one
			// showing Descending or nothing yet becomes Ascending, so the first click sorts
			// ascending.
			ListSortDirection newDir = (ListSortDirection?)e.Column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
			// The sorter gets the same direction as the header arrow so its comparisons match what
			// is shown; assigning CustomSort then re-sorts the view.
			e.Column.SortDirection = customSorter.SortDirection = newDir;

			view.CustomSort = customSorter;
		}

		#endregion

		#region ColumnId

		public static string GetColumnId(DependencyObject obj)
		{
			return (string)obj.GetValue(ColumnIdProperty);
		}

		public static void SetColumnId(DependencyObject obj, string value)
		{
			obj.SetValue(ColumnIdProperty, value);
		}

		#endregion

		#region SortingColumnId

		public static string GetSortingColumnId(DependencyObject obj)
		{
			return (string)obj.GetValue(SortingColumnIdProperty);
		}

		public static void SetSortingColumnId(DependencyObject obj, string value)
		{
			obj.SetValue(SortingColumnIdProperty, value);
		}

		#endregion

		#region SubscribedOnItemsChanged

		public static bool GetSubscribedOnItemsChanged(DependencyObject obj)
		{
			return (bool)obj.GetValue(SubscribedOnItemsChangedProperty);
		}

		public static void SetSubscribedOnItemsChanged(DependencyObject obj, bool value)
		{
			obj.SetValue(SubscribedOnItemsChangedProperty, value);
		}

		#endregion

		#region ToSortInUIThread

		public static bool GetToSortInUIThread(DependencyObject obj)
		{
			return (bool)obj.GetValue(ToSortInUIThreadProperty);
		}

		public static void SetToSortInUIThread(DependencyObject obj, bool value)
		{
			obj.SetValue(ToSortInUIThreadProperty, value);
		}

		#endregion

		/// <summary>
		/// On the first SortingColumnId change for a grid, starts watching ItemsSource and hooks
		/// Loaded and Unloaded; each minus-then-plus pair keeps a handler attached once. A changed
		/// id is applied straight away.
		/// </summary>
		private static void OnSortingColumnIdChangeCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			DataGrid dataGrid = (DataGrid)obj;

			if (GetSubscribedOnItemsChanged(dataGrid) == false)
			{
				DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid))?.AddValueChanged(dataGrid, ItemsSourceHandler);
				SetSubscribedOnItemsChanged(dataGrid, true);
				dataGrid.Unloaded -= DataGridUnloadedHandler;
				dataGrid.Unloaded += DataGridUnloadedHandler;
				dataGrid.Loaded -= DataGridLoadedHandler;
				dataGrid.Loaded += DataGridLoadedHandler;
			}

			if (args.OldValue != args.NewValue)
			{
				ApplySorting(dataGrid, (string)args.NewValue);
			}
		}

		/// <summary>
		/// Drops the ItemsSource watch while the grid is out of the tree, and clears the flag so
		/// that Loaded knows to restore it.
		/// </summary>
		private static void DataGridUnloadedHandler(object sender, RoutedEventArgs e)
		{
			DataGrid dataGrid = (DataGrid)sender;

			if (GetSubscribedOnItemsChanged(dataGrid))
			{
				DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid))?.RemoveValueChanged(dataGrid, ItemsSourceHandler);
				SetSubscribedOnItemsChanged(dataGrid, false);
			}
		}

		/// <summary>
		/// Restores the ItemsSource watch that Unloaded removed, but only if it is currently off.
		/// </summary>
		private static void DataGridLoadedHandler(object sender, RoutedEventArgs e)
		{
			DataGrid dataGrid = (DataGrid)sender;

			if (GetSubscribedOnItemsChanged(dataGrid) == false)
			{
				DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid))?.AddValueChanged(dataGrid, ItemsSourceHandler);
				SetSubscribedOnItemsChanged(dataGrid, true);
				// An ItemsSource set while the grid was unloaded is sorted now.
				ItemsSourceHandler(dataGrid, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Reapplies the stored sort column whenever ItemsSource changes; nothing happens while
		/// SortingColumnId is null.
		/// </summary>
		private static void ItemsSourceHandler(object sender, EventArgs e)
		{
			DataGrid dataGrid = (DataGrid)sender;

			if (GetSortingColumnId(dataGrid) != null)
			{
				ApplySorting(dataGrid, GetSortingColumnId(dataGrid));
			}
		}

		/// <summary>
		/// Clears every sort description and header arrow, then marks each column whose ColumnId
		/// equals columnId as Descending. With ToSortInUIThread false, only the arrow is set and no
		/// SortDescription is added.
		/// </summary>
		private static void ApplySorting(DataGrid grid, string columnId)
		{
			grid.Items.SortDescriptions.Clear();

			foreach (DataGridColumn column in grid.Columns)
			{
				column.SortDirection = null;

				if (GetColumnId(column) != columnId)
				{
					continue;
				}

				if (GetToSortInUIThread(grid))
				{
					// Each matching column adds its own description, so two columns sharing an id
					// sort by both paths in column order.
					grid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, ListSortDirection.Descending));
				}
				column.SortDirection = ListSortDirection.Descending;
			}
		}
	}
}
