// Stand-in for the phone's device APIs of .NET MAUI (Microsoft.Maui.Essentials), which throw
// off a device: only the members GalveBex calls. Connectivity reports the network access that
// the app's setting names, vibration does nothing, the version is the running app's own.
using System.Reflection;

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public interface IConnectivity
    {
        NetworkAccess NetworkAccess { get; }
    }

    public class Connectivity(NetworkAccess networkAccess) : IConnectivity
    {
        public NetworkAccess NetworkAccess { get; } = networkAccess;
    }
}

namespace Microsoft.Maui.Devices
{
    public class Vibration
    {
        public static Vibration Default { get; } = new();

        public void Vibrate(double milliseconds) { }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public class AppInfo
    {
        public static AppInfo Current { get; } = new();

        public Version Version => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version();
    }
}
