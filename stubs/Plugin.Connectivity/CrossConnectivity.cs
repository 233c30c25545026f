// Stand-in for the Xam.Plugin.Connectivity package (not served here): asks the machine whether a
// network interface is up. The device stand-in's airplane mode (AIRPLANE_MODE=1) turns it off.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity
    {
        public bool IsConnected
        {
            get
            {
                if (Environment.GetEnvironmentVariable("AIRPLANE_MODE") == "1")
                    return false;
                return NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up || i.OperationalStatus == OperationalStatus.Unknown);
            }
        }
    }
}
