// Stands in for the Silverlight runtime: the element tree, routed events, Loaded and layout.
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum TextWrapping { NoWrap, Wrap }




    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }

        public Thickness(double left, double top, double right, double bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public static bool operator ==(Thickness t1, Thickness t2)
        {
            return t1.Left == t2.Left && t1.Top == t2.Top && t1.Right == t2.Right && t1.Bottom == t2.Bottom;
        }

        public static bool operator !=(Thickness t1, Thickness t2)
        {
            return !(t1 == t2);
        }

        public override bool Equals(object obj)
        {
            return obj is Thickness && this == (Thickness)obj;
        }

        public override int GetHashCode()
        {
            return Left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();
        }

        public override string ToString()
        {
            return Left == Top && Top == Right && Right == Bottom ? Left.ToString() : Left + "," + Top + "," + Right + "," + Bottom;
        }
    }

    public struct FontWeight
    {
        internal int Weight;

        public static bool operator ==(FontWeight left, FontWeight right)
        {
            return left.Weight == right.Weight;
        }

        public static bool operator !=(FontWeight left, FontWeight right)
        {
            return left.Weight != right.Weight;
        }

        public override string ToString()
        {
            foreach (var p in typeof(FontWeights).GetProperties())
                if (((FontWeight)p.GetValue(null)).Weight == Weight)
                    return p.Name;
            return Weight.ToString();
        }
    }

    public static class FontWeights
    {
        /// <summary>
        /// Only Normal and Bold are defined here, so FontWeight.ToString prints any other weight as
        /// its number. Silverlight also names Thin, Light, SemiBold, ExtraBold, Black and others.
        /// </summary>
        public static FontWeight Normal { get { return new FontWeight { Weight = 400 }; } }
        public static FontWeight Bold { get { return new FontWeight { Weight = 700 }; } }
    }


    public class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public PropertyPath(object parameter)
        {
            Path = parameter is DependencyProperty ? ((DependencyProperty)parameter).Name : Convert.ToString(parameter);
        }

        public string Path { get; private set; }
    }

    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));

        public Visibility Visibility { get { return (Visibility)GetValue(VisibilityProperty); } set { SetValue(VisibilityProperty, value); } }
        public double Opacity { get { return (double)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }

        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;
        public event MouseWheelEventHandler MouseWheel;

        /// <summary>
        /// No geometry is kept, so a layout pass has nothing to measure; elements that joined the
        /// shown tree get their Loaded here.
        /// </summary>
        public void UpdateLayout()
        {
            Plugin.RaiseLoaded();
        }

        internal UIElement VisualParent { get { return this is FrameworkElement ? ((FrameworkElement)this).Parent as UIElement : null; } }

        // Routed events bubble from the element to its ancestors; handlers are skipped once Handled.
        internal void RaiseKeyDown(KeyEventArgs e)
        {
            for (UIElement el = this; el != null && !e.Handled; el = el.VisualParent)
                if (el.KeyDown != null)
                    el.KeyDown(el, e);
        }

        internal void RaiseKeyUp(KeyEventArgs e)
        {
            for (UIElement el = this; el != null && !e.Handled; el = el.VisualParent)
                if (el.KeyUp != null)
                    el.KeyUp(el, e);
        }

        internal void RaiseGotFocus(RoutedEventArgs e)
        {
            for (UIElement el = this; el != null; el = el.VisualParent)
                if (el.GotFocus != null)
                    el.GotFocus(el, e);
        }

        internal void RaiseLostFocus(RoutedEventArgs e)
        {
            for (UIElement el = this; el != null; el = el.VisualParent)
                if (el.LostFocus != null)
                    el.LostFocus(el, e);
        }

        internal void RaiseMouseWheel(MouseWheelEventArgs e)
        {
            for (UIElement el = this; el != null && !e.Handled; el = el.VisualParent)
                if (el.MouseWheel != null)
                    el.MouseWheel(el, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(""));
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), new PropertyMetadata(new Thickness()));

        static FrameworkElement()
        {
            DataContextProperty.Inherits = true;
        }

        private EventHandler _layoutUpdated;
        internal Dictionary<string, object> NameScope;
        internal bool IsLoaded;

        public FrameworkElement()
        {
            Resources = new ResourceDictionary();
        }

        public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
        public object DataContext { get { return GetValue(DataContextProperty); } set { SetValue(DataContextProperty, value); } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double Height { get { return (double)GetValue(HeightProperty); } set { SetValue(HeightProperty, value); } }
        public Thickness Margin { get { return (Thickness)GetValue(MarginProperty); } set { SetValue(MarginProperty, value); } }
        public ResourceDictionary Resources { get; set; }
        public DependencyObject Parent { get; private set; }

        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Raised after every layout pass, for every element that listens, as Silverlight does.
        /// </summary>
        public event EventHandler LayoutUpdated
        {
            add
            {
                if (_layoutUpdated == null)
                    Plugin.LayoutListeners.Add(this);
                _layoutUpdated += value;
            }
            remove
            {
                _layoutUpdated -= value;
                if (_layoutUpdated == null)
                    Plugin.LayoutListeners.Remove(this);
            }
        }

        internal void RaiseLayoutUpdated()
        {
            if (_layoutUpdated != null)
                _layoutUpdated(this, EventArgs.Empty);
        }

        internal void RaiseLoaded()
        {
            IsLoaded = true;
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs { OriginalSource = this });
        }

        /// <summary>
        /// Looks the name up in the namescope of the XAML the element came from, or of the nearest
        /// ancestor that has one.
        /// </summary>
        public object FindName(string name)
        {
            for (DependencyObject el = this; el != null; el = el is FrameworkElement ? ((FrameworkElement)el).Parent : null)
            {
                FrameworkElement fe = el as FrameworkElement;
                if (fe != null && fe.NameScope != null)
                {
                    object found;
                    return fe.NameScope.TryGetValue(name ?? "", out found) ? found : null;
                }
            }
            return null;
        }

        public BindingExpression SetBinding(DependencyProperty dp, Binding binding)
        {
            BindingExpression old;
            if (Bindings.TryGetValue(dp, out old))
                old.Detach();
            BindingExpression expression = new BindingExpression(this, dp, binding);
            Bindings[dp] = expression;
            expression.Refresh();
            return expression;
        }

        public BindingExpression GetBindingExpression(DependencyProperty dp)
        {
            BindingExpression expression;
            return Bindings.TryGetValue(dp, out expression) ? expression : null;
        }

        internal override DependencyObject InheritanceParent { get { return Parent; } }

        /// <summary>
        /// Links a child into the tree; its bindings on the data context are read again from its new
        /// place.
        /// </summary>
        internal void AddLogicalChild(object child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null)
            {
                fe.Parent = this;
                fe.RefreshContextBindings();
            }
        }

        internal void RemoveLogicalChild(object child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null && fe.Parent == this)
            {
                fe.Parent = null;
                fe.RefreshContextBindings();
            }
        }

        /// <summary>
        /// The children in the tree; the shown ones are those a user sees (a tab control shows only
        /// its selected tab's content).
        /// </summary>
        internal virtual IEnumerable<FrameworkElement> LogicalChildren { get { yield break; } }

        internal virtual IEnumerable<FrameworkElement> ShownChildren { get { return LogicalChildren; } }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == DataContextProperty)
                RefreshContextBindings();
        }

        internal void RefreshContextBindings()
        {
            foreach (BindingExpression expression in new List<BindingExpression>(Bindings.Values))
                if (expression.UsesDataContext)
                    expression.Refresh();
            foreach (FrameworkElement child in LogicalChildren)
                if (!child.HasLocalValue(DataContextProperty))
                    child.RefreshContextBindings();
        }
    }
}
