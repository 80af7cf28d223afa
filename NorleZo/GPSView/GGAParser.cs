/*
 * Turns one NMEA text line into signed decimal-degree coordinates. Only $GPGGA sentences with
 * non-empty latitude and longitude fields are converted. Anything else comes back as a fresh
 * Coordinates with nothing set, which callers read as a latitude of 0. Altitude is never filled
 * in.
 */
using System;
using System.Globalization;
using GPS;

namespace GPSView
{
    /// <summary>
    /// NMEA-0183 uses the following logic for coordinates encoding:
    /// 	DegreeMinute.Minute
    /// </summary>
    class GGAParser
    {
        public Coordinates GetCoordinates(string s)
        {
            Coordinates c = new Coordinates();

            String[] parts = s.Split(new Char[] { ',' });

            // Field 2 is latitude, 3 its hemisphere, 4 longitude and 5 its hemisphere; the length
            // check guarantees index 5 exists.
            if (parts.Length > 5 && parts[0] == "$GPGGA" && parts[2].Length != 0 && parts[4].Length != 0)
            {
                Double latitude = 0;
                {
                    String latitudeDegreeMinuteMinute = parts[2];

                    // Minutes are the two digits before the decimal point plus the fraction, and
                    // degrees are whatever precedes them, so two- and three-digit degrees both
                    // work. Example: 4807.038 gives minutes 07.038 and degrees 48, so 48 + 7.038 /
                    // 60 = 48.1173. A field with no decimal point makes Substring throw.
                    String latitudeMinuteMinute = latitudeDegreeMinuteMinute.Substring(latitudeDegreeMinuteMinute.IndexOf('.') - 2);
                    String latitudeDegree = latitudeDegreeMinuteMinute.Substring(0, latitudeDegreeMinuteMinute.Length - latitudeMinuteMinute.Length);

                    // NMEA always writes a decimal point, so the values are read in the invariant
                    // culture.
                    Double latitudeMinutes = Double.Parse(latitudeMinuteMinute, CultureInfo.InvariantCulture);
                    Double latitudeDegrees = Double.Parse(latitudeDegree, CultureInfo.InvariantCulture);

                    Double latitudeFractionOfDegrees = latitudeMinutes / 60;

                    Double absoluteLatitude = latitudeDegrees + latitudeFractionOfDegrees;

                    // Only N keeps the sign; S or any other text makes the latitude negative.
                    latitude = parts[3] == "N" ? absoluteLatitude : -absoluteLatitude;
                }
                Double longitude = 0;
                {
                    String longitudeDegreeMinuteMinute = parts[4];

                    String longitudeMinuteMinute = longitudeDegreeMinuteMinute.Substring(longitudeDegreeMinuteMinute.IndexOf('.') - 2);
                    String longitudeDegree = longitudeDegreeMinuteMinute.Substring(0, longitudeDegreeMinuteMinute.Length - longitudeMinuteMinute.Length);

                    Double longitudeMinutes = Double.Parse(longitudeMinuteMinute, CultureInfo.InvariantCulture);
                    Double longitudeDegrees = Double.Parse(longitudeDegree, CultureInfo.InvariantCulture);

                    Double longitudeFractionOfDegrees = longitudeMinutes / 60;

                    Double absoluteLongitude = longitudeDegrees + longitudeFractionOfDegrees;

                    // Only E keeps the sign; W or anything else makes it negative. Example:
                    // 01131.000 with W gives 11 + 31 / 60 = 11.5167, returned as -11.5167.
                    longitude = parts[5] == "E" ? absoluteLongitude : -absoluteLongitude;
                }
                c.Latitude = latitude;
                c.Longitude = longitude;
            }
            
            return c;
        }
    }
}
