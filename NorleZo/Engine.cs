/*
 * Drives the map from a position source: a threading timer polls the current IGPSProvider every 15
 * ms, and when the position has moved it works out the compass heading from the previous position
 * and sends heading and position to the GoogleEarth wrapper. Start picks the provider from
 * RootWindow.MotionMode, replacing the old one only when the mode differs from the last Start. It
 * then pushes the model scale and starts the timer once. Stop disposes the timer and waits for
 * running callbacks. The provider field is shared between the UI thread, which swaps it, and the
 * timer thread, which reads it.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using GPS;
using System.Windows;

namespace NorleZo
{
    public class Engine : IDisposable
    {
        private IGPSProvider gpsProvider;
        private Timer timer;
        private GoogleEarth googleEarth;
        private NorleZoOptions norleZoOptions;

        /// <summary>
        /// Taken with a zero timeout in OnTick, so a tick that arrives while the previous one is
        /// still running is dropped instead of queuing behind it.
        /// </summary>
        private Mutex mutex = new Mutex();
        /// <summary>
        /// Last position sent to the map; OnTick compares against it so unchanged readings cause no
        /// script calls, and it is the start point of the heading calculation.
        /// </summary>
        private Coordinates lastCoordinates = new Coordinates();
        /// <summary>
        /// Mode the current gpsProvider was built for; Start compares RootWindow.MotionMode with it
        /// to decide whether to replace the provider.
        /// </summary>
        public MotionMode lastMotionMode = MotionMode.Simulator;

        public Engine(WebBrowser googleEarthBrowser, NorleZoOptions norleZoOptions)
        {
            this.norleZoOptions = norleZoOptions;
            
            // Initialise with simulator
            this.gpsProvider = new GPSSimulator("Locations.xml");
            // Kept equal to the provider just built, so a first Start in Simulator mode keeps this
            // instance rather than building another.
            lastMotionMode = MotionMode.Simulator;

            googleEarth = new GoogleEarth(googleEarthBrowser);
        }

        public void OnTick(object state)
        {
            if (mutex.WaitOne(0))
            {
                try
                {
                    // Copied to a local because Start may set the field to null or replace it on
                    // the UI thread while this callback runs.
                    IGPSProvider provider = gpsProvider;
                    if (provider == null)
                    {
                        return;
                    }

                    Coordinates coordinates = provider.GetCoordinates();

                    // A longitude of exactly 0 is treated as no position yet, and nothing is sent
                    // to the map.
                    if (coordinates.Longitude == 0)
                    {
                        return;
                    }

                    if (lastCoordinates.Latitude != coordinates.Latitude ||
                        lastCoordinates.Longitude != coordinates.Longitude)
                    {
                        // Determine heading
                        double lat1 = (lastCoordinates.Latitude) * 0.01745329251994329509;
                        // The factor is π/180, turning degrees into radians for the trigonometric
                        // functions.
                        double lat2 = (coordinates.Latitude) * 0.01745329251994329509;
                        double deltaLong = (coordinates.Longitude - lastCoordinates.Longitude) * 0.01745329251994329509;

                        // ref1: http://www.movable-type.co.uk/scripts/LatLong.html
                        // ref2: http://mathforum.org/library/drmath/view/55417.html
                        double y = System.Math.Sin(deltaLong) * System.Math.Cos(lat2);
                        double x = System.Math.Cos(lat1) * System.Math.Sin(lat2) -
                            System.Math.Sin(lat1) * System.Math.Cos(lat2) * System.Math.Cos(deltaLong);
                        // Initial great-circle bearing in degrees from the old position to the new
                        // one, from -180 to 180 with 0 as north and 90 as east. Example: moving
                        // east along the equator gives lat1 = lat2 = 0, so x = 0 and y =
                        // sin(deltaLong) > 0, and Atan2 yields 90.
                        double heading = System.Math.Atan2(y, x) * 180.0 / Math.PI;

                        googleEarth.SetHeading(heading);

                        googleEarth.SetCoordinates(coordinates);

                        // Stored only when it differs, so the next heading is measured from the
                        // last position actually shown.
                        lastCoordinates = coordinates;
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The window whose MotionMode property Start reads; it must be set before Start is called.
        /// </summary>
        public MainWindow RootWindow
        {
            get;
            set;
        }

        public void Start()
        {
            // The provider is only rebuilt when the selected mode differs from the one it was
            // built for, so repeated Start clicks keep the current receiver and its serial
            // connection.
            if (RootWindow.MotionMode != this.lastMotionMode)
            {
                // motion mode changed
                if (this.gpsProvider as IDisposable != null)
                {
                    ((IDisposable)this.gpsProvider).Dispose();
                }
                // Cleared before the new provider is built, so timer ticks during construction,
                // which can take seconds while a GPS receiver scans ports, return early instead of
                // using the disposed one.
                this.gpsProvider = null;

                switch (RootWindow.MotionMode)
                {
                    case MotionMode.GPS:
                        this.gpsProvider = new GPSReceiver();
                        break;

                    case MotionMode.GPSCorrective:
                        this.gpsProvider = new GPSReceiverCorrective();
                        break;

                    case MotionMode.Simulator:
                        this.gpsProvider = new GPSSimulator("Locations.xml");
                        break;

                    case MotionMode.GPSSimulatorNmea:
                        this.gpsProvider = new GPSSimulatorNmea("Sample.nmea");
                        break;

                    default:
                        // Reached for any MotionMode value not listed above; lastMotionMode is
                        // then left unchanged and gpsProvider stays null.
                        throw new NorleZoException("unknown MotionMode... add motionMode.tostring");
                }

                this.lastMotionMode = RootWindow.MotionMode;
            }

            // Sent on every Start, so a scale changed in the options view takes effect at the next
            // Start.
            googleEarth.SetModelScale(norleZoOptions.ModelScale);

            if (timer == null)
            {
                // Due time 0 and period 15 ms, so the first poll runs at once; a second Start
                // while running keeps the existing timer.
                timer = new Timer(OnTick, null, 0, 15);
            }
        }

        public void Stop()
        {
            if (timer != null)
            {
                ManualResetEvent disposed = new ManualResetEvent(false);
                // This overload signals the event once all queued callbacks have finished, so no
                // OnTick runs after the wait succeeds.
                timer.Dispose(disposed);
                
                // Waits at most five seconds; on timeout only a log entry is written and the timer
                // reference is dropped anyway.
                if (!disposed.WaitOne(5000))
                {
                    Log.Comment("Timer is not disposed? :(");
                }
            
                timer = null;
            }
        }

        internal void SetCameraFollow(bool cameraFollow)
        {
            googleEarth.SetCameraFollow(cameraFollow);
        }

        public void Dispose()
        {
            // Stopped first so ticks have ended before the provider is disposed.
            Stop();

            // I can't get C# to select this based on whether it is disposable. Manual it is :)
            if (this.gpsProvider as IDisposable != null)
            {
                ((IDisposable)this.gpsProvider).Dispose();
            }
            this.gpsProvider = null;
        }
    }
}
