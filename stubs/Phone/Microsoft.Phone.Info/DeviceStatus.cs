// Stand-in for Microsoft.Phone.Info.DeviceStatus and DeviceExtendedProperties: they answer with this process's and this machine's figures.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Phone.Info
{
	public static class DeviceStatus
	{
		public static long ApplicationCurrentMemoryUsage => Environment.WorkingSet;
		public static long ApplicationPeakMemoryUsage => Process.GetCurrentProcess().PeakWorkingSet64;
		public static long DeviceTotalMemory => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
		public static string DeviceManufacturer => RuntimeInformation.OSDescription;
		public static string DeviceName => Environment.MachineName;
		public static string DeviceHardwareVersion => RuntimeInformation.OSArchitecture.ToString();
	}

	public static class DeviceExtendedProperties
	{
		/// <summary>Knows "DeviceUniqueId" only: 20 bytes derived from the machine's name.</summary>
		public static object GetValue(string propertyName)
		{
			return propertyName == "DeviceUniqueId" ? SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)) : null;
		}
	}
}
