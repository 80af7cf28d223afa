/*
 * Single-method contract for any source of coordinates, such as GPSSimulator.
 */
using GPS;

namespace NorleZo
{
    interface IGPSProvider
    {
        Coordinates GetCoordinates();
    }
}
