using System;
using System.IO;
using System.Runtime.CompilerServices;
using MyTrax.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyTrax.Tests
{
    // The app once per test run, started through the phone host, with its isolated store in a new folder.
    public class PhoneFixture : IDisposable
    {
        [ModuleInitializer]
        internal static void NewStore()
        {
            string data = Directory.CreateTempSubdirectory("mytrax-").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            // An SD card with the folder the app lists maps from, and the Dropbox and SkyDrive accounts.
            Directory.CreateDirectory(Path.Combine(data, "SDCard", "map"));
            Directory.CreateDirectory(Path.Combine(data, "Dropbox"));
            Directory.CreateDirectory(Path.Combine(data, "SkyDrive"));
        }

        public PhoneHost Host { get; } = PhoneHost.Start();

        public void Dispose()
        {
            Host.Execute("quit");
        }
    }

    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture> { }
}
