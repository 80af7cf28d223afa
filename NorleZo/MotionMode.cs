/*
 * Lists the motion sources to choose from: live GPS or simulated.
 */
using GPS;

namespace NorleZo
{
    public enum MotionMode
    {
        GPS,
        GPSCorrective,
        Simulator,
        GPSSimulatorNmea
    }
}
