// Stand-in for the DevExpress UI library (Data): column and selection types shared by the grids.
using System;
using System.ComponentModel;

namespace DevExpress.Data
{
    /// <summary>
    /// Declares the column and sort enums and the selection-change arguments. ListHelper turns a
    /// data source into a list of rows: a DataSet with a matching table name gives that table's
    /// DefaultView, any other enumerable is copied into a new list, and a single object becomes a
    /// one-item array. It finds row members from ITypedList, then from the first row when the item
    /// type is object or an interface, and otherwise from the item type.
    /// </summary>
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public enum ColumnSortOrder { None, Ascending, Descending }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow)
        {
            Action = action;
            ControllerRow = controllerRow;
        }

        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.Data
{
    using System.Collections;
    using System.Linq;

    /// <summary>Reads rows and their members from the data sources the controls are given.</summary>
    internal static class ListHelper
    {
        /// <summary>The rows of <paramref name="dataSource"/> (a list, list source, data set or data view) as a list.</summary>
        public static IList GetList(object dataSource, string dataMember)
        {
            if (dataSource is IListSource listSource)
            {
                if (listSource is System.Data.DataSet set && !string.IsNullOrEmpty(dataMember) && set.Tables.Contains(dataMember))
                    return set.Tables[dataMember].DefaultView;
                dataSource = listSource.GetList();
            }
            if (dataSource is IList list)
                return list;
            if (dataSource is IEnumerable enumerable)
                return enumerable.Cast<object>().ToList();
            return dataSource == null ? null : new[] { dataSource };
        }

        /// <summary>The members of the rows of <paramref name="list"/>.</summary>
        public static PropertyDescriptorCollection GetItemProperties(IList list)
        {
            if (list is ITypedList typed)
                return typed.GetItemProperties(null);
            var itemType = list.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
                .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
            if (list.Count > 0 && list[0] != null && (itemType == null || itemType == typeof(object) || itemType.IsInterface))
                return TypeDescriptor.GetProperties(list[0]);
            if (itemType == null && list.GetType().IsArray)
                itemType = list.GetType().GetElementType();
            return itemType == null ? new PropertyDescriptorCollection(null) : TypeDescriptor.GetProperties(itemType);
        }

        public static Type GetItemType(IList list)
        {
            var itemType = list.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
                .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
            return itemType ?? (list.Count > 0 ? list[0]?.GetType() : null) ?? typeof(object);
        }
    }
}
