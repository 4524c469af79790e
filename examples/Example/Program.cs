/*
 * Reads each static probe in turn with no setup first, one console line apiece, and then, only
 * when an argument is given, makes one blocking Fetch on a new WebDownloader.
 */
using System;
using App.Synchronization;

namespace Example
{
    /// <summary>
    /// Prints what the library's probes return on this machine and, given a URL, what a download
    /// from it brings back.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Console.WriteLine("DeviceSid: " + DeviceIdentifier.DeviceSid);
            // The label depends on the OS version kind read just before it, and the tests show
            // that a kind outside the enum gives the hardware identifier instead.
            Console.WriteLine("Platform label: " + HardwareInfo.GetPlatformLabel(PlatformInfo.OsVersion));
            Console.WriteLine("OS architecture: " + PlatformInfo.OsArchitecture);
            Console.WriteLine("GPU vendor: " + PlatformInfo.GpuVendor + " (known: " + PlatformInfo.IsGpuVendorKnown + ")");
            Console.WriteLine("Adapter description: " + PlatformInfo.GetAdapterDescription());
            Console.WriteLine("Adapter driver version: " + PlatformInfo.GetAdapterDriverVersion());
            Console.WriteLine("Total video memory: " + PlatformInfo.GetTotalVideoMemory());
            Console.WriteLine("Online: " + WebDownloader.IsOnline);
            if (args.Length > 0)
            {
                // Only the first argument is used. A failed fetch is returned as a result with
                // Success false rather than thrown, so the branch below picks which line to print.
                var result = new WebDownloader().Fetch(args[0]);
                Console.WriteLine(result.Success
                    ? "Fetch: " + result.Stream.Length + " bytes"
                    : "Fetch failed: " + result.Error.Message);
            }
        }
    }
}
