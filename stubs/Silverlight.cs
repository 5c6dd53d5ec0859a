// Stand-in for the Silverlight runtime and browser plug-in (System.Windows...), which no registry
// serves: only what TelviFen calls, and the plug-in's part (Start, Load). Nothing is drawn;
// MessageBox.Show and HtmlPage.Window.Eval write their text to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public Application()
        {
            Current = this;
        }

        /// <summary>
        /// What the plug-in does when the page loads the app: raises Startup with the page's
        /// initParams ("key=value,key=value").
        /// </summary>
        public void Start(string initParams)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (string pair in initParams.Split(','))
            {
                int split = pair.IndexOf('=');
                if (split > 0)
                {
                    parameters[pair.Substring(0, split)] = pair.Substring(split + 1);
                }
            }
            Call(() => Startup?.Invoke(this, new StartupEventArgs(parameters)));
        }

        /// <summary>
        /// What the plug-in does once the page shows the root visual: loads its elements.
        /// </summary>
        public void Load()
        {
            Call(() => RootVisual?.OnLoaded());
        }

        /// <summary>
        /// Raises UnhandledException for an exception that escapes the call, then runs the dispatcher's work.
        /// </summary>
        private void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                UnhandledException?.Invoke(this, new ApplicationUnhandledExceptionEventArgs(e));
            }
            // Queued dispatcher work runs right after the call into the app, even after an
            // exception. Silverlight instead runs BeginInvoke work later on its UI thread's
            // message loop.
            Deployment.Current.Dispatcher.Run();
        }

        /// <summary>
        /// Reads the embedded XAML: Application.Resources entries by x:Key, and a UserControl's content,
        /// with its x:Name entries for FindName.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString.Split(new[] { ";component/" }, StringSplitOptions.None)[1];
            XElement root;
            using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(path))
            {
                root = XElement.Load(stream);
            }
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            // Only the root's direct children are read, and each becomes a bare instance made from
            // its type name, with no attributes or child elements applied. Silverlight's XAML
            // loader builds the whole tree and registers every x:Name, not just the top element's.
            foreach (XElement child in root.Elements())
            {
                if (child.Name.LocalName == "Application.Resources")
                {
                    foreach (XElement entry in child.Elements())
                    {
                        ((Application)component).Resources.Add((string)entry.Attribute(x + "Key"), Create(entry));
                    }
                }
                else
                {
                    UserControl control = (UserControl)component;
                    control.Content = (UIElement)Create(child);
                    control.names[(string)child.Attribute(x + "Name")] = control.Content;
                }
            }
        }

        private static object Create(XElement element)
        {
            string name = element.Name.LocalName;
            return Activator.CreateInstance(Type.GetType("System.Windows.Controls." + name) ?? Type.GetType("System.Windows." + name));
        }
    }

    public class StartupEventArgs : EventArgs
    {
        public StartupEventArgs(IDictionary<string, string> initParams)
        {
            InitParams = initParams;
        }

        public IDictionary<string, string> InitParams { get; private set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }

        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Gives null for a key it does not hold, as Silverlight's does.
    /// </summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
        }
    }

    public class Style
    {
    }

    public class UIElement
    {
        internal virtual void OnLoaded()
        {
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> names = new Dictionary<string, object>();

        public Style Style { get; set; }

        public object FindName(string name)
        {
            object element;
            names.TryGetValue(name, out element);
            return element;
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public System.Windows.Threading.Dispatcher Dispatcher { get; } = new System.Windows.Threading.Dispatcher();
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            Console.WriteLine("MessageBox: " + messageBoxText);
        }
    }
}

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        public UIElement Content { get; set; }

        internal override void OnLoaded()
        {
            Content.OnLoaded();
        }
    }

    public class Grid : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override void OnLoaded()
        {
            foreach (UIElement child in Children)
            {
                child.OnLoaded();
            }
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly Queue<Action> work = new Queue<Action>();

        /// <summary>
        /// Runs the work after the current call into the app.
        /// </summary>
        public void BeginInvoke(Action action)
        {
            work.Enqueue(action);
        }

        internal void Run()
        {
            while (work.Count > 0)
            {
                work.Dequeue()();
            }
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        public void Eval(string code)
        {
            Console.WriteLine("Eval: " + code);
        }
    }
}

namespace System.Windows.Media
{
    public class LicenseAcquirer
    {
        public Uri LicenseServerUriOverride { get; set; }
    }
}

namespace System.Windows.Documents { }
namespace System.Windows.Ink { }
namespace System.Windows.Media.Animation { }
namespace System.Windows.Media.Effects { }
namespace System.Windows.Resources { }
