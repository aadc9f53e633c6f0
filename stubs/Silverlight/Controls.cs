// Stands in for the Silverlight runtime: controls, panels and the text elements.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Markup
{
    /// <summary>
    /// Names the property that XAML content goes to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace System.Windows
{
}

namespace System.Windows.Documents
{
    /// <summary>
    /// These are plain properties with no inheritance, so an unset FontSize reads 0 and an unset
    /// Foreground reads null. A Silverlight Run takes its font and brush from the enclosing
    /// TextBlock when it has none of its own.
    /// </summary>
    public abstract class Inline : DependencyObject
    {
        public Brush Foreground { get; set; }
        public FontFamily FontFamily { get; set; }
        public double FontSize { get; set; }
        public FontWeight FontWeight { get; set; }
    }

    [ContentProperty("Text")]
    public sealed class Run : Inline
    {
        public string Text { get; set; }
    }

    public sealed class LineBreak : Inline
    {
    }

    public sealed class InlineCollection : Collection<Inline>
    {
    }
}

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(System.Collections.IList removedItems, System.Collections.IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public System.Collections.IList AddedItems { get; private set; }

        public System.Collections.IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>
    /// Children of a panel: adding one makes the panel its parent.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement _owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            _owner.AddLogicalChild(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            _owner.RemoveLogicalChild(this[index]);
            base.SetItem(index, item);
            _owner.AddLogicalChild(item);
        }

        protected override void RemoveItem(int index)
        {
            _owner.RemoveLogicalChild(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
                _owner.RemoveLogicalChild(item);
            base.ClearItems();
        }
    }

    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Control), new PropertyMetadata(null));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Control), new PropertyMetadata(null));
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Control), new PropertyMetadata(null));
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Control), new PropertyMetadata(new Thickness()));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(Control), new PropertyMetadata(11.0));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(Control), new PropertyMetadata(null));
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(Control), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));
        public static readonly DependencyProperty IsTabStopProperty = DependencyProperty.Register("IsTabStop", typeof(bool), typeof(Control), new PropertyMetadata(true));

        /// <summary>
        /// The control that has the keyboard focus.
        /// </summary>
        internal static Control Focused;

        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public Brush BorderBrush { get { return (Brush)GetValue(BorderBrushProperty); } set { SetValue(BorderBrushProperty, value); } }
        public Thickness BorderThickness { get { return (Thickness)GetValue(BorderThicknessProperty); } set { SetValue(BorderThicknessProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        public bool IsTabStop { get { return (bool)GetValue(IsTabStopProperty); } set { SetValue(IsTabStopProperty, value); } }

        internal bool CanFocus { get { return IsEnabled && IsTabStop && Plugin.IsVisible(this); } }

        /// <summary>
        /// Moves the focus here: the control that had it gets LostFocus, then this one GotFocus.
        /// False when the control is disabled, not a tab stop, or not shown.
        /// </summary>
        public bool Focus()
        {
            if (!CanFocus)
                return false;
            if (Focused == this)
                return true;
            // LostFocus and GotFocus run synchronously here, before Focus returns. Silverlight
            // raises these events asynchronously.
            Control old = Focused;
            Focused = this;
            if (old != null)
            {
                RoutedEventArgs lost = new RoutedEventArgs { OriginalSource = old };
                old.OnLostFocus(lost);
                old.RaiseLostFocus(lost);
            }
            if (Focused == this)
            {
                RoutedEventArgs got = new RoutedEventArgs { OriginalSource = this };
                OnGotFocus(got);
                RaiseGotFocus(got);
                ShowFocus();
            }
            return true;
        }

        /// <summary>
        /// What taking the focus shows (a text box shows its caret).
        /// </summary>
        internal virtual void ShowFocus() { }

        protected virtual void OnGotFocus(RoutedEventArgs e) { }

        protected virtual void OnLostFocus(RoutedEventArgs e) { }

        protected virtual void OnKeyDown(KeyEventArgs e) { }

        protected virtual void OnKeyUp(KeyEventArgs e) { }

        internal void KeyDownCore(KeyEventArgs e)
        {
            OnKeyDown(e);
            RaiseKeyDown(e);
        }

        internal void KeyUpCore(KeyEventArgs e)
        {
            OnKeyUp(e);
            RaiseKeyUp(e);
        }

        /// <summary>
        /// What a key does when nothing handled it (a text box edits its text).
        /// </summary>
        internal virtual void DefaultKey(KeyEventArgs e) { }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null));

        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnPropertyChanged(dp, oldValue, newValue);
            if (dp == ContentProperty)
            {
                RemoveLogicalChild(oldValue);
                AddLogicalChild(newValue);
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get
            {
                if (Content is FrameworkElement)
                    yield return (FrameworkElement)Content;
            }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), new PropertyMetadata(null));

        public UserControl()
        {
            IsTabStop = false;
        }

        public UIElement Content { get { return (UIElement)GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnPropertyChanged(dp, oldValue, newValue);
            if (dp == ContentProperty)
            {
                RemoveLogicalChild(oldValue);
                AddLogicalChild(newValue);
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get
            {
                if (Content is FrameworkElement)
                    yield return (FrameworkElement)Content;
            }
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Panel), new PropertyMetadata(null));

        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { return Children.OfType<FrameworkElement>(); } }
    }

    public class StackPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(StackPanel), new PropertyMetadata(Orientation.Vertical));

        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
    }

    /// <summary>
    /// Has no rows or columns, so a Grid here is a plain Panel. Silverlight's Grid has
    /// RowDefinitions and ColumnDefinitions and places its children by Grid.Row and Grid.Column.
    /// </summary>
    public class Grid : Panel
    {
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Border), new PropertyMetadata(null));
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Border), new PropertyMetadata(null));
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Border), new PropertyMetadata(null));
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Border), new PropertyMetadata(new Thickness()));

        public UIElement Child { get { return (UIElement)GetValue(ChildProperty); } set { SetValue(ChildProperty, value); } }
        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public Brush BorderBrush { get { return (Brush)GetValue(BorderBrushProperty); } set { SetValue(BorderBrushProperty, value); } }
        public Thickness BorderThickness { get { return (Thickness)GetValue(BorderThicknessProperty); } set { SetValue(BorderThicknessProperty, value); } }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnPropertyChanged(dp, oldValue, newValue);
            if (dp == ChildProperty)
            {
                RemoveLogicalChild(oldValue);
                AddLogicalChild(newValue);
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get
            {
                if (Child is FrameworkElement)
                    yield return (FrameworkElement)Child;
            }
        }
    }

    /// <summary>
    /// Text shown as runs; setting Text replaces the runs with one run of that text.
    /// </summary>
    [ContentProperty("Inlines")]
    public sealed class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextBlock), new PropertyMetadata(null));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(TextBlock), new PropertyMetadata(11.0));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(TextBlock), new PropertyMetadata(null));
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TextBlock), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBlock), new PropertyMetadata(TextWrapping.NoWrap));

        public TextBlock()
        {
            Inlines = new InlineCollection();
        }

        public InlineCollection Inlines { get; private set; }

        /// <summary>
        /// The runs' text, a line break read as a new line.
        /// </summary>
        public string Text
        {
            get { return string.Concat(Inlines.Select(i => i is Run ? ((Run)i).Text : i is LineBreak ? "\n" : "")); }
            set
            {
                SetRun(value);
                SetValue(TextProperty, value);
            }
        }

        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnPropertyChanged(dp, oldValue, newValue);
            if (dp == TextProperty)
                SetRun((string)newValue);
        }

        private void SetRun(string text)
        {
            Inlines.Clear();
            if (!string.IsNullOrEmpty(text))
                Inlines.Add(new Run { Text = text });
        }
    }

    public class ToolTip : ContentControl
    {
        /// <summary>
        /// Nothing in this stub raises Opened, because no tooltip is ever shown. Silverlight raises
        /// it when the tooltip opens.
        /// </summary>
        public event RoutedEventHandler Opened;
    }

    public static class ToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty = DependencyProperty.RegisterAttached("ToolTip", typeof(object), typeof(ToolTipService), new PropertyMetadata(null));

        public static object GetToolTip(DependencyObject element)
        {
            return element.GetValue(ToolTipProperty);
        }

        public static void SetToolTip(DependencyObject element, object value)
        {
            element.SetValue(ToolTipProperty, value);
        }
    }

    /// <summary>
    /// Nothing is drawn: the extent is the content's text lines at a line height of 16.
    /// </summary>
    public class ScrollViewer : ContentControl
    {
        public ScrollViewer()
        {
            IsTabStop = false;
        }

        public double VerticalOffset { get; private set; }

        /// <summary>
        /// Taken from Height, with 0 when Height is unset (NaN). Silverlight measures the viewport
        /// during layout.
        /// </summary>
        public double ViewportHeight { get { return double.IsNaN(Height) ? 0 : Height; } }

        /// <summary>
        /// For example, a TextBox holding "a\nb\nc" has two line breaks and so gives 16 * 3 = 48.
        /// With Height 30, ScrollableHeight is then 48 - 30 = 18. Silverlight measures the real
        /// content instead.
        /// </summary>
        public double ExtentHeight
        {
            get
            {
                string text = Content is TextBox ? ((TextBox)Content).Text : Content is TextBlock ? ((TextBlock)Content).Text : Content as string;
                return text == null ? 0 : 16 * (text.Count(c => c == '\n') + 1);
            }
        }

        public double ScrollableHeight { get { return Math.Max(0, ExtentHeight - ViewportHeight); } }

        public void ScrollToVerticalOffset(double offset)
        {
            // The offset is clamped to 0..ScrollableHeight and applied at once: asking for 100
            // with ScrollableHeight 18 gives 18, and asking for -5 gives 0. Silverlight updates
            // VerticalOffset only after its next layout pass.
            VerticalOffset = Math.Max(0, Math.Min(offset, ScrollableHeight));
        }
    }
}
