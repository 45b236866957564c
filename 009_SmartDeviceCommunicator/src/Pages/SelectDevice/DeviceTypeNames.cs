/*
 * Turns numeric device type and hardware revision codes into display names. Special cases for type
 * 122 are checked first, then two tables indexed downward from fixed codes, and any other type
 * falls back to its number as text.
 */
namespace SmartDeviceCommunicator.Pages.SelectDevice
{
    public static class DeviceTypeNames
    {
        /// <summary>
        /// Indexed by 127 minus the type: 127 gives "BC7F", 126 gives "BC7E", and the last entry is
        /// reached by type 115.
        /// </summary>
        private static string[] Items =
        {
            "BC7F",
            "BC7E",
            "APC(APR)-2000 | SG-25 | PC-28",
            "BC7C",
            "APC(APR)-2000",
            "LI24Hart",
            "APT2000ALW",
            "APC(APR)-2000ALW Exi HART 7",
            "APC(APR)-2000ALW Exd HART 7",
            "APC(APR)-2000ALW Safety HART 7",
            "LI-24L/G Safety",
            "LI-24L/G",
            "APM-2",
        };
        private static string[] ApisItems =
        {
            "APIS-1XX",
            "APIS-2XX",
        };

        public static string GetName(byte manufacturer, byte deviceType, byte hardwareRevision)
        {
            // For type 122 the order matters: revisions 80 to 167 match first, then 168 and up,
            // then 24 to 79; below 24 the table gives Items[5], "LI24Hart".
            if (deviceType == 122 && hardwareRevision >= 80 && hardwareRevision < 168)
                return "LI24ALW";

            if (deviceType == 122 && hardwareRevision >= 168)
                return "LI24G";

            if (deviceType == 122 && hardwareRevision >= 24)
                return "LI24G/L SIL";

            var itemsIndex = 127 - deviceType;

            if (itemsIndex >= 0 && itemsIndex < Items.Length)
            { 
                return Items[itemsIndex];
            }

            // Types 31 and 30 map to the two APIS entries; any other type, for example 200,
            // returns "200".
            itemsIndex = 31 - deviceType;
            if (itemsIndex >= 0 && itemsIndex < ApisItems.Length)
            {
                return ApisItems[itemsIndex];
            }

            return deviceType.ToString();
        }
    }
}
