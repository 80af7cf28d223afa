/*
 * Reads positions from a serial NMEA receiver. The constructor scans ports COM0 to COM19 at 4800
 * baud, 8 data bits, no parity and one stop bit, and keeps the first port that yields a GGA
 * position within about three seconds. If one is found, a dedicated thread reads it line by line.
 * Each parsed position is raised through CoordinatesReceived on that thread and stored under a
 * lock, and GetCoordinates hands the latest one to the polling thread. Dispose stops the reader by
 * flag and thread abort and releases the port.
 */
using System;
using System.IO.Ports;
using System.Threading;
using GPS;
using System.Windows;

namespace NorleZo
{
    class GPSReceiver : IDisposable, IGPSProvider
    {
        SerialPort port;
        Thread thread;
        NMEAProtocol protocol = new NMEAProtocol();
        string incompleteData = String.Empty;
        /// <summary>
        /// Checked only between lines, because ReadLine blocks; Dispose also aborts the thread to
        /// end a wait for data.
        /// </summary>
        bool stopThread;

        /// <summary>
        /// Carries one parsed position to CoordinatesReceived subscribers.
        /// </summary>
        public class CoordinatesEventArgs : EventArgs
        {
            public Coordinates Coordinates { get; set; }
        }

        public delegate void CoordinatesReceivedHandler(object sender, CoordinatesEventArgs e);
        public event CoordinatesReceivedHandler CoordinatesReceived;

        public GPSReceiver()
        {
            port = new SerialPort();
            // With no receiver found no thread starts, and GetCoordinates keeps returning the
            // initial coordinates.
            if (ConnectGPS())
            {
                thread = new Thread(new ThreadStart(GetCoordinatesLoop));
                thread.Start();
            }
        }

        public MainWindow MainWindow { get;  set; }

        public void GetCoordinatesLoop()
        {
            try
            {
                while (true)
                {
                    if (stopThread)
                        break;

                    // Blocks until a newline arrives; the port's default read timeout is infinite,
                    // so a silent receiver holds the thread here.
                    String s = port.ReadLine();

                    GPSView.GGAParser parser = new GPSView.GGAParser();

                    Coordinates c = parser.GetCoordinates(s);

                    // A latitude of 0 means the line was not a usable $GPGGA sentence, for example
                    // another sentence type, so it is dropped.
                    if (c.Latitude != 0)
                    {
                        if (CoordinatesReceived != null)
                        {
                            // Raised on the reader thread before the position is stored, so
                            // handlers run there and not on the UI thread.
                            CoordinatesReceived(this, new CoordinatesEventArgs
                            {
                                Coordinates = c
                            });
                        }

                        // Each parsed position is a new object, swapped in whole under the lock
                        // shared with GetCoordinates.
                        lock (lastCoordinatesLock)
                        {
                            lastCoordinates = c;
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                // Not rethrown: on a background thread that would end the process. The reader
                // stops and GetCoordinates keeps returning the last fix.
                MessageBox.Show(e.ToString());
            }
        }

        private bool ConnectGPS()
        {
            port.Parity = Parity.None;
            port.BaudRate = 4800;
            port.StopBits = StopBits.One;
            port.DataBits = 8;

            Boolean connected = false;

            // Tries each name from COM0 to COM19 in order and stops at the first one that delivers
            // a position; that port is left open for the reader thread.
            for (Int32 portNumber = 0; portNumber < 20; portNumber++)
            {
                try
                {
                    port.PortName = "COM" + portNumber;
                    port.Open();

                    if (TryGPSData())
                    {
                        connected = true;
                        break;
                    }
                    else
                    {
                        // A port that opened but sent no position is closed again so the next name
                        // can be tried.
                        port.Close();
                    }
                }
                catch (System.IO.IOException)
                {
                
                }
                catch (UnauthorizedAccessException)
                {
                    // The port is open in another program, so the scan moves on.
                }
                
            }
            return connected;
        }

        private bool TryGPSData()
        {
            // Polls BytesToRead 30 times, 100 ms apart, so a receiver that sends once a second is
            // heard within the three seconds.
            for (Int32 testIndex = 0; testIndex < 30; testIndex++ )
            {
                if (port.BytesToRead != 0)
                {
                    char[] charArray = new char[256];

                    // Up to 256 characters per read; the actual count comes back in readLength and
                    // the string is cut to it.
                    Int32 readLength = port.Read(charArray, 0, 256);

                    String data = new string(charArray);
                    data = data.Substring(0, readLength);

                    // Shows the raw text in a dialog, which halts the scan until it is closed.
                    MessageBox.Show("String Read: " + data);

                    String[] dataTest = data.Split( new Char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
                    {
                        // The first and last pieces are skipped because a 256-character read can
                        // start and end in the middle of a sentence. Example: a read split into
                        // four pieces tests only pieces 1 and 2, and one with fewer than three
                        // pieces tests nothing, so polling continues.
                        for (Int32 iTestString = 1; iTestString < dataTest.Length-1; iTestString++)
                        {
                            String dt = dataTest[iTestString];

                            GPSView.GGAParser parser = new GPSView.GGAParser();
                            Coordinates c = parser.GetCoordinates(dt);

                            if (c.Latitude != 0)
                            {
                                return true;
                            }
                        }
                    }
                }

                Thread.Sleep(100);
            }

            return false;
        }

        public void Dispose()
        {           
            // The flag is set first, then the thread is aborted since it may be blocked inside
            // ReadLine; disposing the port afterwards releases the COM port.
            stopThread = true;
            if (thread != null)
            {
                thread.Abort();
            }

            if (port != null)
            {
                port.Dispose();

                port = null;
            }
        }

        /// <summary>
        /// Shared by the reader thread, which writes lastCoordinates, and the polling thread, which
        /// reads it.
        /// </summary>
        private object lastCoordinatesLock = new Object();
        private Coordinates lastCoordinates = new Coordinates();

        /// <summary>
        /// Virtual so GPSReceiverCorrective can post-process the latest reading; returns the same
        /// object until the reader stores a new one.
        /// </summary>
        public virtual Coordinates GetCoordinates()
        {
            Coordinates retCoordinates;
            lock (lastCoordinatesLock)
            {
                retCoordinates = lastCoordinates;
            }

            return retCoordinates;
        }
    }
}
