// Stand-in for the Windows Phone platform: builds element trees from the views' XAML and binds them.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        internal const string X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// Fills target, or a new object of the element's type, from the element's attributes and
        /// children. Event handlers are methods of root, the object whose code-behind the XAML is.
        /// </summary>
        internal static object Load(XElement element, object target, object root, FrameworkElement parent)
        {
            target = target ?? Activator.CreateInstance(TypeOf(element, root));
            if (target is DataTemplate template)
            {
                template.Content = element.Elements().Single();
                template.Owner = root;
                return template;
            }
            if (target is FrameworkElement framework)
            {
                framework.Parent = parent;
                framework.Name = (string)element.Attribute(XName.Get("Name", X));
            }
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.NamespaceName != X))
            {
                Set(target, attribute.Name.LocalName, attribute.Value, root);
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    var content = Load(child, null, root, target as FrameworkElement);
                    if (target is Panel panel)
                    {
                        panel.Children.Add((FrameworkElement)content);
                    }
                    else
                    {
                        target.GetType().GetProperty("Content").SetValue(target, content);
                    }
                    continue;
                }
                // A property element: resources by x:Key, list items, or the property's one value.
                var property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                foreach (var item in child.Elements())
                {
                    var value = Load(item, null, root, target as FrameworkElement);
                    switch (property.GetValue(target))
                    {
                        case IDictionary dictionary:
                            dictionary[(string)item.Attribute(XName.Get("Key", X))] = value;
                            break;
                        case IList list:
                            list.Add(value);
                            break;
                        default:
                            property.SetValue(target, value);
                            break;
                    }
                }
            }
            return target;
        }

        private static Type TypeOf(XElement element, object root)
        {
            var ns = element.Name.NamespaceName;
            if (!ns.StartsWith("clr-namespace:"))
            {
                return typeof(Application).Assembly.GetTypes().Single(t => t.IsPublic && t.Name == element.Name.LocalName);
            }
            var fullName = ns.Substring(14).Split(';')[0] + "." + element.Name.LocalName;
            return root.GetType().Assembly.GetType(fullName) ?? typeof(Application).Assembly.GetType(fullName, true);
        }

        private static void Set(object target, string name, string text, object root)
        {
            var type = target.GetType();
            var handler = type.GetEvent(name);
            if (handler != null)
            {
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, text));
                return;
            }
            var property = type.GetProperty(name);
            // Attribute text becomes a value only through StaticResource, Binding, an enum or
            // Convert.ChangeType, so a value that Silverlight converts from text, such as a brush
            // named Red, is not read here.
            var value = text.StartsWith("{") ? Extension(text)
                : property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, text)
                : Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture);
            if (value is Binding binding)
            {
                ((FrameworkElement)target).SetBinding(property, binding);
            }
            else
            {
                property.SetValue(target, value);
            }
        }

        /// <summary>
        /// Reads {StaticResource Key} from the application's resources, or {Binding Path, Name=Value, ...}.
        /// </summary>
        private static object Extension(string text)
        {
            var parts = Regex.Matches(text.Substring(1, text.Length - 2), @"(?:[^,{]|\{[^}]*\})+").Select(m => m.Value.Trim()).ToList();
            var head = parts[0].Split(' ', 2);
            parts[0] = head.Length > 1 ? head[1].Trim() : null;
            if (head[0] == "StaticResource")
            {
                return Application.Current.Resources[parts[0]];
            }
            var binding = new Binding();
            foreach (var part in parts.Where(p => p != null))
            {
                var pair = part.Split('=', 2);
                if (pair.Length == 1)
                {
                    binding.Path = part;
                    continue;
                }
                var value = pair[1].Trim();
                typeof(Binding).GetProperty(pair[0].Trim()).SetValue(binding, value.StartsWith("{") ? Extension(value)
                    : pair[0].Trim() == "Mode" ? Enum.Parse<BindingMode>(value) : value);
            }
            return binding;
        }
    }

    /// <summary>
    /// One binding of one element's property; it follows its source's PropertyChanged.
    /// </summary>
    internal class BindingExpression
    {
        private readonly FrameworkElement target;
        private readonly Binding binding;
        private object source;

        internal BindingExpression(FrameworkElement target, PropertyInfo property, Binding binding)
        {
            this.target = target;
            this.binding = binding;
            Property = property;
        }

        internal PropertyInfo Property { get; }

        internal void Update()
        {
            // DataContext itself is bound against the parent's.
            var current = binding.Source ?? (Property.Name == "DataContext" ? target.Parent?.DataContext : target.DataContext);
            if (current != source)
            {
                if (source is INotifyPropertyChanged old)
                {
                    old.PropertyChanged -= SourceChanged;
                }
                source = current;
                if (source is INotifyPropertyChanged observed)
                {
                    observed.PropertyChanged += SourceChanged;
                }
            }
            // Path is read as one property name, while Silverlight's binding paths may also run
            // through several properties, as in A.B.
            var sourceProperty = binding.Path == null ? null : source?.GetType().GetProperty(binding.Path);
            object value;
            if (binding.Path != null && sourceProperty == null)
            {
                // No source to read: the property's default, and no converter call.
                value = Property.PropertyType.IsValueType ? Activator.CreateInstance(Property.PropertyType) : null;
            }
            else
            {
                value = sourceProperty == null ? source : sourceProperty.GetValue(source);
                value = binding.Converter != null ? binding.Converter.Convert(value, Property.PropertyType, null, CultureInfo.CurrentCulture)
                    : Property.PropertyType == typeof(string) ? value?.ToString() : value;
            }
            Property.SetValue(target, value);
        }

        internal void UpdateSource()
        {
            if (binding.Mode == BindingMode.TwoWay && source != null)
            {
                // The value goes back without a ConvertBack call, which Silverlight makes for a
                // two-way binding that has a converter.
                source.GetType().GetProperty(binding.Path).SetValue(source, Property.GetValue(target));
            }
        }

        private void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a matching name refreshes the binding, while Silverlight also refreshes on a
            // null or empty PropertyName, which means that all properties changed.
            if (e.PropertyName == binding.Path)
            {
                Update();
            }
        }
    }
}

namespace System.Windows.Data
{
    /// <summary>
    /// Silverlight also has OneTime; this stub has only these two modes.
    /// </summary>
    public enum BindingMode
    {
        OneWay,
        TwoWay
    }

    /// <summary>
    /// This Binding has only Path, Converter, Source and Mode, while Silverlight's also has
    /// ConverterParameter, ElementName and UpdateSourceTrigger, among others.
    /// </summary>
    public class Binding
    {
        public string Path { get; set; }

        public IValueConverter Converter { get; set; }

        public object Source { get; set; }

        public BindingMode Mode { get; set; }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
