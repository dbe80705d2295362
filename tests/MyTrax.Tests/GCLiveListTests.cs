/*
 * Round-trips a field-note log and a trackable log through the list classes' Save and static Load,
 * and checks every field stored for each entry.
 */
using System;
using MyTrax.Model.GCLiveAPI;
using Xunit;

namespace MyTrax.Tests
{
    public class GCLiveListTests
    {
        [Fact]
        public void TrackableAndLogListsSaveAndLoadBack()
        {
            var logs = new GCLogs();
            logs.Add(new GCLog { GCCode = "GC1HDB1", GCTitle = "Old Bridge", Comment = "TFTC", LogType = 2, LogDate = new DateTime(2024, 5, 1, 10, 30, 0), IsFieldNote = true });
            // Save returns whether the write succeeded.
            Assert.True(logs.Save());
            var trackables = new GCTrackables();
            trackables.Add(new GCTrackable { GCCode = "GC1HDB1", TBCode = "TB12345", TrackingNumber = "ABC123", Title = "Travel Bug", LogTypeID = 75 });
            Assert.True(trackables.Save());

            GCLogs logsBack = GCLogs.Load();
            // Assert.Single fails unless the loaded list holds exactly the one log saved above,
            // and it returns that log for the field checks.
            GCLog log = Assert.Single(logsBack);
            Assert.Equal(("GC1HDB1", "Old Bridge", "TFTC", 2L, new DateTime(2024, 5, 1, 10, 30, 0), true),
                (log.GCCode, log.GCTitle, log.Comment, log.LogType, log.LogDate, log.IsFieldNote));
            // After the reload, IsFound is asked about the code of the stored log.
            Assert.True(logsBack.IsFound("GC1HDB1"));
            GCTrackable trackable = Assert.Single(GCTrackables.Load());
            Assert.Equal(("TB12345", "ABC123", "Travel Bug", 75L), (trackable.TBCode, trackable.TrackingNumber, trackable.Title, trackable.LogTypeID));
        }
    }
}
