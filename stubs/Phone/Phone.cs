// Stand-in for the phone itself: starts the app as its WMAppManifest.xml says, then passes on the user's
// input, a command a line of standard input, each run on the UI thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Coding4Fun.Phone.Controls;
using DrateDor;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

public static class Phone
{
    static XElement manifest;
    static App app;

    /// <summary>Options: --offline, --agents-disabled.</summary>
    public static void Main(string[] args)
    {
        Start(args);
        for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            if (!Do(line))
                return;
        }
        Ui(() => PhoneApplicationService.Current.Close());
    }

    public static void Start(params string[] options)
    {
        NetworkInterface.Offline = options.Contains("--offline");
        ScheduledActionService.AgentsDisabled = options.Contains("--agents-disabled");
        manifest = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
        Ui(() =>
        {
            app = new App();
            PhoneApplicationService.Current.Launch();
            app.RootFrame.Navigate(new Uri("/" + manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value, UriKind.Relative));
        });
    }

    /// <summary>Runs one command; false when the app has ended.</summary>
    public static bool Do(string line)
    {
        var words = line.Trim().Split(' ', 2);
        var goesOn = true;
        Ui(() =>
        {
            try
            {
                goesOn = Command(words[0], words.Length > 1 ? words[1] : "");
            }
            catch (InvalidOperationException)
            {
                Console.WriteLine(line + ": nothing on screen for that");
            }
        });
        return goesOn;
    }

    static bool Command(string command, string argument)
    {
        var page = (FrameworkElement)app.RootFrame.Content;
        switch (command)
        {
            case "show":
                Console.WriteLine(page.GetType().Name + " " + JsonSerializer.Serialize(page.DataContext));
                break;
            case "click":
                Elements(page).OfType<Button>().First(button => Equals(button.Content, argument)).OnClick();
                break;
            case "tap":
            case "doubletap":
            case "hold":
            case "drag":
            case "pinch":
                var element = Elements(page).First(e => e.GestureListener != null);
                var values = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).Concat(new double[2]).ToArray();
                element.GestureListener.OnGesture(command, values[0], values[1]);
                Console.WriteLine(JsonSerializer.Serialize<object>(element.RenderTransform));
                break;
            case "ok":
            case "cancel":
                MessagePrompt.OnScreen.Last().Hide(command == "ok" ? PopUpResult.Ok : PopUpResult.Cancelled);
                break;
            case "back":
                if (!app.RootFrame.CanGoBack)
                {
                    PhoneApplicationService.Current.Close();
                    return false;
                }
                app.RootFrame.GoBack();
                break;
            case "deactivate":
                PhoneApplicationService.Current.Deactivate();
                break;
            case "activate":
                PhoneApplicationService.Current.Activate();
                break;
            // The phone runs a background agent in its own process on the task's schedule; this
            // command runs it on the UI thread, only when given.
            case "agent":
                // As the phone does on the PeriodicTask's schedule: the agent that the manifest names.
                var task = ScheduledActionService.GetActions<PeriodicTask>().FirstOrDefault();
                if (task == null)
                {
                    Console.WriteLine("No background agent is scheduled");
                    break;
                }
                var agent = manifest.Descendants("BackgroundServiceAgent").First();
                ((ScheduledTaskAgent)Assembly.Load(agent.Attribute("Source").Value).CreateInstance(agent.Attribute("Type").Value)).OnInvoke(task);
                break;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
        return true;
    }

    static IEnumerable<UIElement> Elements(UIElement element)
    {
        return new[] { element }.Concat(element is Panel panel ? panel.Children.SelectMany(Elements)
            : (element as ContentControl)?.Content is UIElement content ? Elements(content) : Enumerable.Empty<UIElement>());
    }

    /// <summary>Runs the action on the UI thread and waits for it.</summary>
    public static void Ui(Action action)
    {
        using (var done = new ManualResetEventSlim())
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    action();
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
        }
    }
}
