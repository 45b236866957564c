using System;

namespace Hart.Universal.DataTypes
{
    /// <summary>
    /// 3 bytes unsigned integer. low byte first.
    /// </summary>
    public class _24BitUInt : IComparable
    {
        /// <summary>
        /// A full 32-bit value is stored; values above 0xFFFFFF from the uint constructor are not
        /// masked.
        /// </summary>
        private UInt32 value;
        /// <summary>
        /// Constructs 24-bit unsigned integer with zero value.
        /// </summary>
        public _24BitUInt()
        {
        }
        /// <summary>
        /// Constructs 24-bit unsigned integer using unsigned 32-bit integer.
        /// </summary>
        /// <param name="value">Unsigned 32-bit integer value. <see cref="UInt32"/></param>
        public _24BitUInt(UInt32 value)
        {
            this.value = value;
        }
        /// <summary>
        /// Constructs 24-bit unsigned integer using 3 byte buffer and starting index.
        /// </summary>
        /// <param name="buffer">3 bytes buffer. <see cref="Byte"/>[]</param>
        /// <param name="index">Starting index in buffer. <see cref="Int32"/></param>
        public _24BitUInt(byte[] buffer, int index)
        {
            byte[] value = new byte[4];
            // Reads three bytes high byte first, despite the class summary, and takes them into
            // the low 24 bits.
            value[2] = buffer[index++];
            value[1] = buffer[index++];
            value[0] = buffer[index++];
            this.value = BitConverter.ToUInt32(value, 0);
        }
        /// <summary>
        /// Returns value of chosen bit. Low byte bit 0 low bit. High byte bit 23. high bit.
        /// </summary>
        /// <param name="index">The bit index. <see cref="Int32"/></param>
        /// <returns><b>true</b> if the bit is set, <b>false</b> if the bit is not set. <see cref="Boolean"/></returns>
        public bool this[int index]
        {
            get
            {
                // Only bit indices 0 to 23 are accepted.
                if (index < 0 || index > 23)
                {
                    throw new IndexOutOfRangeException();
                }
                return ((value >> index) & 1) == 1;
            }
        }
        public override string ToString()
        {
            return value.ToString();
        }

        public override bool Equals(object obj)
        {
            // Returns false when obj is null or not a _24BitUInt.
            _24BitUInt other = obj as _24BitUInt;
            return other != null && value.Equals(other.value);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            return value.CompareTo((obj as _24BitUInt).value);
        }

        public static implicit operator UInt32(_24BitUInt bit24)
        {
            // Throws when bit24 is null.
            return bit24.value;
        }
        public static implicit operator _24BitUInt(UInt32 value)
        {
            return new _24BitUInt(value);
        }
    }
}
