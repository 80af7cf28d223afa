/*
 * Runs GPSSimulator and GPSSimulatorNmea against the Locations.xml and Sample.nmea files found in
 * the test output folder. It checks that the route simulator walks every listed point in small
 * steps and then stays on the last one, that coordinates parse under a comma-decimal culture, that
 * the NMEA replay starts on its first GGA fix, and that files with no usable positions make the
 * constructors throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using GPS;
using Xunit;

namespace NorleZo.Tests
{
    /// <summary>
    /// The route simulator and the NMEA replay on the data files shipped beside NorleZo.exe.
    /// </summary>
    public class GPSSimulatorTests
    {
        /// <summary>
        /// Resolves the file against the folder the tests run from, so the data files must be
        /// copied to the output folder.
        /// </summary>
        private static string Shipped(string fileName)
        {
            return Path.Combine(AppContext.BaseDirectory, fileName);
        }

        [Fact]
        public void SimulatorStepsThroughEveryPointAndStaysOnTheLast()
        {
            // XAttribute's explicit double cast parses with invariant rules, so this list is a
            // culture-independent reference for the simulator's own reading.
            List<Coordinates> points = XDocument.Load(Shipped("Locations.xml")).Root.Elements("Location")
                .Select(e => new Coordinates { Latitude = (double)e.Attribute("Latitude"), Longitude = (double)e.Attribute("Longitude") })
                .ToList();
            GPSSimulator simulator = new GPSSimulator(Shipped("Locations.xml"));

            Coordinates previous = points[0];
            int visited = 1;
            // The 100000-call cap keeps the test finite if the simulator stops short. The loop
            // ends early once every point has been reached.
            for (int call = 0; call < 100000 && visited < points.Count; call++)
            {
                Coordinates c = simulator.GetCoordinates();
                // The bound is 1e-6 plus a small slack for rounding.
                Assert.True(previous.GetDistance(c) <= 0.0000010001, "a call moves at most one step");
                // A point counts as reached only when the simulator lands exactly on it, so it
                // must not step past a waypoint.
                if (c.GetDistance(points[visited]) == 0)
                {
                    visited++;
                }
                previous = c;
            }

            Assert.Equal(points.Count, visited);
            // Two extra calls after the last point confirm that the simulator holds that position
            // and does not wrap around or move on.
            Assert.Equal(0, simulator.GetCoordinates().GetDistance(points[points.Count - 1]));
            Assert.Equal(0, simulator.GetCoordinates().GetDistance(points[points.Count - 1]));
        }

        [Fact]
        public void SimulatorReadsPointDecimalsUnderACommaDecimalCulture()
        {
            Coordinates c = null;
            CommaDecimals.Run(() => c = new GPSSimulator(Shipped("Locations.xml")).GetCoordinates());

            // The first point is expected near 46.0x N, 14.5 E. A culture-dependent parse of
            // "46.0..." under this culture would fall outside these ranges.
            Assert.True(c.Latitude > 46 && c.Latitude < 46.1, "latitude " + c.Latitude);
            Assert.True(c.Longitude > 14.4 && c.Longitude < 14.6, "longitude " + c.Longitude);
        }

        [Fact]
        public void NmeaReplayStartsOnTheFirstGGAFix()
        {
            GPSSimulatorNmea replay = new GPSSimulatorNmea(Shipped("Sample.nmea"));
            // Long enough for a timer that ticked at once to have moved on.
            Thread.Sleep(1000);

            Coordinates c = replay.GetCoordinates();

            // 4603.0000 N gives 46+3/60=46.05, and 01430.0000 E gives 14+30/60=14.5.
            Assert.Equal(46.05, c.Latitude, 9);
            Assert.Equal(14.5, c.Longitude, 9);
        }

        [Fact]
        public void FilesWithoutPositionsAreRefused()
        {
            string locations = Path.GetTempFileName();
            string nmea = Path.GetTempFileName();
            try
            {
                File.WriteAllText(locations, "<Locations />");
                File.WriteAllText(nmea, "$GPRMC,120000.00,A,4603.0000,N,01430.0000,E,013.5,045.0,131226,,,A*59\r\n");

                // A Locations root with no Location children must throw NorleZoException. A file
                // holding only an RMC sentence, with no GGA fix, must throw some exception.
                Assert.Throws<NorleZoException>(() => new GPSSimulator(locations));
                Assert.ThrowsAny<Exception>(() => new GPSSimulatorNmea(nmea));
            }
            finally
            {
                File.Delete(locations);
                File.Delete(nmea);
            }
        }
    }
}
