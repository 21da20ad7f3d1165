// Stand-in for the Silverlight 5 runtime and SDK controls: only the members that ProductApp calls, doing their
// work in memory; LoadComponent reads a page's XAML, creates its named elements and wires their events.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    public class RoutedEventArgs : EventArgs { }

    public class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex) { this.ExceptionObject = ex; }
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText) => Show(messageText, "", MessageBoxButton.OK);

        /// <summary>
        /// Writes the caption and text to the host output. For OKCancel it reads one input line:
        /// only OK, after trimming, gives OK, and any other text or the end of input gives Cancel.
        /// Silverlight instead shows a modal dialog and waits for a button.
        /// </summary>
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button)
        {
            SilverlightHost.Out.WriteLine("[" + caption + "] " + messageText);
            if (button == MessageBoxButton.OK) return MessageBoxResult.OK;
            return SilverlightHost.In.ReadLine()?.Trim() == "OK" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    public class FrameworkElement
    {
        internal readonly OrderedDictionary<string, FrameworkElement> Names = new();

        public object FindName(string name) => this.Names.GetValueOrDefault(name);
    }

    public class Application
    {
        public FrameworkElement RootVisual { get; set; }
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseStartup() => this.Startup?.Invoke(this, new StartupEventArgs());
        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e) => this.UnhandledException?.Invoke(this, e);

        /// <summary>
        /// Only elements with an x:Name are created here. They are not placed in a visual tree, and
        /// only string-typed properties are set from attributes. Silverlight instead builds the
        /// whole element tree and converts attribute values to each property's type.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var name = resourceLocator.OriginalString.Split(";component/")[1];
            var root = XDocument.Load(component.GetType().Assembly.GetManifestResourceStream(name)).Root;
            Apply(component, root, component);
            foreach (var element in root.Descendants().Where(e => e.Attribute(Xaml + "Name") != null))
            {
                var created = (FrameworkElement)Activator.CreateInstance(typeof(Control).Assembly.GetType("System.Windows.Controls." + element.Name.LocalName));
                Apply(created, element, component);
                ((FrameworkElement)component).Names[(string)element.Attribute(Xaml + "Name")] = created;
            }
        }

        static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        static void Apply(object target, XElement element, object component)
        {
            foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == XNamespace.None))
            {
                var name = attribute.Name.LocalName;
                if (target.GetType().GetEvent(name) is { } handler)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                else if (target.GetType().GetProperty(name) is { } property && property.PropertyType.IsAssignableFrom(typeof(string)))
                    property.SetValue(target, attribute.Value);
            }
        }
    }
}

namespace System.Windows.Media
{
    public readonly record struct Color(string Name);

    public static class Colors
    {
        public static Color Red => new("Red");
        public static Color White => new("White");
    }

    public class SolidColorBrush
    {
        public SolidColorBrush(Color color) { this.Color = color; }
        public Color Color { get; }
    }
}

namespace System.Windows.Controls
{
    public class TextChangedEventArgs : RoutedEventArgs { }

    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class DataGridRowEditEndedEventArgs : EventArgs { }

    public class Grid : FrameworkElement { }

    public class StackPanel : FrameworkElement { }

    public class ScrollViewer : FrameworkElement { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
        public SolidColorBrush Background { get; set; }
    }

    public class UserControl : Control { }

    public class ChildWindow : Control
    {
        internal static readonly List<ChildWindow> Opened = new();
        bool? dialogResult;

        public string Title { get; set; }

        public bool? DialogResult
        {
            get => this.dialogResult;
            set
            {
                this.dialogResult = value;
                Opened.Remove(this);
                SilverlightHost.Out.WriteLine("[" + this.Title + "] closed");
            }
        }

        public void Show()
        {
            Opened.Add(this);
            SilverlightHost.Out.WriteLine("[" + this.Title + "] opened");
        }
    }

    public class Button : Control
    {
        public object Content { get; set; }
        public event EventHandler<RoutedEventArgs> Click;

        internal void RaiseClick() => this.Click?.Invoke(this, new RoutedEventArgs());
    }

    public class TextBox : Control
    {
        string text = "";

        public TextBox() { this.Background = new SolidColorBrush(Colors.White); }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<RoutedEventArgs> GotFocus;

        public string Text
        {
            get => this.text;
            set
            {
                if (this.text == value) return;
                this.text = value;
                this.TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        internal void RaiseGotFocus() => this.GotFocus?.Invoke(this, new RoutedEventArgs());
    }

    // ComboBox and DataGrid: Items follow an INotifyCollectionChanged ItemsSource; SelectedIndex is the selected item's place.
    public class Selector : Control
    {
        IEnumerable itemsSource;
        object selectedItem;

        public List<object> Items { get; } = new();
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable ItemsSource
        {
            get => this.itemsSource;
            set
            {
                if (this.itemsSource is INotifyCollectionChanged previous) previous.CollectionChanged -= this.Refresh;
                this.itemsSource = value;
                if (value is INotifyCollectionChanged current) current.CollectionChanged += this.Refresh;
                this.Refresh(null, null);
            }
        }

        void Refresh(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.Items.Clear();
            this.Items.AddRange(this.itemsSource.Cast<object>());
            if (!this.Items.Contains(this.selectedItem)) this.SelectedItem = null;
        }

        public int SelectedIndex
        {
            get => this.Items.IndexOf(this.selectedItem);
            set => this.SelectedItem = value >= 0 && value < this.Items.Count ? this.Items[value] : null;
        }

        public object SelectedItem
        {
            get => this.selectedItem;
            set
            {
                if (Equals(this.selectedItem, value)) return;
                this.selectedItem = value;
                this.SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }

    public class ComboBox : Selector
    {
        public string DisplayMemberPath { get; set; }
        /// <summary>
        /// Stored but never used, since this stub has no SelectedValue. Silverlight's Selector uses
        /// this path to derive SelectedValue from SelectedItem.
        /// </summary>
        public string SelectedValuePath { get; set; }
    }

    public class DataGrid : Selector
    {
        public event EventHandler<DataGridRowEditEndedEventArgs> RowEditEnded;

        internal void RaiseRowEditEnded() => this.RowEditEnded?.Invoke(this, new DataGridRowEditEndedEventArgs());
    }
}
