// Stands in for the Silverlight runtime: buttons, check boxes and the item controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        protected virtual void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs { OriginalSource = this });
        }

        internal void PerformClick()
        {
            OnClick();
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));

        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        /// <summary>
        /// Only two states here: true gives false, and false or null gives true; Silverlight's
        /// ToggleButton turns null into false, and with IsThreeState cycles through null.
        /// </summary>
        protected override void OnClick()
        {
            IsChecked = IsChecked != true;
            base.OnClick();
        }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnPropertyChanged(dp, oldValue, newValue);
            if (dp == IsCheckedProperty)
            {
                // A change to null raises nothing here; Silverlight raises Indeterminate.
                RoutedEventHandler handler = (bool?)newValue == true ? Checked : (bool?)newValue == false ? Unchecked : null;
                if (handler != null)
                    handler(this, new RoutedEventArgs { OriginalSource = this });
            }
        }
    }

    /// <summary>
    /// An items control with one selected item; SelectedIndex may be set before the items arrive.
    /// </summary>
    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Selector), new PropertyMetadata(-1));

        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }

        /// <summary>
        /// Item changes leave SelectedIndex as it is, so a removal or insertion can shift the
        /// selection onto another item or past the end, where this gives null; Silverlight's
        /// Selector updates its selection when items change.
        /// </summary>
        public object SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null; }
            set { SelectedIndex = Items.IndexOf(value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnPropertyChanged(dp, oldValue, newValue);
            if (dp == SelectedIndexProperty)
            {
                int oldIndex = (int)oldValue;
                object removed = oldIndex >= 0 && oldIndex < Items.Count ? Items[oldIndex] : null;
                object added = SelectedItem;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs(removed == null ? new object[0] : new[] { removed }, added == null ? new object[0] : new[] { added }) { OriginalSource = this });
            }
        }
    }
}

namespace System.Windows.Controls
{
    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class CheckBox : ToggleButton
    {
    }

    public class ItemCollection : ObservableCollection<object>
    {
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public ItemsControl()
        {
            Items = new ItemCollection();
            Items.CollectionChanged += Items_CollectionChanged;
        }

        public ItemCollection Items { get; private set; }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (object item in e.OldItems)
                    RemoveLogicalChild(item);
            if (e.NewItems != null)
                foreach (object item in e.NewItems)
                    AddLogicalChild(item);
            OnItemsChanged(e);
        }

        protected virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e) { }

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { return Items.OfType<FrameworkElement>(); } }
    }

    public class ComboBoxItem : ContentControl
    {
    }

    /// <summary>
    /// Only the selected item is shown while the drop-down is closed.
    /// </summary>
    public class ComboBox : Selector
    {
        internal override IEnumerable<FrameworkElement> ShownChildren
        {
            get
            {
                if (SelectedItem is FrameworkElement)
                    yield return (FrameworkElement)SelectedItem;
            }
        }
    }

    public class TabItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(TabItem), new PropertyMetadata(null));

        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }

        public bool IsSelected
        {
            get { TabControl owner = Parent as TabControl; return owner != null && owner.SelectedItem == this; }
            // Setting false does nothing here, and the value comes from the owner's selection; in
            // Silverlight IsSelected is a dependency property of its own.
            set { TabControl owner = Parent as TabControl; if (owner != null && value) owner.SelectedItem = this; }
        }

        /// <summary>
        /// A tab's content is in the shown tree only while the tab is selected.
        /// </summary>
        internal override IEnumerable<FrameworkElement> ShownChildren { get { return IsSelected ? LogicalChildren : Enumerable.Empty<FrameworkElement>(); } }
    }

    /// <summary>
    /// The first tab is selected when tabs arrive and none is.
    /// </summary>
    public class TabControl : Selector
    {
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            if (SelectedIndex == -1 && Items.Count > 0)
                SelectedIndex = 0;
        }
    }
}
