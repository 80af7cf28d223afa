/*
 * Holds a point as latitude, longitude and altitude, treating latitude and longitude as flat plane
 * axes. Distances are straight-line over longitude and latitude only, with no earth curvature and
 * no altitude. GetNewLocation takes the difference to a destination, divides it by that planar
 * length and steps the given distance along it.
 */
using System;
using System.Linq;

namespace GPS
{
    public class Coordinates
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public double Altitude { get; set; }

        private double CalculateDistance(double x1, double y1, double x2, double y2)
        {
            double dx = x1 - x2;
            double dy = y1 - y2;
            return Math.Sqrt(dx*dx + dy*dy);
        }

        /// <summary>
        /// Length of a vector from the origin, applied to a difference of two points.
        /// </summary>
        private double CalculateDistance(double x, double y)
        {
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Altitude does not affect the result.
        /// </summary>
        public double GetDistance(Coordinates location)
        {
            return
                CalculateDistance(Longitude, Latitude, location.Longitude, location.Latitude);
        }

        /// <summary>
        /// Component-wise this minus location, used as a direction vector.
        /// </summary>
        public Coordinates Subtract(Coordinates location)
        {
            Coordinates temp= new Coordinates();
            temp.Longitude = Longitude-location.Longitude;
            temp.Latitude = Latitude - location.Latitude;
            temp.Altitude = Altitude - location.Altitude;
            return temp;
        }

        /// <summary>
        /// propose new Location between current location and given destination with passed distance
        /// </summary>
        /// <param name="distance">required distance from current position</param>
        /// <param name="destination">destination location</param>
        /// <returns>proposed location</returns>
        public Coordinates GetNewLocation(double distance, Coordinates destination)
        {
            Coordinates diff = destination.Subtract(this);
            // When destination has the same longitude and latitude, this is zero and the divisions
            // below give NaN or infinity.
            double diffdistance = this.CalculateDistance(diff.Longitude, diff.Latitude);

            // Altitude is divided by the planar length too, so it changes in proportion rather
            // than sharing the unit length. From (0,0,0) to longitude 3, latitude 4, altitude 10:
            // length 5, unit step (0.6, 0.8, 2).
            Coordinates unitStep = new Coordinates()
                                       {
                                           Longitude = diff.Longitude / diffdistance,
                                           Latitude = diff.Latitude / diffdistance,
                                           Altitude = diff.Altitude / diffdistance
                                       };
            // In that example distance 2.5 gives (1.5, 2, 5); a distance above the planar length
            // passes the destination, and a negative one moves away.
            return
                new Coordinates()
                    {
                        Longitude = Longitude + (unitStep.Longitude) * distance,
                        Latitude = Latitude + (unitStep.Latitude) * distance,
                        Altitude = Altitude + (unitStep.Altitude) * distance
                    };
        }
    }
}
