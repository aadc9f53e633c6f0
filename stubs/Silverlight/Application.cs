// Stands in for the Silverlight runtime: the application, its resources, the dispatcher and the
// browser bridge.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public sealed class StartupEventArgs : EventArgs
    {
        internal StartupEventArgs(IDictionary<string, string> initParams)
        {
            InitParams = initParams;
        }

        public IDictionary<string, string> InitParams { get; private set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public class ResourceDictionary : DependencyObject, IEnumerable
    {
        private readonly Dictionary<object, object> _items = new Dictionary<object, object>();

        public int Count { get { return _items.Count; } }

        public object this[object key]
        {
            get { object value; return _items.TryGetValue(key, out value) ? value : null; }
            set { _items[key] = value; }
        }

        public void Add(object key, object value)
        {
            _items.Add(key, value);
        }

        public bool Contains(object key)
        {
            return _items.ContainsKey(key);
        }

        public void Remove(object key)
        {
            _items.Remove(key);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class Application
    {
        private UIElement _rootVisual;

        public Application()
        {
            Plugin.Reset();
            Current = this;
            Resources = new ResourceDictionary();
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; }

        /// <summary>
        /// Set once; the host shows it.
        /// </summary>
        public UIElement RootVisual
        {
            get { return _rootVisual; }
            set
            {
                if (_rootVisual != null)
                    throw new InvalidOperationException("RootVisual is already set.");
                _rootVisual = value;
            }
        }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnStartup(IDictionary<string, string> initParams)
        {
            if (Startup != null)
                Startup(this, new StartupEventArgs(initParams));
        }

        internal void OnExit()
        {
            if (Exit != null)
                Exit(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns whether a handler marked the exception handled.
        /// </summary>
        internal bool OnUnhandledException(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex, false);
            if (UnhandledException != null)
                UnhandledException(this, e);
            return e.Handled;
        }

        /// <summary>
        /// "Asm;component/NAME" (with or without a leading slash) opens manifest resource NAME of
        /// the loaded assembly Asm; a plain name is looked up in the application's assembly. Null
        /// when there is no such resource.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            Stream stream = OpenResource(uriResource);
            return stream == null ? null : new StreamResourceInfo(stream, null);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Stream stream = OpenResource(resourceLocator);
            if (stream == null)
                throw new ArgumentException("No component at " + resourceLocator.OriginalString + ".");
            using (stream)
                XamlLoader.Load(component, stream, ResourceAssembly(resourceLocator));
        }

        private static Assembly ResourceAssembly(Uri uri)
        {
            string path = uri.OriginalString.TrimStart('/');
            int split = path.IndexOf(";component/", StringComparison.Ordinal);
            if (split < 0)
                return Current != null ? Current.GetType().Assembly : null;
            string name = path.Substring(0, split);
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
        }

        private static Stream OpenResource(Uri uri)
        {
            string path = uri.OriginalString.TrimStart('/');
            int split = path.IndexOf(";component/", StringComparison.Ordinal);
            string name = split < 0 ? path : path.Substring(split + ";component/".Length);
            Assembly assembly = ResourceAssembly(uri);
            return assembly == null ? null : assembly.GetManifestResourceStream(name);
        }
    }

    public class Deployment : DependencyObject
    {
        private static readonly Deployment _current = new Deployment();
        private static readonly Dispatcher _dispatcher = new Dispatcher();

        public static Deployment Current { get { return _current; } }

        public new Dispatcher Dispatcher { get { return _dispatcher; } }
    }

    public static class Clipboard
    {
        /// <summary>
        /// Held in memory for the process only: nothing reaches the system clipboard and no access
        /// is asked. Silverlight reads and writes the system clipboard and asks the user for
        /// permission first.
        /// </summary>
        private static string _text = "";

        public static string GetText()
        {
            return _text;
        }

        public static void SetText(string text)
        {
            _text = text ?? "";
        }
    }

    /// <summary>
    /// What the browser plug-in does between the host and the application: it keeps the focus,
    /// the pending work and the layout listeners, and routes exceptions from the application's
    /// handlers to Application.UnhandledException.
    /// </summary>
    internal static partial class Plugin
    {
        internal static readonly List<FrameworkElement> LayoutListeners = new List<FrameworkElement>();
        internal static readonly List<string> Errors = new List<string>();

        internal static void Reset()
        {
            LayoutListeners.Clear();
            Errors.Clear();
            Deployment.Current.Dispatcher.Clear();
            System.Windows.Input.Keyboard.Modifiers = System.Windows.Input.ModifierKeys.None;
            Controls.Control.Focused = null;
            Clipboard.SetText("");
        }

        /// <summary>
        /// Runs one piece of the application's work; an exception goes to UnhandledException and,
        /// when no handler marks it handled, to the host's error list.
        /// </summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                bool handled = false;
                if (Application.Current != null)
                {
                    try
                    {
                        handled = Application.Current.OnUnhandledException(ex);
                    }
                    catch (Exception inner)
                    {
                        ex = inner;
                    }
                }
                if (!handled)
                    Errors.Add(ex.GetType().Name + ": " + ex.Message);
            }
        }

        internal static UIElement Root { get { return Application.Current == null ? null : Application.Current.RootVisual; } }

        /// <summary>
        /// Raises Loaded, parents first, on every element of the shown tree not loaded yet.
        /// </summary>
        internal static void RaiseLoaded()
        {
            FrameworkElement root = Root as FrameworkElement;
            if (root != null)
                RaiseLoaded(root);
        }

        private static void RaiseLoaded(FrameworkElement element)
        {
            if (!element.IsLoaded)
                Guard(element.RaiseLoaded);
            foreach (FrameworkElement child in element.ShownChildren.ToList())
                RaiseLoaded(child);
        }

        internal static bool IsShown(UIElement element)
        {
            for (FrameworkElement el = element as FrameworkElement; el != null; el = el.Parent as FrameworkElement)
            {
                if (el == Root)
                    return true;
                FrameworkElement parent = el.Parent as FrameworkElement;
                if (parent == null || !parent.ShownChildren.Contains(el))
                    return false;
            }
            return false;
        }

        internal static bool IsVisible(UIElement element)
        {
            for (UIElement el = element; el != null; el = el.VisualParent)
                if (el.Visibility != Visibility.Visible)
                    return false;
            return IsShown(element);
        }

        /// <summary>
        /// After an input: the queued work, Loaded for new elements, a layout pass, and the work that
        /// pass queued.
        /// </summary>
        internal static void Settle()
        {
            Deployment.Current.Dispatcher.Run();
            RaiseLoaded();
            Deployment.Current.Dispatcher.Run();
            foreach (FrameworkElement element in LayoutListeners.ToList())
                Guard(element.RaiseLayoutUpdated);
            Deployment.Current.Dispatcher.Run();
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly Queue<Action> _queue = new Queue<Action>();

        /// <summary>
        /// Returns nothing, whereas Silverlight returns a DispatcherOperation. The action only
        /// waits in the queue until Run drains it, because no message loop pumps this dispatcher.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            _queue.Enqueue(a);
        }

        public void BeginInvoke(Delegate d, params object[] args)
        {
            _queue.Enqueue(() => d.DynamicInvoke(args));
        }

        internal void Clear()
        {
            _queue.Clear();
        }

        /// <summary>
        /// Runs the queue until it is empty, work queued meanwhile included.
        /// </summary>
        internal void Run()
        {
            while (_queue.Count > 0)
                Plugin.Guard(_queue.Dequeue());
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
            ContentType = contentType;
        }

        public Stream Stream { get; private set; }

        public string ContentType { get; private set; }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        private static readonly HtmlWindow _window = new HtmlWindow();

        public static HtmlWindow Window { get { return _window; } }
    }

    public class HtmlWindow
    {
        /// <summary>
        /// There is no page: the script is written to standard error.
        /// </summary>
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}

namespace System.Windows.Ink
{
    /// <summary>
    /// Ink is not used; the namespace exists for the sources' using directives.
    /// </summary>
    internal class Stroke
    {
    }
}

namespace System.ComponentModel
{
    using System.Windows;

    /// <summary>
    /// The application runs in the host, never in a design tool.
    /// </summary>
    public static class DesignerProperties
    {
        public static bool IsInDesignTool { get { return false; } }
    }
}
