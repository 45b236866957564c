namespace Hart.Universal.Commands
{
    using System;
    using DataTypes;

    /// <summary>
    /// Read TAG, Descriptor and Date
    /// </summary>
    public class Command13 : HartCommand
    {
        private string _tag = string.Empty;

        private string _descriptor = string.Empty;

        private DateTime _date = new DateTime(1900, 01, 01);

        /// <summary>
        /// Initializes a new instance of the <see cref="Command13"/> class. 
        /// </summary>
        /// <param name="device">Device to get its tag, descriptor and date.</param>
        public Command13(Device device)
            : base(13, device, "Read TAG, Descriptor and Date")
        {
        }

        /// <summary>
        /// Gets the tag;
        /// </summary>
        public string Tag => _tag;

        /// <summary>
        /// Gets the descriptor;
        /// </summary>
        public string Descriptor => _descriptor;

        /// <summary>
        /// Gets the date;
        /// </summary>
        public DateTime Date => _date;

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            // The layout is a 6-byte packed tag, a 12-byte packed descriptor, then day, month and
            // year offset at bytes 18 to 20.
            if (data.Length < 21)
            {
                return false;
            }

            this._tag = new PackedAscii(data, 0, 6).ToString();
            this._descriptor = new PackedAscii(data, 6, 12).ToString();
            // A value of 250 in any date byte means no date is given, and the result falls back to
            // 1900-01-01.
            var isDate = data[18] != 250 && data[19] != 250 && data[20] != 250;
            var isDateValid = data[18] > 0 && data[18] <= 31 && data[19] > 0 && data[19] <= 12
                && data[18] <= DateTime.DaysInMonth(data[20] + 1900, data[19]);
            // The year byte counts from 1900, so 120 gives 2020. A day that is in range but does
            // not exist in that month, such as 31 in month 2, also falls back to 1900-01-01.
            this._date = isDate && isDateValid ? new DateTime(data[20] + 1900, data[19], data[18]) : new DateTime(1900, 01, 01);

            return true;
        }
    }
}
