// Stand-in for the Windows Phone 8 SDK's Microsoft.Phone assembly: the phone's frame and page, the app's
// lifetime service, the live tile, the launchers, the scheduler of background agents and the network state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
    }

    public class PhoneApplicationFrame : Frame
    {
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        Dictionary<string, (Type type, string json)> tombstone;

        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; private set; } = new Dictionary<string, object>();

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        internal void Launch()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        /// <summary>The user leaves the app: State is kept serialized, as a tombstoned app's is.</summary>
        internal void Deactivate()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
            // Values go through System.Text.Json by their runtime type, so only what that
            // serializer writes and reads back survives activation; the phone serializes State
            // with DataContractSerializer instead.
            tombstone = State.ToDictionary(e => e.Key, e => (e.Value?.GetType(), JsonSerializer.Serialize(e.Value)));
        }

        /// <summary>The user comes back: State is restored, then the current page is shown again.</summary>
        internal void Activate()
        {
            State = tombstone.ToDictionary(e => e.Key, e => e.Value.type == null ? null : JsonSerializer.Deserialize(e.Value.json, e.Value.type));
            Activated?.Invoke(this, new ActivatedEventArgs());
            (Application.Current.RootVisual as Frame)?.Show();
        }

        internal void Close()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public abstract class ShellTileData
    {
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackBackgroundImage { get; set; }
    }

    public class ShellTile
    {
        /// <summary>The application tile comes first.</summary>
        public static IEnumerable<ShellTile> ActiveTiles { get; } = new[] { new ShellTile() };

        public void Update(ShellTileData data)
        {
            // Only prints the data; no tile keeps it, unlike the phone, where the tile shows it.
            Console.WriteLine("Tile updated: " + JsonSerializer.Serialize<object>(data));
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class SmsComposeTask
    {
        public string To { get; set; }

        public string Body { get; set; }

        public void Show()
        {
            // Prints the message instead of opening the messaging app; the user's answer is never
            // awaited.
            Console.WriteLine("Messaging: new SMS to " + To + ": " + Body);
        }
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            Console.WriteLine("Browser: " + Uri);
        }
    }
}

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name) : base(name)
        {
        }

        public string Description { get; set; }
    }

    public class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name)
        {
        }
    }

    public class SchedulerServiceException : Exception
    {
    }

    public static class ScheduledActionService
    {
        static readonly Dictionary<string, ScheduledAction> actions = new Dictionary<string, ScheduledAction>();

        /// <summary>The phone's settings have this app's background agents off.</summary>
        internal static bool AgentsDisabled;

        public static ScheduledAction Find(string name)
        {
            return actions.TryGetValue(name, out var action) ? action : null;
        }

        public static IEnumerable<T> GetActions<T>() where T : ScheduledAction
        {
            return actions.Values.OfType<T>().ToList();
        }

        public static void Add(ScheduledAction action)
        {
            if (AgentsDisabled)
                throw new InvalidOperationException("BNS Error: The action is disabled");
            // A name that is already scheduled makes Dictionary.Add throw ArgumentException, where
            // the phone throws InvalidOperationException.
            actions.Add(action.Name, action);
        }

        public static void Remove(string name)
        {
            if (!actions.Remove(name))
                throw new InvalidOperationException("BNS Error: No such action: " + name);
        }
    }

    public abstract class ScheduledTaskAgent
    {
        protected internal abstract void OnInvoke(ScheduledTask task);

        public void NotifyComplete()
        {
            // Only prints; the phone ends the agent's run here.
            Console.WriteLine("Background agent completed: " + GetType().FullName);
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType { None, Ethernet }

    public static class NetworkInterface
    {
        /// <summary>The phone is offline, whatever the machine's state.</summary>
        internal static bool Offline;

        /// <summary>
        /// Gives only Ethernet or None, whereas the phone also reports wireless and mobile
        /// broadband types.
        /// </summary>
        public static NetworkInterfaceType NetworkInterfaceType =>
            !Offline && System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkInterfaceType.Ethernet : NetworkInterfaceType.None;
    }
}
