// Stands in for the Silverlight runtime: the sdk DataGrid, with columns generated from the items'
// public properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace System.Windows.Controls
{
    public class DataGridRow : Control
    {
        internal readonly List<FrameworkElement> Cells = new List<FrameworkElement>();
        public DataGridRow()
        {
            IsTabStop = false;
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { return Cells; } }
    }

    public abstract class DataGridColumn : DependencyObject
    {
        internal DataGrid Owner;

        public object Header { get; set; }

        public FrameworkElement GetCellContent(DataGridRow dataGridRow)
        {
            int index = Owner == null ? -1 : Owner.Columns.IndexOf(this);
            return index >= 0 && index < dataGridRow.Cells.Count ? dataGridRow.Cells[index] : null;
        }

        internal abstract FrameworkElement GenerateElement();
    }

    public abstract class DataGridBoundColumn : DataGridColumn
    {
        public Binding Binding { get; set; }
    }

    public class DataGridTextColumn : DataGridBoundColumn
    {
        internal override FrameworkElement GenerateElement()
        {
            // A cell is always this TextBlock, and no TextBox is ever made for editing, unlike
            // Silverlight, which swaps one in while a cell is edited.
            TextBlock cell = new TextBlock();
            if (Binding != null)
                cell.SetBinding(TextBlock.TextProperty, Binding);
            return cell;
        }
    }

    public class DataGridBeginningEditEventArgs : CancelEventArgs
    {
        public DataGridBeginningEditEventArgs(DataGridColumn column, DataGridRow row)
        {
            Column = column;
            Row = row;
        }

        public DataGridColumn Column { get; private set; }
        public DataGridRow Row { get; private set; }
    }

    public class DataGridCellEditEndedEventArgs : EventArgs
    {
        public DataGridCellEditEndedEventArgs(DataGridColumn column, DataGridRow row)
        {
            Column = column;
            Row = row;
        }

        public DataGridColumn Column { get; private set; }
        public DataGridRow Row { get; private set; }
    }

    /// <summary>
    /// One row per item of ItemsSource, one cell per column; with AutoGenerateColumns a text column
    /// is added for each public property of the items.
    /// </summary>
    public class DataGrid : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(DataGrid), new PropertyMetadata(null));

        internal readonly List<DataGridRow> Rows = new List<DataGridRow>();
        private readonly List<DataGridColumn> _generated = new List<DataGridColumn>();

        public DataGrid()
        {
            AutoGenerateColumns = true;
            Columns = new ObservableCollection<DataGridColumn>();
            Columns.CollectionChanged += (sender, e) =>
            {
                foreach (DataGridColumn column in Columns)
                    column.Owner = this;
                Generate();
            };
        }

        public bool AutoGenerateColumns { get; set; }
        public ObservableCollection<DataGridColumn> Columns { get; private set; }
        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnPropertyChanged(dp, oldValue, newValue);
            // Rows are rebuilt only when a new ItemsSource is set. Items added to or removed from
            // a collection that is already set are not seen, unlike Silverlight, which follows
            // sources that implement INotifyCollectionChanged.
            if (dp == ItemsSourceProperty)
            {
                foreach (DataGridColumn column in _generated)
                    Columns.Remove(column);
                _generated.Clear();
                object first = newValue == null ? null : ((IEnumerable)newValue).Cast<object>().FirstOrDefault();
                if (AutoGenerateColumns && first != null)
                {
                    foreach (PropertyInfo property in first.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        // Every public property gets a text column here, a bool property too,
                        // where Silverlight generates a check box column.
                        DataGridTextColumn column = new DataGridTextColumn { Header = property.Name, Binding = new Binding(property.Name) };
                        _generated.Add(column);
                        Columns.Add(column);
                    }
                }
                Generate();
            }
        }

        private void Generate()
        {
            foreach (DataGridRow row in Rows)
                RemoveLogicalChild(row);
            Rows.Clear();
            if (ItemsSource == null)
                return;
            foreach (object item in ItemsSource)
            {
                DataGridRow row = new DataGridRow();
                foreach (DataGridColumn column in Columns)
                {
                    FrameworkElement cell = column.GenerateElement();
                    row.Cells.Add(cell);
                    row.AddLogicalChild(cell);
                }
                row.DataContext = item;
                Rows.Add(row);
                AddLogicalChild(row);
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { return Rows; } }
    }
}
