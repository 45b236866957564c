using System;

namespace TimeLib
{
    public static class TimeFunctions
    {
        /// <summary>
        /// Seconds from earlier to later; negative when later is the earlier time.
        /// </summary>
        public static float DeltaTimeSeconds(DateTime later, DateTime earlier)
        {
            return (float)(later - earlier).TotalSeconds;
        }
    }
}
