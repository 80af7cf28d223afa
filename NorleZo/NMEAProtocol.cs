namespace NorleZo
{
    /// <summary>
    /// The NMEA 0183 protocol that GPSReceiver speaks; sentences are read by GGAParser.
    /// </summary>
    class NMEAProtocol
    {
    }
}
