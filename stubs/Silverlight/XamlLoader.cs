// Stands in for the Silverlight runtime: the XAML loader behind Application.LoadComponent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Builds the objects of a XAML file onto the component: each object gets its attributes first,
    /// then its content, and is handed to its parent once complete (so a collection is full when it
    /// is assigned). x:Name goes to the root's namescope, event attributes hook the root's methods.
    /// </summary>
    internal static class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string Sdk = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk";
        private const string Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly Dictionary<string, Type> _platformTypes = typeof(XamlLoader).Assembly.GetTypes()
            .Where(t => t.IsPublic && t.Namespace != null && t.Namespace.StartsWith("System.Windows"))
            .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        private class Context
        {
            public object Root;
            public Assembly Assembly;
            public Dictionary<string, object> Scope = new Dictionary<string, object>();
            public List<object> Ancestors = new List<object>();
        }

        internal static void Load(object component, Stream stream, Assembly assembly)
        {
            XDocument document = XDocument.Load(stream);
            Context context = new Context { Root = component, Assembly = assembly };
            if (component is FrameworkElement)
                ((FrameworkElement)component).NameScope = context.Scope;
            Build(context, document.Root, component);
        }

        private static object Build(Context context, XElement element, object instance)
        {
            Type type = ResolveType(context, element.Name);
            object obj = instance ?? Activator.CreateInstance(type);
            context.Ancestors.Add(obj);
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                    continue;
                string ns = attribute.Name.NamespaceName;
                if (ns == Xaml)
                {
                    if (attribute.Name.LocalName == "Name")
                        SetName(context, obj, attribute.Value);
                    continue;
                }
                if (ns != "" && !IsKnownNamespace(ns))
                    continue;
                SetMember(context, element, obj, attribute.Name, attribute.Value);
            }
            foreach (XNode node in element.Nodes())
            {
                XText text = node as XText;
                if (text != null && text.Value.Trim().Length > 0)
                    AddContent(obj, string.Join(" ", text.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)), null);
                XElement child = node as XElement;
                if (child == null)
                    continue;
                if (child.Name.LocalName.Contains("."))
                    SetPropertyElement(context, obj, child);
                else
                    AddContent(obj, Build(context, child, null), Key(child));
            }
            context.Ancestors.RemoveAt(context.Ancestors.Count - 1);
            return obj;
        }

        private static string Key(XElement element)
        {
            XAttribute key = element.Attribute(XName.Get("Key", Xaml)) ?? element.Attribute(XName.Get("Name", Xaml));
            return key == null ? null : key.Value;
        }

        private static bool IsKnownNamespace(string ns)
        {
            return ns == Presentation || ns == Sdk || ns.StartsWith("clr-namespace:");
        }

        private static Type ResolveType(Context context, XName name)
        {
            string ns = name.NamespaceName;
            Type type = null;
            if (ns == Presentation || ns == Sdk)
                _platformTypes.TryGetValue(name.LocalName, out type);
            else if (ns.StartsWith("clr-namespace:"))
            {
                string[] parts = ns.Substring("clr-namespace:".Length).Split(';');
                Assembly assembly = context.Assembly;
                foreach (string part in parts.Skip(1))
                {
                    if (!part.StartsWith("assembly="))
                        continue;
                    string assemblyName = part.Substring("assembly=".Length);
                    assembly = assemblyName == "mscorlib" ? typeof(object).Assembly
                        : AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName) ?? Assembly.Load(assemblyName);
                }
                type = assembly.GetType(parts[0] + "." + name.LocalName);
            }
            if (type == null)
                throw new XamlParseException("Unknown type " + name.LocalName + " in " + ns + ".");
            return type;
        }

        private static void SetName(Context context, object obj, string name)
        {
            context.Scope[name] = obj;
            if (obj is FrameworkElement)
                ((FrameworkElement)obj).Name = name;
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                    return property;
            }
            return null;
        }

        private static DependencyProperty FindDependencyProperty(Type type, string name)
        {
            FieldInfo field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return field == null ? null : field.GetValue(null) as DependencyProperty;
        }

        private static void SetMember(Context context, XElement element, object obj, XName name, string value)
        {
            string member = name.LocalName;
            int dot = member.IndexOf('.');
            if (dot > 0)
            {
                string ns = name.NamespaceName == "" ? element.GetDefaultNamespace().NamespaceName : name.NamespaceName;
                Type owner = ResolveType(context, XName.Get(member.Substring(0, dot), ns));
                member = member.Substring(dot + 1);
                if (owner.IsInstanceOfType(obj) && FindProperty(obj.GetType(), member) != null)
                {
                    SetMember(context, element, obj, XName.Get(member), value);
                    return;
                }
                MethodInfo setter = owner.GetMethod("Set" + member, BindingFlags.Public | BindingFlags.Static);
                if (setter == null)
                    throw new XamlParseException("Unknown attached property " + owner.Name + "." + member + ".");
                setter.Invoke(null, new[] { obj, Value(context, obj, null, value, setter.GetParameters()[1].ParameterType) });
                return;
            }
            if (member == "Name" && obj is FrameworkElement)
            {
                SetName(context, obj, value);
                return;
            }
            EventInfo handlerEvent = obj.GetType().GetEvent(member);
            if (handlerEvent != null)
            {
                MethodInfo handler = null;
                for (Type t = context.Root.GetType(); t != null && handler == null; t = t.BaseType)
                    handler = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == value && m.GetParameters().Length == 2);
                if (handler == null)
                    throw new XamlParseException("No method " + value + " on " + context.Root.GetType().Name + " for " + member + ".");
                handlerEvent.AddEventHandler(obj, Delegate.CreateDelegate(handlerEvent.EventHandlerType, context.Root, handler));
                return;
            }
            PropertyInfo property = FindProperty(obj.GetType(), member);
            DependencyProperty dp = FindDependencyProperty(obj.GetType(), member);
            if (property == null && dp == null)
                throw new XamlParseException("Unknown member " + member + " on " + obj.GetType().Name + ".");
            Type propertyType = property != null ? property.PropertyType : dp.PropertyType;
            object converted = Value(context, obj, dp, value, propertyType);
            if (converted is Binding)
                return;
            if (property != null && property.CanWrite)
                property.SetValue(obj, converted);
            else
                ((DependencyObject)obj).SetValue(dp, converted);
        }

        /// <summary>
        /// An attribute's value: a markup extension ({Binding}, {StaticResource}, {x:Null}) or text
        /// converted to the property's type. A binding is set on the target here.
        /// </summary>
        private static object Value(Context context, object obj, DependencyProperty dp, string value, Type type)
        {
            string text = value.Trim();
            if (!text.StartsWith("{") || text.StartsWith("{}"))
                return Convert(text.StartsWith("{}") ? text.Substring(2) : value, type);
            List<string> parts = SplitExtension(text);
            string extension = parts[0];
            string argument = parts.Count > 1 ? parts[1] : "";
            // Only x:Null, StaticResource and Binding are recognised by this stub, and any other
            // extension falls through to the XamlParseException below. Silverlight's parser also
            // accepts extensions such as TemplateBinding and RelativeSource.
            switch (extension)
            {
                case "x:Null":
                    return null;
                case "StaticResource":
                    return Convert(FindResource(context, argument.Trim()), type);
                case "Binding":
                    Binding binding = new Binding();
                    foreach (string part in parts.Skip(1))
                    {
                        int equals = part.IndexOf('=');
                        string key = equals < 0 ? "Path" : part.Substring(0, equals).Trim();
                        string setting = equals < 0 ? part.Trim() : part.Substring(equals + 1).Trim();
                        // This stub knows these six binding settings and throws on any other.
                        // Silverlight's Binding extension also takes settings such as
                        // ValidatesOnExceptions or FallbackValue.
                        switch (key)
                        {
                            case "Path": binding.Path = new PropertyPath(setting); break;
                            case "Mode": binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), setting); break;
                            case "Converter": binding.Converter = (IValueConverter)Value(context, obj, null, setting, typeof(IValueConverter)); break;
                            case "ConverterParameter": binding.ConverterParameter = setting; break;
                            case "ElementName": binding.ElementName = setting; break;
                            case "Source": binding.Source = Value(context, obj, null, setting, typeof(object)); break;
                            default: throw new XamlParseException("Unknown binding setting " + key + ".");
                        }
                    }
                    FrameworkElement target = obj as FrameworkElement;
                    if (target == null || dp == null)
                        throw new XamlParseException("A binding needs a dependency property of an element.");
                    target.SetBinding(dp, binding);
                    return binding;
            }
            throw new XamlParseException("Unknown markup extension " + extension + ".");
        }

        // "{Binding Year, Mode=TwoWay, Converter={StaticResource c}}" gives "Binding", "Year",
        // "Mode=TwoWay", "Converter={StaticResource c}".
        private static List<string> SplitExtension(string text)
        {
            text = text.Substring(1, text.Length - 2).Trim();
            int space = text.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
            List<string> parts = new List<string> { space < 0 ? text : text.Substring(0, space) };
            string rest = space < 0 ? "" : text.Substring(space + 1);
            int depth = 0, start = 0;
            for (int i = 0; i <= rest.Length; i++)
            {
                if (i == rest.Length || (rest[i] == ',' && depth == 0))
                {
                    string part = rest.Substring(start, i - start).Trim();
                    if (part.Length > 0)
                        parts.Add(part);
                    start = i + 1;
                }
                else if (rest[i] == '{')
                    depth++;
                else if (rest[i] == '}')
                    depth--;
            }
            return parts;
        }

        private static object FindResource(Context context, string key)
        {
            for (int i = context.Ancestors.Count - 1; i >= 0; i--)
            {
                ResourceDictionary resources = context.Ancestors[i] is FrameworkElement ? ((FrameworkElement)context.Ancestors[i]).Resources
                    : context.Ancestors[i] is Application ? ((Application)context.Ancestors[i]).Resources : null;
                if (resources != null && resources.Contains(key))
                    return resources[key];
            }
            if (Application.Current != null && Application.Current.Resources.Contains(key))
                return Application.Current.Resources[key];
            throw new XamlParseException("No resource " + key + ".");
        }

        /// <summary>
        /// A property element: the single value is assigned when it fits the property; otherwise the
        /// values are added to the property's collection (made when the property has none yet).
        /// </summary>
        private static void SetPropertyElement(Context context, object obj, XElement element)
        {
            string[] parts = element.Name.LocalName.Split('.');
            Type owner = ResolveType(context, XName.Get(parts[0], element.Name.NamespaceName));
            string member = parts[1];
            List<object> values = new List<object>();
            List<string> keys = new List<string>();
            foreach (XNode node in element.Nodes())
            {
                if (node is XElement)
                {
                    values.Add(Build(context, (XElement)node, null));
                    keys.Add(Key((XElement)node));
                }
                else if (node is XText && ((XText)node).Value.Trim().Length > 0)
                {
                    values.Add(((XText)node).Value.Trim());
                    keys.Add(null);
                }
            }
            PropertyInfo property = owner.IsInstanceOfType(obj) ? FindProperty(obj.GetType(), member) : null;
            MethodInfo setter = property == null ? owner.GetMethod("Set" + member, BindingFlags.Public | BindingFlags.Static) : null;
            if (property == null && setter == null)
                throw new XamlParseException("Unknown member " + member + " on " + owner.Name + ".");
            Type type = property != null ? property.PropertyType : setter.GetParameters()[1].ParameterType;
            if (values.Count == 1 && (type.IsInstanceOfType(values[0]) || values[0] is string) && (property == null || property.CanWrite))
            {
                object value = Convert(values[0], type);
                if (property != null)
                    property.SetValue(obj, value);
                else
                    setter.Invoke(null, new[] { obj, value });
                return;
            }
            object collection = property != null ? property.GetValue(obj) : owner.GetMethod("Get" + member, BindingFlags.Public | BindingFlags.Static).Invoke(null, new[] { obj });
            bool made = collection == null;
            if (made)
                collection = Activator.CreateInstance(type);
            for (int i = 0; i < values.Count; i++)
                AddTo(collection, values[i], keys[i]);
            if (made)
            {
                if (property != null)
                    property.SetValue(obj, collection);
                else
                    setter.Invoke(null, new[] { obj, collection });
            }
        }

        private static void AddTo(object collection, object value, string key)
        {
            if (collection is ResourceDictionary)
                ((ResourceDictionary)collection).Add(key, value);
            else if (collection is InlineCollection && value is string)
                ((InlineCollection)collection).Add(new Run { Text = (string)value });
            else if (collection is IDictionary)
                ((IDictionary)collection).Add(key, value);
            else if (collection is IList)
                ((IList)collection).Add(value);
            else
            {
                MethodInfo add = collection.GetType().GetMethod("Add", new[] { value.GetType() });
                if (add == null)
                    throw new XamlParseException("Cannot add " + value.GetType().Name + " to " + collection.GetType().Name + ".");
                add.Invoke(collection, new[] { value });
            }
        }

        /// <summary>
        /// Content goes to the type's content property (added when that is a collection), or to the
        /// object itself when it is a collection.
        /// </summary>
        private static void AddContent(object obj, object content, string key)
        {
            ContentPropertyAttribute attribute = (ContentPropertyAttribute)Attribute.GetCustomAttribute(obj.GetType(), typeof(ContentPropertyAttribute), true);
            if (attribute == null)
            {
                if (obj is IList || obj is IDictionary || obj is ResourceDictionary)
                {
                    AddTo(obj, content, key);
                    return;
                }
                throw new XamlParseException(obj.GetType().Name + " takes no content.");
            }
            PropertyInfo property = FindProperty(obj.GetType(), attribute.Name);
            object current = property.GetValue(obj);
            if (property.CanWrite && (property.PropertyType.IsInstanceOfType(content) || (content is string && !(current is IList))))
                property.SetValue(obj, Convert(content, property.PropertyType));
            else
                AddTo(current, content, key);
        }

        internal static object Convert(object value, Type type)
        {
            string text = value as string;
            if (text == null || type.IsInstanceOfType(value))
                return value;
            type = Nullable.GetUnderlyingType(type) ?? type;
            CultureInfo invariant = CultureInfo.InvariantCulture;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(bool))
                return bool.Parse(text);
            if (type == typeof(char))
                return text.Length == 0 ? '\0' : text[0];
            if (type == typeof(double))
                return text == "Auto" ? double.NaN : double.Parse(text, invariant);
            if (type == typeof(Thickness))
            {
                double[] sides = text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, invariant)).ToArray();
                return sides.Length == 1 ? new Thickness(sides[0]) : sides.Length == 2 ? new Thickness(sides[0], sides[1], sides[0], sides[1]) : new Thickness(sides[0], sides[1], sides[2], sides[3]);
            }
            if (type == typeof(Brush) || type == typeof(SolidColorBrush))
                return new SolidColorBrush(Color.Parse(text));
            if (type == typeof(Color))
                return Color.Parse(text);
            if (type == typeof(FontWeight))
                return typeof(FontWeights).GetProperty(text).GetValue(null);
            if (type == typeof(FontFamily))
                return new FontFamily(text);
            if (type == typeof(PropertyPath))
                return new PropertyPath(text);
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(typeof(string)))
                return converter.ConvertFromInvariantString(text);
            throw new XamlParseException("Cannot convert \"" + text + "\" to " + type.Name + ".");
        }
    }
}

namespace System.Windows.Markup
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }
}
