using System;

namespace MelraRen
{
    /// <summary>
    /// The app's shared state: settings mirrored from BoatParam, the trip, the route, the weather
    /// and the flags that the activities and the web lookups hand to each other. All static.
    /// </summary>
    public static class ModMain
    {
        public static bool BritUnits = false;
    }
}
