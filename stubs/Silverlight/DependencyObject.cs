// Stands in for the Silverlight runtime: dependency properties and their values.
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback) { }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }

        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// A registered property. The same name may be registered more than once for one owner: each
    /// registration is a property of its own.
    /// </summary>
    public class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            Metadata = metadata ?? new PropertyMetadata(null);
        }

        internal string Name { get; private set; }
        internal Type PropertyType { get; private set; }
        internal Type OwnerType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }
        internal bool Inherits { get; set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, defaultMetadata);
        }

        public override string ToString()
        {
            return OwnerType.Name + "." + Name;
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();
        internal readonly Dictionary<DependencyProperty, BindingExpression> Bindings = new Dictionary<DependencyProperty, BindingExpression>();

        public Dispatcher Dispatcher { get { return Deployment.Current.Dispatcher; } }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            if (_values.TryGetValue(dp, out value))
                return value;
            if (dp.Inherits)
            {
                DependencyObject parent = InheritanceParent;
                if (parent != null)
                    return parent.GetValue(dp);
            }
            // A null default stays null, for a value type too, as in Silverlight: a getter that
            // unboxes it throws.
            return dp.Metadata.DefaultValue;
        }

        internal bool HasLocalValue(DependencyProperty dp)
        {
            return _values.ContainsKey(dp);
        }

        /// <summary>
        /// Stores the value; the property's callback and the object's own reaction run only when
        /// the value read back changes.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            // The value is stored without being checked against the property's type. A OneWay
            // binding on the property stays in place and overwrites the value at its next refresh.
            // Silverlight throws for a value of the wrong type and drops a OneWay binding once a
            // local value is set.
            _values[dp] = value;
            if (!Equals(oldValue, value))
                Changed(dp, oldValue, value);
        }

        private void Changed(DependencyProperty dp, object oldValue, object value)
        {
            OnPropertyChanged(dp, oldValue, value);
            if (dp.Metadata.PropertyChangedCallback != null)
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, oldValue, value));
            BindingExpression binding;
            if (Bindings.TryGetValue(dp, out binding))
                binding.TargetChanged();
        }

        internal virtual DependencyObject InheritanceParent { get { return null; } }

        internal virtual void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue) { }
    }
}
