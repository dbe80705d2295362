/*
 * Builds a four-point track in two segments and turns it into GPX text with GPXWriter. It parses
 * that text back with GPXReader and checks that the name, link, segment split, coordinates,
 * heights and timestamps all come back unchanged.
 */
using System;
using System.IO;
using System.Text;
using MyTrax.Model;
using MyTrax.Model.GPX;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;
using Xunit;

namespace MyTrax.Tests
{
    public class GPXReaderTests
    {
        [Fact]
        public void TrackWrittenWithGPXWriterReadsBackWithItsPointsTimesAndElevations()
        {
            Track track = new Track();
            track.Name = "Loop";
            // A link with a query of two parameters, as track portals give.
            track.Link = "http://tracks.example/show?id=7&lang=en";
            DateTime start = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Local);
            for (int i = 0; i < 4; i++)
            {
                // A new segment starts before the third point, so points 0-1 and 2-3 form the
                // segments, hence the expected counts { 2, 2 }.
                if (i == 2)
                {
                    track.AppendSegment();
                }
                // Heights run 512.25, 515.25, 518.25, 521.25. Times step by 30250 ms (30.25 s), so
                // the timestamps carry milliseconds that the round trip must keep.
                track.AddPoint(new PointD(11.5761 + i * 0.0013, 48.1374 - i * 0.0021), 512.25 + i * 3).Timestamp = start.AddMilliseconds(i * 30250);
            }

            GPXReader reader = new GPXReader(new WayPointTypes());
            reader.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(new GPXWriter().BuildGPX(track))));

            Track back = Assert.Single(reader.Tracks);
            Assert.Equal("Loop", back.Name);
            // Equality shows that the '&' in the link's query was escaped in the XML and restored
            // on reading.
            Assert.Equal(track.Link, back.Link);
            Assert.Equal(new[] { 2, 2 }, back.Path.ConvertAll(s => s.Points.Count));
            for (int i = 0; i < 4; i++)
            {
                TrackPoint written = track.GetPoint(i), read = back.GetPoint(i);
                // Exact double equality with no tolerance, so the written text must hold enough
                // digits to read back the same value.
                Assert.Equal(written.Position.Latitude, read.Position.Latitude);
                Assert.Equal(written.Position.Longitude, read.Position.Longitude);
                Assert.Equal(written.Height, read.Height);
                // DateTime equality compares ticks only, so the Kind of the read value plays no
                // part.
                Assert.Equal(written.Timestamp, read.Timestamp);
            }
        }
    }
}
