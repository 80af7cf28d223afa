/*
 * Replays a route read from an XML file of Location elements as a stream of positions. The
 * constructor fills locations and starts lastLocation at the first entry. Each GetCoordinates call
 * moves lastLocation by stepDistance toward locations[locationIndex + 1]. Once it is within one
 * step of that point, it snaps onto the point and advances locationIndex. After the final point is
 * reached, every call returns that point.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GPS;

namespace NorleZo
{
    public class GPSSimulator : IGPSProvider
    {
        List<Coordinates> locations = new List<Coordinates>();

        Coordinates lastLocation;

        int locationIndex = 0;

        /// <summary>
        /// Constructor. Loads simulated coordinates from a file and store
        /// then in a list.
        /// </summary>
        /// <param name="fileName">The file to read coordinates from.</param>
        public GPSSimulator(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);

            // Numbers are parsed with the invariant culture, so a decimal point is expected
            // whatever the machine locale; a missing attribute yields an empty string, which
            // double.Parse rejects.
            XmlNodeList list = doc.SelectNodes("Locations/Location");

            locations.Clear();
            foreach (XmlElement el in list)
            {
                locations.Add(new Coordinates
                {
                    Longitude = double.Parse(el.GetAttribute("Longitude"), CultureInfo.InvariantCulture),
                    Latitude = double.Parse(el.GetAttribute("Latitude"), CultureInfo.InvariantCulture),
                    Altitude = double.Parse(el.GetAttribute("Altitude"), CultureInfo.InvariantCulture)
                });
            }

            // Guarantees that locations[0] exists for the assignment below and for the indexing in
            // GetCoordinates.
            if (locations.Count == 0)
            {
                throw new NorleZoException(
                    string.Format(
                        "File '{0}' does not contain any locations. File contents:\n'{1}'",
                        fileName,
                        doc.DocumentElement.OuterXml));
            }

            lastLocation = locations[0];
        }

        double stepDistance = 0.000001;

        /// <summary>
        /// Returns next GPS coordinates.
        /// </summary>
        public Coordinates GetCoordinates()
        {            
            if (locationIndex == (locations.Count - 1))
            {
                lastLocation = locations[locationIndex];
            }
            else if (lastLocation.GetDistance(locations[locationIndex + 1]) < stepDistance)
            {
                // Jumping exactly onto the next point keeps the track from overshooting it.
                locationIndex++;
                lastLocation = locations[locationIndex];
            }
            else
            {
                lastLocation = lastLocation.GetNewLocation(
                    stepDistance,
                    locations[locationIndex + 1]);
            }

            return lastLocation;
        }
    }
}
