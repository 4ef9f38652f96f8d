// Stand-in for Silverlight for Windows Phone (System.Windows): the application and its XAML loading, the
// UI thread's dispatcher, MessageBox, the elements that the views use, and frame and page navigation.
// The renderer is not rebuilt: {Binding}, templates and layout are left alone.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

[assembly: InternalsVisibleTo("Phone")]

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnUnhandledException(Exception exception)
        {
            var e = new ApplicationUnhandledExceptionEventArgs();
            UnhandledException?.Invoke(this, e);
            // An unhandled exception is only written to standard error and the UI thread carries
            // on, while the phone ends the app.
            if (!e.Handled)
                Console.Error.WriteLine(exception);
        }

        /// <summary>
        /// Builds the component from its view: the root element is the component itself, event attributes
        /// are bound to its methods of that name, and x:Name keeps the element for FindName.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Build(component, Xaml(resourceLocator), component);
        }

        /// <summary>The view that the URI names, embedded in the app's assembly under its file name.</summary>
        internal static XElement Xaml(Uri uri)
        {
            using (var stream = Current.GetType().Assembly.GetManifestResourceStream(Path.GetFileName(uri.OriginalString)))
                return XElement.Load(stream);
        }

        static object Build(object target, XElement element, object component)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && !a.Value.StartsWith("{")))
            {
                var name = attribute.Name.LocalName;
                var handler = target.GetType().GetEvent(name);
                var property = target.GetType().GetProperty(name);
                if (name == "Name" && component is FrameworkElement scope)
                    scope.names[attribute.Value] = target;
                else if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                else if (property != null && property.PropertyType.IsAssignableFrom(typeof(string)))
                    property.SetValue(target, attribute.Value);
            }
            foreach (var child in element.Elements())
            {
                // A property element (Owner.Property) holds the property's values; any other child is content.
                var parts = child.Name.LocalName.Split('.');
                var values = parts.Length == 1 ? new[] { child } : child.Elements();
                var name = parts.Length == 2 ? parts[1] : target.GetType().GetProperty("Children") != null ? "Children" : "Content";
                var property = target.GetType().GetProperty(name);
                foreach (var value in values.Select(e => Build(Activator.CreateInstance(Resolve(e.Name)), e, component)))
                {
                    if (property == null)
                        Resolve(XName.Get(parts[0], child.Name.NamespaceName)).GetMethod("Set" + name).Invoke(null, new[] { target, value });
                    else if (property.GetValue(target) is IList list)
                        list.Add(value);
                    else
                        property.SetValue(target, value);
                }
            }
            return target;
        }

        static Type Resolve(XName name)
        {
            var clr = name.NamespaceName.StartsWith("clr-namespace:") ? name.NamespaceName.Substring(14).Split(';')[0] : "System.Windows";
            return typeof(Application).Assembly.GetTypes().First(t => t.Name == name.LocalName && t.Namespace.StartsWith(clr));
        }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    /// <summary>The UI thread: runs the queued actions one after another, in order.</summary>
    public class Dispatcher
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        internal Dispatcher()
        {
            new Thread(() =>
            {
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception)
                    {
                        Application.Current?.OnUnhandledException(exception);
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void BeginInvoke(Action action)
        {
            queue.Add(action);
        }
    }

    public enum MessageBoxButton { OK }

    public enum MessageBoxResult { OK }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // Returns OK at once without waiting for the user, unlike the phone's MessageBox,
            // which blocks until it is dismissed.
            Console.WriteLine("[" + caption + "] " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }

    public record struct Rect(double X, double Y, double Width, double Height);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
    }

    public class UIElement
    {
        internal GestureListener GestureListener;

        public Transform RenderTransform { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public object DataContext { get; set; }

        public object FindName(string name)
        {
            return names.TryGetValue(name, out var element) ? element : null;
        }
    }
}

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        /// <summary>The user taps the button.</summary>
        internal void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class ListBox : FrameworkElement
    {
    }

    public class Image : FrameworkElement
    {
    }

    public class Page : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }

    /// <summary>Creates the page class that a view's x:Class names and keeps the pages left behind.</summary>
    public class Frame : ContentControl
    {
        readonly Stack<NavigationEventArgs> backStack = new Stack<NavigationEventArgs>();
        NavigationEventArgs current;

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack => backStack.Count > 0;

        public bool Navigate(Uri source)
        {
            object page;
            try
            {
                // Navigation finishes before this returns, with Navigated and OnNavigatedTo
                // already run, whereas Silverlight navigates asynchronously.
                var type = (string)Application.Xaml(source).Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
                page = Activator.CreateInstance(Application.Current.GetType().Assembly.GetType(type, true));
            }
            catch (Exception)
            {
                var e = new NavigationFailedEventArgs();
                NavigationFailed?.Invoke(this, e);
                if (e.Handled)
                    return false;
                throw;
            }
            if (current != null)
                backStack.Push(current);
            Show(new NavigationEventArgs { Content = page });
            return true;
        }

        public void GoBack()
        {
            Show(backStack.Pop());
        }

        /// <summary>Shows the current page again, as when the app is activated.</summary>
        internal void Show()
        {
            Show(current);
        }

        void Show(NavigationEventArgs e)
        {
            current = e;
            Content = e.Content;
            var page = (Page)e.Content;
            page.NavigationService = new NavigationService(this);
            Navigated?.Invoke(this, e);
            page.OnNavigatedTo(e);
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        readonly Frame frame;

        internal NavigationService(Frame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public object Content { get; internal set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}

namespace System.Windows.Media
{
    public class Transform
    {
    }

    public class CompositeTransform : Transform
    {
        public double TranslateX { get; set; }

        public double TranslateY { get; set; }

        public double ScaleX { get; set; } = 1;

        public double ScaleY { get; set; } = 1;

        public double Rotation { get; set; }
    }
}

namespace System.Windows.Ink
{
    /// <summary>The pages import this namespace and call nothing in it.</summary>
    internal class NamespacePlaceholder
    {
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>The pages import this namespace and call nothing in it.</summary>
    internal class NamespacePlaceholder
    {
    }
}
