/*
 * Feeds GGA sentences to GGAParser and checks the signed decimal degrees it produces, both under
 * the default culture and under a comma-decimal culture.
 */
using GPS;
using GPSView;
using Xunit;

namespace NorleZo.Tests
{
    /// <summary>
    /// GGA sentences as the receiver and the NMEA replay read them.
    /// </summary>
    public class GGAParserTests
    {
        /// <summary>
        /// ddmm.mmm becomes degrees plus minutes/60: 4807.038 gives 48+7.038/60=48.1173. S and W
        /// negate the value. A non-GGA sentence such as RMC is expected to give 0, 0.
        /// </summary>
        [Theory]
        [InlineData("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47", 48.1173, 11.516667)]
        [InlineData("$GPGGA,123519,3352.128,S,15112.558,W,1,08,0.9,545.4,M,46.9,M,,*47", -33.8688, -151.209300)]
        [InlineData("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A", 0, 0)]
        public void GetCoordinatesReadsDegreesAndMinutesWithHemisphere(string line, double latitude, double longitude)
        {
            Coordinates c = new GGAParser().GetCoordinates(line);

            Assert.Equal(latitude, c.Latitude, 4);
            Assert.Equal(longitude, c.Longitude, 4);
        }

        [Fact]
        public void GetCoordinatesReadsPointDecimalsUnderACommaDecimalCulture()
        {
            Coordinates c = null;
            // Under this culture, a parser that read "4807.038" with the current culture instead
            // of the invariant one would not get 48.1173.
            CommaDecimals.Run(() => c = new GGAParser().GetCoordinates("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47"));

            Assert.Equal(48.1173, c.Latitude, 4);
            Assert.Equal(11.516667, c.Longitude, 4);
        }
    }
}
