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
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("mytrax-").FullName);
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
