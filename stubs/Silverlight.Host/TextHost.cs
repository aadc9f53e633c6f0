// Stands in for the Silverlight browser plug-in: loads one app, shows its root visual as text and
// feeds it the user's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Silverlight.Host
{
    /// <summary>
    /// One running app. Run takes a command line (focus, type, key, click, check, uncheck, select,
    /// wheel, show, quit) and returns what the console host prints for it: the errors the app did not
    /// handle, then the screen, one line per element of the shown tree.
    /// </summary>
    public class TextHost
    {
        // Each app starts under the culture the host started with, as each plug-in starts under the
        // browser's.
        private static readonly CultureInfo _culture = CultureInfo.CurrentCulture;
        private static readonly CultureInfo _uiCulture = CultureInfo.CurrentUICulture;

        private TextHost() { }

        public Application App { get; private set; }

        /// <summary>
        /// Loads the assembly named app (from the caller's folder, else from the repository's built
        /// bin), creates its Application class, raises Startup with the Key=Value pairs as
        /// InitParams and shows the RootVisual.
        /// </summary>
        public static TextHost Start(string app, params string[] initParams)
        {
            Assembly assembly = LoadApp(app);
            Type appType = assembly.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            if (appType == null)
                throw new ArgumentException(app + " has no Application class.");
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (string pair in initParams)
            {
                int split = pair.IndexOf('=');
                // Each argument is one pair, split at its first '=', so a value may hold commas or
                // further '=' signs: "Region=EU,US" gives the key Region the value "EU,US", which
                // the plug-in's comma-separated InitParams string would split into two entries.
                parameters[split < 0 ? pair : pair.Substring(0, split)] = split < 0 ? "" : pair.Substring(split + 1);
            }
            TextHost host = new TextHost();
            CultureInfo.CurrentCulture = _culture;
            CultureInfo.CurrentUICulture = _uiCulture;
            bool created = false;
            Plugin.Guard(() => created = Activator.CreateInstance(appType) != null);
            host.App = Application.Current;
            if (created)
                Plugin.Guard(() => host.App.OnStartup(parameters));
            Plugin.Settle();
            return host;
        }

        private static Assembly LoadApp(string app)
        {
            try
            {
                return Assembly.Load(new AssemblyName(app));
            }
            catch (FileNotFoundException)
            {
            }
            string path = null;
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null && path == null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "All.slnx")))
                        path = Directory.EnumerateFiles(dir.FullName, app + ".dll", SearchOption.AllDirectories)
                            .Where(f => f.Contains(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar) && !f.Contains(Path.DirectorySeparatorChar + "tests" + Path.DirectorySeparatorChar))
                            .OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();
            if (path == null)
                throw new FileNotFoundException("No built assembly " + app + ": build it first.");
            string folder = Path.GetDirectoryName(path);
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                string dependency = Path.Combine(folder, name.Name + ".dll");
                return File.Exists(dependency) ? context.LoadFromAssemblyPath(dependency) : null;
            };
            return AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
        }

        /// <summary>
        /// The element of that x:Name in the root's namescope, else anywhere in the tree.
        /// </summary>
        public T Find<T>(string name) where T : class
        {
            return Lookup(name) as T;
        }

        private object Lookup(string name)
        {
            FrameworkElement root = App == null ? null : App.RootVisual as FrameworkElement;
            if (root == null)
                return null;
            // Unlike FindName alone, which in Silverlight searches only the root's namescope, the
            // tree search also reaches names defined in another namescope, such as inside a user
            // control's own XAML; the first match in logical-tree order wins.
            return root.FindName(name) ?? FindInTree(root, name);
        }

        private static FrameworkElement FindInTree(FrameworkElement element, string name)
        {
            if (element.Name == name)
                return element;
            foreach (FrameworkElement child in element.LogicalChildren)
            {
                FrameworkElement found = FindInTree(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public string Run(string command)
        {
            StringBuilder output = new StringBuilder();
            string line = (command ?? "").Trim();
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "";
            string error = null;
            object target = null;
            string[] verbs = { "focus", "type", "key", "click", "check", "uncheck", "select", "wheel", "show", "quit" };
            if (!verbs.Contains(verb))
                error = "unknown command " + verb;
            else if (verb != "show" && verb != "quit")
            {
                if (words.Length < 2)
                    error = "usage: " + verb + " NAME ...";
                else if ((target = Lookup(words[1])) == null)
                    error = "no element " + words[1];
            }
            if (error == null)
                error = Execute(verb, words, line, target);
            if (error != null)
                return "error: " + error + Environment.NewLine;
            if (verb == "quit")
                return Errors();
            Plugin.Settle();
            output.Append(Errors());
            if (verb == "show" && words.Length > 1)
            {
                FrameworkElement element = Lookup(words[1]) as FrameworkElement;
                if (element == null)
                    return "error: no element " + words[1] + Environment.NewLine;
                Print(output, element, 0, true);
            }
            else if (App != null && App.RootVisual is FrameworkElement)
                Print(output, (FrameworkElement)App.RootVisual, 0, false);
            else
                output.AppendLine("(no root visual)");
            return output.ToString();
        }

        private static string Errors()
        {
            StringBuilder errors = new StringBuilder();
            foreach (string message in Plugin.Errors)
                errors.AppendLine("unhandled: " + message);
            Plugin.Errors.Clear();
            return errors.ToString();
        }

        private string Execute(string verb, string[] words, string line, object target)
        {
            switch (verb)
            {
                case "show":
                    return null;
                case "quit":
                    if (App != null)
                        Plugin.Guard(App.OnExit);
                    return null;
                case "focus":
                case "type":
                case "key":
                    Control control = target as Control;
                    if (control == null)
                        return words[1] + " is not a control";
                    bool focused = false;
                    Plugin.Guard(() => focused = control.Focus());
                    if (!focused)
                        return words[1] + " cannot take the focus";
                    Deployment.Current.Dispatcher.Run();
                    if (verb == "type")
                    {
                        int start = line.IndexOf(words[1], line.IndexOf(' ')) + words[1].Length + 1;
                        foreach (char c in start < line.Length ? line.Substring(start) : "")
                            TypeChar(control, c);
                    }
                    else if (verb == "key")
                    {
                        Key key;
                        if (words.Length < 3 || !Enum.TryParse(words[2], true, out key))
                            return "usage: key NAME KEY [ctrl] [shift] [alt]";
                        ModifierKeys modifiers = ModifierKeys.None;
                        foreach (string word in words.Skip(3))
                        {
                            if (word == "ctrl")
                                modifiers |= ModifierKeys.Control;
                            else if (word == "shift")
                                modifiers |= ModifierKeys.Shift;
                            else if (word == "alt")
                                modifiers |= ModifierKeys.Alt;
                            else
                                return "unknown modifier " + word;
                        }
                        Plugin.PressKey(control, key, KeyCode(key), modifiers);
                    }
                    return null;
                case "click":
                    ButtonBase button = target as ButtonBase;
                    if (button == null)
                        return words[1] + " is not a button";
                    // A disabled button gives an error line here, whereas in Silverlight a user's
                    // click on a disabled button does nothing and shows no message.
                    if (!button.IsEnabled)
                        return words[1] + " is disabled";
                    Plugin.Click(button);
                    return null;
                case "check":
                case "uncheck":
                    ToggleButton toggle = target as ToggleButton;
                    if (toggle == null)
                        return words[1] + " is not a check box";
                    Plugin.Guard(() =>
                    {
                        toggle.Focus();
                        // Setting IsChecked raises Checked or Unchecked but not Click, unlike a
                        // user's click on a Silverlight check box, which toggles the state and
                        // raises Click as well; a three-state box is never left indeterminate by
                        // these commands.
                        toggle.IsChecked = verb == "check";
                    });
                    return null;
                case "select":
                    int index;
                    if (words.Length < 3 || !int.TryParse(words[2], out index))
                        return "usage: select NAME INDEX";
                    if (target is Selector)
                        Plugin.Guard(() => ((Selector)target).SelectedIndex = index);
                    else
                        return words[1] + " has no items to select";
                    return null;
                case "wheel":
                    int delta;
                    if (words.Length < 3 || !int.TryParse(words[2], out delta))
                        return "usage: wheel NAME DELTA";
                    Plugin.Wheel((UIElement)target, delta);
                    return null;
            }
            return null;
        }

        /// <summary>
        /// A character as Silverlight gets it from a US keyboard: letters and digits as their keys
        /// (Shift held for capitals), space as Space, anything else as Unknown with its code.
        /// </summary>
        private static void TypeChar(Control control, char c)
        {
            if (c >= 'a' && c <= 'z')
                Plugin.PressKey(control, Key.A + (c - 'a'), char.ToUpperInvariant(c), ModifierKeys.None);
            else if (c >= 'A' && c <= 'Z')
                Plugin.PressKey(control, Key.A + (c - 'A'), c, ModifierKeys.Shift);
            else if (c >= '0' && c <= '9')
                Plugin.PressKey(control, Key.D0 + (c - '0'), c, ModifierKeys.None);
            else if (c == ' ')
                Plugin.PressKey(control, Key.Space, c, ModifierKeys.None);
            else
                Plugin.PressKey(control, Key.Unknown, c, ModifierKeys.None);
        }

        // The Windows virtual-key code of a named key.
        private static int KeyCode(Key key)
        {
            if (key >= Key.A && key <= Key.Z)
                return 'A' + (key - Key.A);
            if (key >= Key.D0 && key <= Key.D9)
                return '0' + (key - Key.D0);
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                return 96 + (key - Key.NumPad0);
            if (key >= Key.F1 && key <= Key.F12)
                return 112 + (key - Key.F1);
            switch (key)
            {
                case Key.Back: return 8;
                case Key.Tab: return 9;
                case Key.Enter: return 13;
                case Key.Shift: return 16;
                case Key.Ctrl: return 17;
                case Key.Alt: return 18;
                case Key.CapsLock: return 20;
                case Key.Escape: return 27;
                case Key.Space: return 32;
                case Key.PageUp: return 33;
                case Key.PageDown: return 34;
                case Key.End: return 35;
                case Key.Home: return 36;
                case Key.Left: return 37;
                case Key.Up: return 38;
                case Key.Right: return 39;
                case Key.Down: return 40;
                case Key.Insert: return 45;
                case Key.Delete: return 46;
                case Key.Multiply: return 106;
                case Key.Add: return 107;
                case Key.Subtract: return 109;
                case Key.Decimal: return 110;
                case Key.Divide: return 111;
            }
            return 0;
        }

        /// <summary>
        /// One line per element: its type and name, then what a user sees of it. A collapsed element
        /// hides its children; long text is cut unless the element was asked for by name.
        /// </summary>
        private static void Print(StringBuilder output, FrameworkElement element, int depth, bool full)
        {
            StringBuilder line = new StringBuilder(new string(' ', 2 * depth));
            line.Append(element.GetType().Name);
            if (!string.IsNullOrEmpty(element.Name))
                line.Append(" #").Append(element.Name);
            Describe(line, element, full);
            if (element.Visibility == Visibility.Collapsed)
            {
                output.AppendLine(line.Append(" collapsed").ToString());
                return;
            }
            output.AppendLine(line.ToString());
            if (!(element is DataGridRow))
                foreach (FrameworkElement child in element.ShownChildren)
                    Print(output, child, depth + 1, full);
        }

        private static void Describe(StringBuilder line, FrameworkElement element, bool full)
        {
            if (element is TextBox)
            {
                TextBox box = (TextBox)element;
                line.Append(" text=").Append(Quote(box.Text, full));
                if (Control.Focused == box)
                    line.Append(box.SelectionLength > 0 ? " selection=" + box.SelectionStart + "+" + box.SelectionLength : " caret=" + box.SelectionStart);
            }
            else if (element is PasswordBox)
                line.Append(" password=").Append(Quote(new string(((PasswordBox)element).PasswordChar, ((PasswordBox)element).Password.Length), full));
            else if (element is TextBlock)
                line.Append(" text=").Append(Quote(((TextBlock)element).Text, full));
            else if (element is DataGridRow)
                line.Append(" | ").Append(string.Join(" | ", ((DataGridRow)element).Cells.Select(c => TextOf(c))));
            else if (element is DataGrid)
                line.Append(" columns: ").Append(string.Join(" | ", ((DataGrid)element).Columns.Select(c => TextOf(c.Header))));
            if (element is TabItem)
                line.Append(" header=").Append(Quote(TextOf(((TabItem)element).Header), full)).Append(((TabItem)element).IsSelected ? " selected" : "");
            else if (element is ContentControl && !(element is ScrollViewer) && !(element is ToolTip))
            {
                object content = ((ContentControl)element).Content;
                if (content != null && !(content is UIElement))
                    line.Append(" content=").Append(Quote(TextOf(content), full));
            }
            if (element is ToggleButton)
                line.Append(((ToggleButton)element).IsChecked == true ? " checked" : ((ToggleButton)element).IsChecked == false ? " unchecked" : " indeterminate");
            if (element is Selector)
            {
                Selector selector = (Selector)element;
                line.Append(" index=").Append(selector.SelectedIndex);
                if (selector is ComboBox && selector.SelectedItem != null && !(selector.SelectedItem is UIElement))
                    line.Append(" selected=").Append(Quote(TextOf(selector.SelectedItem), full));
            }
            if (element is ScrollViewer && ((ScrollViewer)element).VerticalOffset != 0)
                line.Append(" offset=").Append(((ScrollViewer)element).VerticalOffset.ToString(CultureInfo.InvariantCulture));
            if (element is Control)
            {
                Control control = (Control)element;
                if (control.BorderBrush != null)
                    line.Append(" border=").Append(control.BorderBrush).Append('/').Append(control.BorderThickness);
                if (!control.IsEnabled)
                    line.Append(" disabled");
                if (Control.Focused == control && !(element is TextBox))
                    line.Append(" focused");
            }
            if (element is Border && ((Border)element).BorderBrush != null)
                line.Append(" border=").Append(((Border)element).BorderBrush).Append('/').Append(((Border)element).BorderThickness);
            object tip = ToolTipService.GetToolTip(element);
            if (tip != null)
                line.Append(" tooltip=").Append(Quote(TextOf(tip), full));
        }

        /// <summary>
        /// The text a user reads in a value: a panel's children's texts joined by "; ".
        /// </summary>
        private static string TextOf(object value)
        {
            if (value == null)
                return "";
            if (value is TextBlock)
                return ((TextBlock)value).Text;
            if (value is TextBox)
                return ((TextBox)value).Text;
            if (value is ContentControl)
                return TextOf(((ContentControl)value).Content);
            if (value is Border)
                return TextOf(((Border)value).Child);
            if (value is Panel)
                return string.Join("; ", ((Panel)value).Children.Select(TextOf).Where(t => t.Length > 0));
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        private static string Quote(string text, bool full)
        {
            text = (text ?? "").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
            if (!full && text.Length > 60)
                text = text.Substring(0, 57) + "...";
            return "\"" + text + "\"";
        }
    }
}
