/*
 * Checks the model's plain computations: line reduction, formatting and parsing of coordinates in
 * UTM, DMM, DMS and degrees, and sunrise and sunset times.
 */
using System;
using System.Collections.Generic;
using MyTrax;
using MyTrax.Model;
using Xunit;

namespace MyTrax.Tests
{
    public class ModelCoreTests
    {
        [Fact]
        public void DouglasPeuckerKeepsOnlyTheCorners()
        {
            var line = new List<PointD> { new PointD(0, 0), new PointD(1, 0.00001), new PointD(2, 0), new PointD(2, 1), new PointD(2, 2) };
            // With tolerance 0.001, (1, 0.00001) lies only 0.00001 off the chord from (0,0) to
            // (2,0), and (2,1) lies on the chord from (2,0) to (2,2), so both are dropped. (2,0)
            // is about 1.41 from the chord (0,0)-(2,2) and stays.
            List<PointD> reduced = new DouglasPeucker().DouglasPeuckerReduction(line, 0.001);
            Assert.Equal(new[] { 0.0, 2, 2 }, reduced.ConvertAll(p => p.X));
            Assert.Equal(new[] { 0.0, 0, 2 }, reduced.ConvertAll(p => p.Y));
        }

        [Fact]
        public void UtmOfAKnownPointAndBack()
        {
            var format = new CoordFormat { Type = CoordFormatType.UTM };
            // Longitude 0 falls in zone 31, and the equator gives northing 0.
            Assert.Equal("31N 166021, 0", format.GetConverted(new PointD(0, 0)));

            var berlin = new PointD(13.405, 52.52);
            string utm = format.GetConverted(berlin);
            Assert.StartsWith("33U ", utm);
            PointD back = format.GetConvertedAsPoint(utm.Replace(",", ""));
            // The round trip must land within a metre, and the UTM text is the failure message.
            Assert.True(back.DistanceMeters(berlin) < 1.0, utm);
        }

        [Theory]
        [InlineData(CoordFormatType.DMM, "N 48°08.244', E 011°34.566'")]
        [InlineData(CoordFormatType.DMS, "N 48°08'14.6\", E 011°34'34.0\"")]
        [InlineData(CoordFormatType.Degree, "N 48.137400°, E 11.576100°")]
        public void CoordinatesInEachFormatReadBack(CoordFormatType type, string expected)
        {
            var format = new CoordFormat { Type = type };
            // PointD takes longitude first. For DMM, 0.1374° × 60 = 8.244' and 0.5761° × 60 =
            // 34.566', with the longitude degrees padded to three digits.
            var p = new PointD(11.5761, 48.1374);
            Assert.Equal(expected, format.GetConverted(p));
            // The inner call formats one coordinate and the outer reads that text back. The
            // negative longitude must come back with its sign.
            Assert.Equal(48.1374, format.GetLatitude(format.GetLatitude(p)), 3);
            Assert.Equal(-11.5761, format.GetLongitude(format.GetLongitude(new PointD(-11.5761, 48.1374))), 3);
        }

        [Fact]
        public void SunriseAndSunsetInBerlinAtMidsummer()
        {
            // Unlike PointD, Sun takes latitude before longitude. Both times are compared in UTC
            // within three minutes.
            var sun = new MyTrax.Model.Sun(52.52, 13.405, 2024, 6, 21);
            Assert.InRange((sun.Sunrise.ToUniversalTime() - new DateTime(2024, 6, 21, 2, 43, 0)).TotalMinutes, -3, 3);
            Assert.InRange((sun.Sunset.ToUniversalTime() - new DateTime(2024, 6, 21, 19, 33, 0)).TotalMinutes, -3, 3);
        }
    }
}
