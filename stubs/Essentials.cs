// Stand-in of Xamarin.Essentials' DeviceInfo, which throws off a device: the values of this machine.
namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static Version Version => Environment.OSVersion.Version;
        public static string Model => Environment.MachineName;
    }
}
