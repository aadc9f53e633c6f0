// Stands in for the Silverlight runtime: data bindings over INotifyPropertyChanged sources.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Controls;

namespace System.Windows.Data
{
    public enum BindingMode { OneWay = 1, OneTime = 2, TwoWay = 3 }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public Binding()
        {
            Mode = BindingMode.OneWay;
            Path = new PropertyPath("");
        }

        public Binding(string path) : this()
        {
            Path = new PropertyPath(path ?? "");
        }

        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public CultureInfo ConverterCulture { get; set; }
        public object Source { get; set; }
        public string ElementName { get; set; }
    }

    /// <summary>
    /// Carries the source value (through Convert) to the target property, again whenever the source
    /// raises PropertyChanged or the data context changes; TwoWay writes the target value back
    /// through ConvertBack, for TextBox.Text when the box loses focus.
    /// </summary>
    public class BindingExpression
    {
        private readonly FrameworkElement _target;
        private readonly DependencyProperty _property;
        private INotifyPropertyChanged _listening;
        private bool _updatingTarget;
        private bool _updatingSource;

        internal BindingExpression(FrameworkElement target, DependencyProperty property, Binding binding)
        {
            _target = target;
            _property = property;
            ParentBinding = binding;
            if (property == TextBox.TextProperty && target is TextBox)
                ((TextBox)target).LostFocus += (sender, e) => { if (ParentBinding.Mode == BindingMode.TwoWay) UpdateSource(); };
        }

        public Binding ParentBinding { get; private set; }

        internal bool UsesDataContext { get { return ParentBinding.Source == null && string.IsNullOrEmpty(ParentBinding.ElementName); } }

        private object Source
        {
            get
            {
                if (ParentBinding.Source != null)
                    return ParentBinding.Source;
                if (!string.IsNullOrEmpty(ParentBinding.ElementName))
                    return _target.FindName(ParentBinding.ElementName);
                if (_property == FrameworkElement.DataContextProperty)
                    return _target.Parent == null ? null : _target.Parent.GetValue(FrameworkElement.DataContextProperty);
                return _target.DataContext;
            }
        }

        private string PathText { get { return ParentBinding.Path == null ? "" : ParentBinding.Path.Path ?? ""; } }

        // The object that holds the last step of the path, and that step's property.
        private object Resolve(out PropertyInfo property)
        {
            property = null;
            object item = Source;
            string[] steps = PathText.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < steps.Length && item != null; i++)
            {
                property = item.GetType().GetProperty(steps[i]);
                if (property == null)
                    return null;
                if (i == steps.Length - 1)
                    break;
                item = property.GetValue(item, null);
            }
            return item;
        }

        internal void Refresh()
        {
            PropertyInfo property;
            object holder = Resolve(out property);
            // Every mode listens to the source here, so a OneTime binding follows the source's
            // later PropertyChanged notices as a OneWay binding does, unlike Silverlight, where a
            // OneTime binding does not follow them.
            Listen(holder as INotifyPropertyChanged);
            // A path that does not resolve (no data context yet) gives the property's default, as
            // Silverlight does, without calling the converter.
            bool resolved = holder != null && (property != null || PathText.Length == 0);
            object value = !resolved ? null : property == null ? holder : property.GetValue(holder, null);
            if (!resolved)
                value = null;
            else if (ParentBinding.Converter != null)
                value = ParentBinding.Converter.Convert(value, _property.PropertyType, ParentBinding.ConverterParameter, ParentBinding.ConverterCulture ?? CultureInfo.CurrentCulture);
            else if (value != null && _property.PropertyType == typeof(string))
                value = value.ToString();
            if (value == null)
                value = _property.Metadata.DefaultValue;
            _updatingTarget = true;
            try
            {
                _target.SetValue(_property, value);
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private void Listen(INotifyPropertyChanged source)
        {
            if (_listening == source)
                return;
            if (_listening != null)
                _listening.PropertyChanged -= Source_PropertyChanged;
            _listening = source;
            if (_listening != null)
                _listening.PropertyChanged += Source_PropertyChanged;
        }

        // The source's own notice of a value this binding just wrote is not read back.
        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_updatingSource)
                return;
            // Only the object that holds the last step is listened to, and only that step's name
            // is matched. So for a path such as Customer.Name, putting a new Customer on the
            // source is not seen here, while Silverlight watches every step of the path.
            string[] steps = PathText.Split('.');
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == steps[steps.Length - 1])
                Refresh();
        }

        internal void TargetChanged()
        {
            if (_updatingTarget || ParentBinding.Mode != BindingMode.TwoWay)
                return;
            if (_property == TextBox.TextProperty && _target is TextBox)
                return;
            UpdateSource();
        }

        public void UpdateSource()
        {
            PropertyInfo property;
            object holder = Resolve(out property);
            if (holder == null || property == null || !property.CanWrite)
                return;
            object value = _target.GetValue(_property);
            if (ParentBinding.Converter != null)
                value = ParentBinding.Converter.ConvertBack(value, property.PropertyType, ParentBinding.ConverterParameter, ParentBinding.ConverterCulture ?? CultureInfo.CurrentCulture);
            // As in Silverlight, a value the source cannot take leaves the source as it was.
            try
            {
                if (value != null && !property.PropertyType.IsInstanceOfType(value))
                {
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    value = System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
                }
                _updatingSource = true;
                property.SetValue(holder, value, null);
            }
            catch (FormatException) { }
            catch (InvalidCastException) { }
            catch (OverflowException) { }
            catch (TargetInvocationException) { }
            finally
            {
                _updatingSource = false;
            }
        }

        internal void Detach()
        {
            Listen(null);
        }
    }
}
