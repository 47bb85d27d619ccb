// Stand-in for the Windows Phone platform: the elements and controls that the views use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    public class FrameworkElement
    {
        private static readonly object Unset = new object();
        private readonly List<BindingExpression> bindings = new List<BindingExpression>();
        private object dataContext = Unset;

        public string Name { get; set; }

        public FrameworkElement Parent { get; internal set; }

        public Visibility Visibility { get; set; }

        /// <summary>
        /// Inherited from the parent until set here; setting it updates the bindings below.
        /// </summary>
        public object DataContext
        {
            get { return dataContext != Unset ? dataContext : Parent?.DataContext; }
            set
            {
                if (dataContext == value)
                {
                    return;
                }
                dataContext = value;
                foreach (var element in Descendants())
                {
                    element.bindings.ForEach(b => b.Update());
                }
            }
        }

        public object FindName(string name)
        {
            return Descendants().FirstOrDefault(e => e.Name == name);
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren()
        {
            return Enumerable.Empty<FrameworkElement>();
        }

        /// <summary>
        /// The element and all below it; shownOnly leaves out what is collapsed.
        /// </summary>
        internal IEnumerable<FrameworkElement> Descendants(bool shownOnly = false)
        {
            return shownOnly && Visibility == Visibility.Collapsed ? Enumerable.Empty<FrameworkElement>()
                : new[] { this }.Concat(LogicalChildren().SelectMany(c => c.Descendants(shownOnly)));
        }

        /// <summary>
        /// The host's part: the element and, unless it is collapsed, all that it shows.
        /// </summary>
        public IEnumerable<FrameworkElement> Shown()
        {
            return Descendants(true);
        }

        internal void SetBinding(PropertyInfo property, Binding binding)
        {
            var expression = new BindingExpression(this, property, binding);
            bindings.Add(expression);
            expression.Update();
        }

        /// <summary>
        /// Writes a property's new value back through its two-way binding.
        /// </summary>
        protected void UpdateSource(string property)
        {
            bindings.Where(b => b.Property.Name == property).ToList().ForEach(b => b.UpdateSource());
        }
    }

    public class DataTemplate
    {
        internal XElement Content { get; set; }

        internal object Owner { get; set; }

        public FrameworkElement LoadContent()
        {
            return (FrameworkElement)XamlLoader.Load(Content, null, Owner, null);
        }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Foreground { get; set; }

        public Brush Background { get; set; }

        public Brush BorderBrush { get; set; }

        public event EventHandler<RoutedEventArgs> GotFocus;

        public event EventHandler<KeyEventArgs> KeyDown;

        /// <summary>
        /// This stub raises GotFocus on every call and always returns true, while Silverlight's
        /// Focus returns false when the control cannot take focus and does not raise GotFocus again
        /// for a control that already has it.
        /// </summary>
        public bool Focus()
        {
            GotFocus?.Invoke(this, new RoutedEventArgs());
            return true;
        }

        /// <summary>
        /// The host's part: raises KeyDown for a key pressed while the control has focus.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren()
        {
            return Content is FrameworkElement element ? new[] { element } : base.LogicalChildren();
        }
    }

    public class Button : ContentControl
    {
        public ICommand Command { get; set; }

        public event EventHandler<RoutedEventArgs> Click;

        /// <summary>
        /// The host's part: a tap raises Click, then runs the Command.
        /// </summary>
        public void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
            if (Command != null && Command.CanExecute(null))
            {
                Command.Execute(null);
            }
        }
    }

    public class TextBox : Control
    {
        private string text;

        public string Text
        {
            get { return text; }
            // This stub writes a two-way bound Text back to its source on every set, while
            // Silverlight's TextBox by default does so only when it loses focus.
            set
            {
                text = value;
                UpdateSource("Text");
            }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }

        public Brush Foreground { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();

        internal override IEnumerable<FrameworkElement> LogicalChildren()
        {
            return Children;
        }
    }

    public class StackPanel : Panel
    {
    }

    public class ListBox : Control
    {
        private object selectedItem;

        public IEnumerable ItemsSource { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        /// <summary>
        /// Each read builds a new list from ItemsSource, empty when ItemsSource is null, so adding
        /// to it changes nothing; in Silverlight, Items is one live collection.
        /// </summary>
        public IList<object> Items
        {
            get { return ItemsSource?.Cast<object>().ToList() ?? new List<object>(); }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem == value)
                {
                    return;
                }
                selectedItem = value;
                // The event carries only the added item, while Silverlight's
                // SelectionChangedEventArgs also lists the removed ones.
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(value == null ? new object[0] : new[] { value }));
            }
        }

        public int SelectedIndex
        {
            get { return Items.IndexOf(SelectedItem); }
            set { SelectedItem = value < 0 ? null : Items[value]; }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// A console shows every item, so there is nothing to scroll.
        /// </summary>
        public void ScrollIntoView(object item)
        {
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList addedItems)
        {
            AddedItems = addedItems;
        }

        public IList AddedItems { get; }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// Only Enter is defined here, so parsing any other key name throws, while Silverlight's Key
    /// has the full keyboard.
    /// </summary>
    public enum Key
    {
        Enter
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; }
    }
}

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B);

    public static class Colors
    {
        public static Color Black { get; } = new Color(255, 0, 0, 0);
        public static Color DarkGray { get; } = new Color(255, 169, 169, 169);
        public static Color Green { get; } = new Color(255, 0, 128, 0);
        public static Color Orange { get; } = new Color(255, 255, 165, 0);
        public static Color Red { get; } = new Color(255, 255, 0, 0);
        public static Color Transparent { get; } = new Color(0, 255, 255, 255);
        public static Color White { get; } = new Color(255, 255, 255, 255);
    }

    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public class ImageBrush : Brush
    {
        public BitmapImage ImageSource { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; }
    }
}
