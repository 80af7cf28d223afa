/*
 * Smooths a serial receiver's sparse updates by linear extrapolation: between new readings it
 * projects the position forward along the step between the last two distinct readings. Times are
 * taken when GetCoordinates first sees each reading, so they follow the caller's polling rate.
 */
using System;
using GPS;

namespace NorleZo
{
    class GPSReceiverCorrective : GPSReceiver
    {
        DateTime lastTwoCoordinatesTime;
        DateTime lastCoordinatesTime;
        Coordinates lastTwoCoordinates;
        Coordinates lastCoordinates;

        public override Coordinates GetCoordinates()
        {
            Coordinates c = base.GetCoordinates();

            // On the first call both history slots take the first reading and the same time, so
            // duration is zero and that reading is returned unchanged.
            if (lastTwoCoordinates == null)
            {
                lastTwoCoordinates = c;
                lastTwoCoordinatesTime = DateTime.Now;
            }

            if (lastCoordinates == null)
            {
                lastCoordinates = c;
                lastCoordinatesTime = DateTime.Now;
            }

            Coordinates extrapolated = new Coordinates();

            // True while the base class still holds the reading seen last time, meaning no new one
            // has arrived.
            if (c == lastCoordinates)
            {
                TimeSpan duration = lastCoordinatesTime - lastTwoCoordinatesTime;

                TimeSpan extrapolationDuration = DateTime.Now - lastCoordinatesTime;

                extrapolated.Altitude = lastCoordinates.Altitude;
                
                double fraction = 0;
                if (duration.TotalMilliseconds != 0)
                {
                    // Example: readings one second apart and 0.5 s since the last give fraction
                    // 0.5, so latitudes 9.998 then 10.000 extrapolate to 10.001. The fraction
                    // keeps growing while nothing new arrives, so the projection continues along
                    // the last direction.
                    fraction = extrapolationDuration.TotalMilliseconds / duration.TotalMilliseconds;
                }

                Log.Comment("Speed: " + fraction.ToString());
                extrapolated.Latitude = lastCoordinates.Latitude + (lastCoordinates.Latitude - lastTwoCoordinates.Latitude) * fraction;
                extrapolated.Longitude = lastCoordinates.Longitude + (lastCoordinates.Longitude - lastTwoCoordinates.Longitude) * fraction;

                Log.Comment("Lat:      " + extrapolated.Latitude);
                Log.Comment("LastLat:  " + lastCoordinates.Latitude);
                Log.Comment("Last2Lat: " + lastTwoCoordinates.Latitude);
                Log.Comment("");

            }
            else
            {
                // A new reading is returned as is and shifts the history: the previous last
                // reading becomes the second-last.
                extrapolated = c;

                lastTwoCoordinates = lastCoordinates;
                lastTwoCoordinatesTime = lastCoordinatesTime;

                lastCoordinates = c;
                lastCoordinatesTime = DateTime.Now;
            }

            return extrapolated;
        }
    }
}
