namespace Hart.Universal.Commands
{
    using System;
    using DataTypes;

    /// <summary>
    /// Write Tag, Descriptor and Date
    /// </summary>
    public class Command18 : HartCommand
    {
        private readonly PackedAscii _newTag;

        private readonly PackedAscii _newDescriptor;

        private readonly byte[] _newDate;

        private string _tag = string.Empty;

        private string _descriptor = string.Empty;

        private DateTime _date = new DateTime(1900, 01, 01);

        /// <summary>
        /// Initializes a new instance of the <see cref="Command18"/> class. 
        /// </summary>
        /// <param name="device">Device to write Tag, Description and Date.</param>
        /// <param name="newTag">New tag.</param>
        /// <param name="newDescriptor">New description.</param>
        /// <param name="newDate">New date.</param>
        public Command18(Device device, string newTag, string newDescriptor, DateTime newDate)
            : base(18, device, "Write Tag, Descriptor and Date")
        {
            this._newTag = new PackedAscii(newTag, 6);
            this._newDescriptor = new PackedAscii(newDescriptor, 12);
            // The date is sent as day, month and years since 1900. The year byte wraps for years
            // outside 1900 to 2155; for example, 2156 is sent as 0.
            this._newDate = new byte[] { (byte)newDate.Day, (byte)newDate.Month, (byte)(newDate.Year - 1900) };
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
        /// Gets the data to send.
        /// </summary>
        /// <returns>Data as byte array.</returns>
        public override byte[] GetData()
        {
            // The request is 21 bytes: the tag at 0 to 5, the descriptor at 6 to 17 and the date
            // at 18 to 20, matching the layout the reply is parsed with.
            var result = new byte[21];
            // These offsets assume the packed buffers are 6 and 12 bytes long; a longer buffer
            // would overlap the next field or overrun the array.
            this._newTag.Buffer.CopyTo(result, 0);
            this._newDescriptor.Buffer.CopyTo(result, 6);
            this._newDate.CopyTo(result, 18);
            return result;
        }

        /// <summary>
        /// Sets data received in response.
        /// </summary>
        /// <param name="data">Data to set.</param>
        /// <returns>True in case of success, false if data are incorrect.</returns>
        public override bool SetData(byte[] data)
        {
            if (data.Length < 21)
            {
                return false;
            }

            this._tag = new PackedAscii(data, 0, 6).ToString();
            this._descriptor = new PackedAscii(data, 6, 12).ToString();
            // The echoed date is checked the same way as in command 13: 250 in any byte or a day
            // or month out of range gives 1900-01-01.
            var isDate = data[18] != 250 && data[19] != 250 && data[20] != 250;
            var isDateValid = data[19] > 0 && data[19] <= 12 && data[18] > 0 && data[18] <= DateTime.DaysInMonth(data[20] + 1900, data[19]);
            // The year byte counts from 1900. A day that does not exist in that month also
            // gives 1900-01-01.
            this._date = isDate && isDateValid ? new DateTime(data[20] + 1900, data[19], data[18]) : new DateTime(1900, 01, 01);

            return true;
        }
    }
}
