/*
 * Checks the flat geometry of Coordinates on a 3-4-5 triangle: distance uses only longitude and
 * latitude, and a step scales all three axes by the same ratio.
 */
using GPS;
using Xunit;

namespace NorleZo.Tests
{
    /// <summary>
    /// Distance and the step toward a destination, as GPSSimulator uses them.
    /// </summary>
    public class CoordinatesTests
    {
        [Fact]
        public void GetNewLocationMovesAlongTheFlatDirectionByTheGivenDistance()
        {
            Coordinates start = new Coordinates { Longitude = 1, Latitude = 2, Altitude = 100 };
            Coordinates destination = new Coordinates { Longitude = 4, Latitude = 6, Altitude = 105 };

            // The flat distance is 5, so a step of 10 doubles each difference: longitude 1+2·3=7,
            // latitude 2+2·4=10, altitude 100+2·5=110. This lands past the destination, and start
            // must stay unchanged.
            Coordinates step = start.GetNewLocation(10, destination);

            Assert.Equal(7, step.Longitude, 9);
            Assert.Equal(10, step.Latitude, 9);
            Assert.Equal(110, step.Altitude, 9);
            Assert.Equal(1, start.Longitude);
        }

        [Fact]
        public void GetDistanceIsFlatAndIgnoresAltitude()
        {
            Coordinates a = new Coordinates { Longitude = 1, Latitude = 2, Altitude = 0 };
            Coordinates b = new Coordinates { Longitude = 4, Latitude = 6, Altitude = 1000 };

            Assert.Equal(5, a.GetDistance(b), 9);
        }
    }
}
