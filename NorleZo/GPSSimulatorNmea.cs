/*
 * Replays a recorded NMEA file as a position source. The constructor parses every $GPGGA line into
 * a list up front, and a timer advances an index into it every 10 seconds, stopping at the last
 * entry, which is then returned from then on. GetCoordinates and the timer share the index under a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using System.IO;
using GPS;

namespace NorleZo
{
    public class GPSSimulatorNmea : IGPSProvider
    {
        private List<Coordinates> coordinatesList = new List<Coordinates>();
        private Object coordinatesListIndexLock = new Object();
        private int coordinatesListIndex;
        private StreamReader nmeaReader;
        private Timer timer;
        private Mutex mutex = new Mutex();   //mutex prevents multiple thread execution of protected code

        public GPSSimulatorNmea(string fileName)
        {
            nmeaReader = new StreamReader(fileName);
            // Disposes the reader once loading ends; a missing file has already made the
            // StreamReader constructor throw.
            using (nmeaReader)
            {
                GPSView.GGAParser parser = new GPSView.GGAParser();
                for (String line; (line = nmeaReader.ReadLine()) != null; )
                {
                    Coordinates c = parser.GetCoordinates(line);
                    if (c.Latitude != 0)
                    {
                        coordinatesList.Add(c);
                    }
                }
                // An empty list would make GetCoordinates index out of range, so a file with no
                // usable GGA line is refused here.
                if (coordinatesList.Count == 0)
                {
                    throw new Exception("couldn't read file x");
                }
            }
            // Starts after one period, so the first fix is replayed for 10 seconds like the others.
            timer = new Timer(OnTimerTick, null, 10000, 10000);
        }

        private void OnTimerTick(object state)
        {
            // Zero-timeout wait, so a tick that overlaps a running one is skipped.
            if (mutex.WaitOne(0))
            {
                try
                {
                    lock (coordinatesListIndexLock)
                    {
                        // Stops at the last index. Example: with five entries the last is reached
                        // after 40 seconds and is then returned indefinitely.
                        if (coordinatesListIndex < coordinatesList.Count - 1)
                        {
                            coordinatesListIndex++;
                        }
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }

        }

        public virtual Coordinates GetCoordinates()
        {
            Coordinates coordinates;
            lock (coordinatesListIndexLock)
            {
                coordinates = coordinatesList[coordinatesListIndex];
            }

            return coordinates;
        }
    }
}
