// Stand-in for the Silverlight plug-in that hosts the application: one thread with a dispatcher, the page address,
// Startup raised, then typed commands (show, click, type, select, edit), one a line, until input ends.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;

namespace System.Windows.Interop
{
    /// <summary>
    /// Each command, like Startup, runs with the posted-callback queue drained after it, and the
    /// host stops at the first exception that UnhandledException leaves unhandled, printing it and
    /// making Run return 1. It is a static class started through Run, unlike Silverlight, where
    /// SilverlightHost is an instance reached through Application.Current.Host and has no Run
    /// method.
    /// </summary>
    public static class SilverlightHost
    {
        static readonly Queue<Action> Queue = new();
        static Application application;
        static bool failed;

        public static Uri Source { get; private set; }
        internal static TextReader In { get; private set; }
        internal static TextWriter Out { get; private set; }

        sealed class Dispatcher : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Queue.Enqueue(() => d(state));
        }

        public static int Run(Application app, string pageAddress, TextReader input, TextWriter output)
        {
            (application, Source, In, Out, failed) = (app, new Uri(pageAddress), input, output, false);
            Queue.Clear();
            ChildWindow.Opened.Clear();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new Dispatcher());
            try
            {
                Dispatch(app.RaiseStartup);
                for (string line; !failed && (line = In.ReadLine()) != null;)
                    Dispatch(() => Command(line.Trim().Split(' ', 3)));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            return failed ? 1 : 0;
        }

        // Runs the work, then the dispatcher's queue until it is dry.
        static void Dispatch(Action work)
        {
            for (var next = work; next != null && !failed; next = Queue.TryDequeue(out var queued) ? queued : null)
            {
                try
                {
                    next();
                }
                catch (Exception ex)
                {
                    var e = new ApplicationUnhandledExceptionEventArgs(ex);
                    application.RaiseUnhandledException(e);
                    if (!e.Handled)
                    {
                        Out.WriteLine(ex);
                        failed = true;
                    }
                }
            }
        }

        static void Command(string[] words)
        {
            if (words[0] == "show")
            {
                Show();
                return;
            }
            if (words.Length < 2 || words[0] is not ("click" or "type" or "select" or "edit"))
            {
                Out.WriteLine("commands: show, click NAME, type NAME TEXT, select NAME INDEX, edit NAME PROPERTY VALUE");
                return;
            }
            var control = (ChildWindow.Opened.LastOrDefault()?.FindName(words[1]) ?? application.RootVisual.FindName(words[1])) as Control;
            var text = words.Length > 2 ? words[2] : "";
            if (control == null || !control.IsEnabled)
            {
                Out.WriteLine(words[1] + (control == null ? " is not here" : " is disabled"));
                return;
            }
            switch (words[0])
            {
                case "click":
                    ((Button)control).RaiseClick();
                    break;
                case "type":
                    ((TextBox)control).RaiseGotFocus();
                    ((TextBox)control).Text = text;
                    break;
                case "select":
                    ((Selector)control).SelectedIndex = int.Parse(text);
                    break;
                case "edit":
                    var grid = (DataGrid)control;
                    var pair = text.Split(' ', 2);
                    var property = grid.SelectedItem.GetType().GetProperty(pair[0]);
                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(grid.SelectedItem, Convert.ChangeType(pair[1], type, CultureInfo.InvariantCulture));
                    grid.RaiseRowEditEnded();
                    break;
            }
        }

        static void Show()
        {
            var window = (FrameworkElement)ChildWindow.Opened.LastOrDefault() ?? application.RootVisual;
            foreach (var (name, element) in window.Names)
            {
                switch (element)
                {
                    case Button button:
                        Out.WriteLine(name + " [" + button.Content + "] " + (button.IsEnabled ? "enabled" : "disabled"));
                        break;
                    case TextBox box:
                        Out.WriteLine(name + " \"" + box.Text + "\" " + box.Background.Color.Name);
                        break;
                    case Selector selector:
                        Out.WriteLine(name);
                        foreach (var item in selector.Items)
                            Out.WriteLine((item == selector.SelectedItem ? " * " : "   ") + Describe(selector, item));
                        break;
                }
            }
        }

        // A combo item by DisplayMemberPath; a grid row by its type's own simple properties.
        static string Describe(Selector selector, object item)
        {
            if (selector is ComboBox { DisplayMemberPath: { } path })
                return "" + item.GetType().GetProperty(path).GetValue(item);
            return item as string ?? string.Join(" ", item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string))
                .Select(p => p.Name + "=" + p.GetValue(item)));
        }
    }
}
